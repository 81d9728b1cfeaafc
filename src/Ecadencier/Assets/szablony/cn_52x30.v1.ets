^XA
^CI31
^MMT,N
^MNM
^MTD
^PW416
^LL240
^LH0,0
^FO8,4^A0N,22,18^FB400,2,0,L^FD_nazwa_towaru_^FS
^FO8,48^A0N,15,14^FB400,1,0,L^FD_producent_^FS
^FO8,67^A0N,17,15^FDPROMO _data_od_ - _data_do_^FS
^FO8,86^A0N,22,18^FD_cena_stara_^FS
^FO8,86^GD120,22,3,B,L^FS
^FO_x,101^A0N,71,0^FD_cena_towaru1_^FS
^FO_x,140^A0N,28,0^FD_cena_towaru3_^FS
^FO8,196^A0N,14,12^FD_przelicznik_^FS
^FO8,212^A0N,12,11^FD_jm_ _dlv_ _data_etykiety_^FS
^FO8,226^A0N,12,11^FD_kraj_pochodzenia_^FS
^FO8,168^A0N,12,11^FD_rozszerzone_^FS
^FO226,193^BY1^BEN,23,Y,N^FD_barcode_^FS
^FO346,8^BXN,3,200^FD_barcode2D_^FS
^PQ1,0,1,Y
^XZ
