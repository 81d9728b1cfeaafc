^XA
^CI31
^MMT,N
^MNM
^MTD
^PW576
^LL400
^LH0,0
^FO8,6^A0N,32,28^FB486,2,0,L^FD_nazwa_towaru_^FS
^FO8,72^A0N,24,22^FB486,1,0,L^FD_producent_^FS
^FO8,98^A0N,26,24^FDPROMO _data_od_ - _data_do_^FS
^FO8,128^A0N,32,28^FD_cena_stara_^FS
^FO8,128^GD128,32,3,B,L^FS
^FO_x,164^A0N,170,_width^FD_cena_towaru1_^FS
^FO_x,164^A0N,84,0^FD_cena_towaru2_^FS
^FO_x,240^A0N,48,0^FD_cena_towaru3_^FS
^FO8,334^A0N,20,18^FD_przelicznik_^FS
^FO8,356^A0N,18,16^FD_jm_ _dlv_ _data_etykiety_^FS
^FO8,378^A0N,18,16^FD_kraj_pochodzenia_^FS
^FO8,292^A0N,18,16^FD_rozszerzone_^FS
^FO370,330^BY2^BEN,36,Y,N^FD_barcode_^FS
^FO500,4^BXN,3,200^FD_barcode2D_^FS
^PQ1,0,1,Y
^XZ
