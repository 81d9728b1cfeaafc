^XA
^CI31
^PW416
^LL304
^LH0,0
^FO8,6^A0N,28,24^FD_typ_naklejki_^FS
^FO8,38^A0N,18,16^FD_powod_przeceny_^FS
^FO8,60^A0N,22,18^FB400,2,0,L^FD_nazwa_towaru_^FS
^FO8,108^A0N,18,16^FD_producent_^FS
^FO8,134^A0N,26,22^FD_cena_stara_^FS
^FO8,132^GB130,30,2^FS
^FO160,126^A0N,60,46^FD_cena_nowa_^FS
^FO8,192^A0N,18,16^FD_przelicznik_nowy_^FS
^FO8,216^A0N,22,18^FDTaniej o _procent_^FS
^FO8,244^A0N,22,18^FDWażne do: _data_waznosci_^FS
^FO220,212^BY1^BEN,40,Y,N^FD_barcode_^FS
^PQ,0,1,Y
^XZ
