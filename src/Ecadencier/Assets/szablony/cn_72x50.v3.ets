^XA
^CI31
^MMT,N
^MNM
^MTD
^PW576
^LL400
^LH0,0
^FO8,7^A0N,36,31^FB560,2,0,L^FD_nazwa_towaru_^FS
^FO8,81^A0N,26,23^FB560,1,0,L^FD_producent_^FS
^FO8,113^A0N,28,26^FDPROMO _data_od_ - _data_do_^FS
^FO8,144^A0N,36,31^FD_cena_stara_^FS
^FO8,144^GD120,36,3,B,L^FS
^FO140,152^A0N,23,21^FD_cena_regularna_^FS
^FO8,303^A0N,21,18^FD_najnizsza30_^FS
^FO_x,168^A0N,_width,0^FD_cena_towaru1_^FS
^FO_x,168^A0N,92,0^FD_cena_towaru2_^FS
^FO_x,268^A0N,52,0^FD_cena_towaru3_^FS
^FO8,327^A0N,23,21^FD_przelicznik_^FS
^FO8,353^A0N,21,18^FD_jm_ _dlv_ _data_etykiety_^FS
^FO8,377^A0N,21,18^FD_kraj_pochodzenia_^FS
^FO8,279^A0N,21,18^FD_rozszerzone_^FS
^FO386,322^BY1^BEN,39,Y,N^FD_barcode_^FS
^FO506,8^BXN,3,200^FD_barcode2D_^FS
^PQ1,0,1,Y
^XZ
