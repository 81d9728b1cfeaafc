^XA
^CI31
^MMT,N
^MNM
^MTD
^PW416
^LL304
^LH0,0
^FO8,6^A0N,28,24^FB400,2,0,L^FD_nazwa_towaru_^FS
^FO8,62^A0N,20,18^FB400,1,0,L^FD_producent_^FS
^FO8,86^A0N,22,20^FDPROMO _data_od_ - _data_do_^FS
^FO8,110^A0N,28,24^FD_cena_stara_^FS
^FO8,110^GD120,28,3,B,L^FS
^FO_x,128^A0N,90,0^FD_cena_towaru1_^FS
^FO_x,178^A0N,36,0^FD_cena_towaru3_^FS
^FO8,248^A0N,18,16^FD_przelicznik_^FS
^FO8,268^A0N,16,14^FD_jm_ _dlv_ _data_etykiety_^FS
^FO8,286^A0N,16,14^FD_kraj_pochodzenia_^FS
^FO8,212^A0N,16,14^FD_rozszerzone_^FS
^FO226,244^BY1^BEN,30,Y,N^FD_barcode_^FS
^FO346,8^BXN,3,200^FD_barcode2D_^FS
^PQ1,0,1,Y
^XZ
