^XA
^CI31
^MMT,N
^MNM
^MTD
^PW416
^LL240
^LH0,0
^FO8,4^BY2^BEN,22,Y,N^FD_barcode_^FS
^FO8,48^A0N,18,16^FB336,2,0,L^FD_nazwa_towaru_^FS
^FO8,84^A0N,14,12^FB336,1,0,L^FD_producent_^FS
^FO8,98^A0N,14,12^FDPROMO _data_od_ - _data_do_^FS
^FO8,112^A0N,18,14^FD_cena_stara_^FS
^FO8,112^GD72,18,3,B,L^FS
^FO_x,130^A0N,84,76^FD_cena_towaru1_^FS
^FO_x,174^A0N,26,0^FD_cena_towaru3_^FS
^FO8,213^A0N,12,10^FD_przelicznik_^FS
^FO8,226^A0N,12,10^FD_jm_ _dlv_ _data_etykiety_^FS
^FO252,226^A0N,12,10^FD_kraj_pochodzenia_^FS
^FO252,213^A0N,12,10^FD_rozszerzone_^FS
^FO350,4^BXN,3,200^FD_barcode2D_^FS
^PQ1,0,1,Y
^XZ
