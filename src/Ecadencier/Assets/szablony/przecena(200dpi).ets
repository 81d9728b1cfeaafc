^XA
^CI31
^PW416
^LL304
^LH0,0
^FO8,6^A0N,36,30^FD_typ_naklejki_^FS
^FO8,46^A0N,18,16^FD_powod_przeceny_^FS
^FO8,68^A0N,22,18^FB400,2,0,L^FD_nazwa_towaru_^FS
^FO8,114^A0N,18,16^FD_producent_^FS
^FO8,146^A0N,28,22^FD_cena_stara_^FS
^FO8,158^GB120,3,3^FS
^FO150,136^A0N,64,50^FD_cena_nowa_^FS
^FO8,204^A0N,18,16^FD_przelicznik_nowy_^FS
^FO8,228^A0N,22,18^FDTaniej o _procent_^FS
^FO8,256^A0N,20,17^FDWażne do: _data_waznosci_^FS
^FO212,228^BY2^BEN,40,Y,N^FD_barcode_^FS
^PQ,0,1,Y
^XZ
