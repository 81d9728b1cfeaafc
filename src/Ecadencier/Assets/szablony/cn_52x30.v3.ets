^XA
^CI31
^MMT,N
^MNM
^MTD
^PW416
^LL240
^LH0,0
^FO8,4^A0N,20,17^FB336,2,0,L^FD_nazwa_towaru_^FS
^FO8,44^A0N,16,14^FB336,1,0,L^FD_producent_^FS
^FO8,60^A0N,16,14^FDPROMO _data_od_ - _data_do_^FS
^FO8,76^A0N,20,16^FD_cena_stara_^FS
^FO8,76^GD80,20,3,B,L^FS
^FO114,80^A0N,12,10^FD_cena_regularna_^FS
^FO8,178^A0N,12,10^FD_najnizsza30_^FS
^FO_x,96^A0N,108,_width^FD_cena_towaru1_^FS
^FO_x,96^A0N,54,0^FD_cena_towaru2_^FS
^FO_x,140^A0N,30,0^FD_cena_towaru3_^FS
^FO8,204^A0N,12,10^FD_przelicznik_^FS
^FO8,216^A0N,12,10^FD_jm_ _dlv_ _data_etykiety_^FS
^FO8,228^A0N,11,9^FD_kraj_pochodzenia_^FS
^FO8,192^A0N,12,10^FD_rozszerzone_^FS
^FO212,190^BY2^BEN,22,Y,N^FD_barcode_^FS
^FO350,4^BXN,3,200^FD_barcode2D_^FS
^PQ1,0,1,Y
^XZ
