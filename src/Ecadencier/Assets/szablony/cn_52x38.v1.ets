^XA
^CI31
^MMT,N
^MNM
^MTD
^PW416
^LL304
^LH0,0
^FO8,4^A0N,24,20^FB336,2,0,L^FD_nazwa_towaru_^FS
^FO8,54^A0N,18,16^FB336,1,0,L^FD_producent_^FS
^FO8,74^A0N,20,18^FDPROMO _data_od_ - _data_do_^FS
^FO8,96^A0N,24,20^FD_cena_stara_^FS
^FO8,96^GD96,24,3,B,L^FS
^FO_x,120^A0N,110,100^FD_cena_towaru1_^FS
^FO_x,190^A0N,36,0^FD_cena_towaru3_^FS
^FO8,250^A0N,16,14^FD_przelicznik_^FS
^FO8,268^A0N,14,12^FD_jm_ _dlv_ _data_etykiety_^FS
^FO8,286^A0N,14,12^FD_kraj_pochodzenia_^FS
^FO8,218^A0N,14,12^FD_rozszerzone_^FS
^FO212,252^BY2^BEN,28,Y,N^FD_barcode_^FS
^FO350,4^BXN,3,200^FD_barcode2D_^FS
^PQ1,0,1,Y
^XZ
