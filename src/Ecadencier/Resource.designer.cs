#pragma warning disable 1591

namespace Ecadencier {
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public partial class Color {
			
			public const int grid = 0x7f010000;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public partial class Drawable {
			
			public const int backgroundpopup = 0x7f020000;
			public const int bordergreen2px = 0x7f020001;
			public const int button_green = 0x7f020002;
			public const int button_stats = 0x7f020003;
			public const int gf_shapebuttonblue = 0x7f020004;
			public const int layout_selector = 0x7f020005;
			public const int logobrico = 0x7f020006;
			public const int logoobiand = 0x7f020007;
			public const int ok = 0x7f020008;
			public const int user_nolog = 0x7f020009;
			public const int userlog = 0x7f02000a;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			public const int ActivityIlosciDodatkoweEditText1 = 0x7f030000;
			public const int ActivityIlosciDodatkoweEditText2 = 0x7f030001;
			public const int ActivityIlosciDodatkoweEditText3 = 0x7f030002;
			public const int ActivityIlosciDodatkoweEditText4 = 0x7f030003;
			public const int ActivityIlosciDodatkoweRadioButton1 = 0x7f030004;
			public const int ActivityIlosciDodatkoweRadioButton2 = 0x7f030005;
			public const int ActivityIlosciDodatkoweRadioButton3 = 0x7f030006;
			public const int ActivityIlosciDodatkoweRadioButton4 = 0x7f030007;
			public const int ActivityIlosciDodatkoweRadioButton5 = 0x7f030008;
			public const int ActivityIlosciDodatkoweRadioButton6 = 0x7f030009;
			public const int ActivityIlosciDodatkoweTextView1 = 0x7f03000a;
			public const int BtExit = 0x7f03000b;
			public const int BtPromocjeWSystemie = 0x7f03000c;
			public const int BtSettings = 0x7f03000d;
			public const int BtStacjaPaliw = 0x7f03000e;
			public const int ButtonEksport = 0x7f03000f;
			public const int ButtonImport = 0x7f030010;
			public const int ButtonSkanowanie = 0x7f030011;
			public const int ButtonSkanowanieHistoria = 0x7f030012;
			public const int ButtonStart = 0x7f030013;
			public const int ButtonStop = 0x7f030014;
			public const int Listview_WyborLista = 0x7f030015;
			public const int OkButton = 0x7f030016;
			public const int Spinner2 = 0x7f030017;
			public const int TextView30dni = 0x7f030018;
			public const int action_copy_ean = 0x7f030019;
			public const int action_copy_name = 0x7f03001a;
			public const int bt1 = 0x7f03001c;
			public const int bt2 = 0x7f03001d;
			public const int btActivate = 0x7f03001e;
			public const int btAktualizacja = 0x7f03001f;
			public const int btDeletePrinter = 0x7f030020;
			public const int btDeletePrinter2 = 0x7f030021;
			public const int btFindPrinters = 0x7f030022;
			public const int btFindPrinters2 = 0x7f030023;
			public const int btInstaluj = 0x7f030024;
			public const int btOk = 0x7f030025;
			public const int btSprawdzanieCen = 0x7f030026;
			public const int btn_add_przyczyna = 0x7f030027;
			public const int btsettingsPrinter = 0x7f030028;
			public const int button1 = 0x7f030029;
			public const int button2 = 0x7f03002a;
			public const int button20 = 0x7f03002b;
			public const int button3 = 0x7f03002c;
			public const int button4 = 0x7f03002d;
			public const int button5 = 0x7f03002e;
			public const int buttonClear = 0x7f03002f;
			public const int buttonClearNom = 0x7f030030;
			public const int buttonDetaliczne = 0x7f030031;
			public const int buttonDodaj = 0x7f030032;
			public const int buttonDostawy = 0x7f030033;
			public const int buttonEtykieta = 0x7f030034;
			public const int buttonEtykiety = 0x7f030035;
			public const int buttonIlosci = 0x7f030036;
			public const int buttonInwentura = 0x7f030037;
			public const int buttonKompletuj = 0x7f030038;
			public const int buttonNaklejka = 0x7f030039;
			public const int buttonOK = 0x7f03003a;
			public const int buttonOkresyTygodniowe = 0x7f03003b;
			public const int buttonOpcje = 0x7f03003c;
			public const int buttonPrint = 0x7f03003d;
			public const int buttonPrzecena = 0x7f03003e;
			public const int buttonSave = 0x7f03003f;
			public const int buttonSaveExit = 0x7f030040;
			public const int buttonStrata = 0x7f030041;
			public const int buttonSzukaj = 0x7f030042;
			public const int buttonTest = 0x7f030043;
			public const int buttonZamowienia = 0x7f030044;
			public const int button_usun = 0x7f030045;
			public const int buttonsortCena = 0x7f030046;
			public const int buttonsortNazwa = 0x7f030047;
			public const int buttonsortStan = 0x7f030048;
			public const int check2Deancena = 0x7f030049;
			public const int checkBox1 = 0x7f03004a;
			public const int checkBox2 = 0x7f03004b;
			public const int checkBox4 = 0x7f03004c;
			public const int checkBox5 = 0x7f03004d;
			public const int checkBox6 = 0x7f03004e;
			public const int checkBox7 = 0x7f03004f;
			public const int checkBox8 = 0x7f030050;
			public const int checkBox9 = 0x7f030051;
			public const int checkBoxAutoPrint = 0x7f030052;
			public const int checkBoxBezCeny = 0x7f030053;
			public const int checkBoxBezPrzeceny = 0x7f030054;
			public const int checkBoxDrukarkaNaklejek = 0x7f030055;
			public const int checkBoxDrukuj2D = 0x7f030056;
			public const int checkBoxEtykietaJakoNaklejka = 0x7f030057;
			public const int checkBoxIlosciDodatkowe = 0x7f030058;
			public const int checkBoxNowyFormatEtykiet = 0x7f030059;
			public const int checkBoxPokazDaneSprzedazy = 0x7f03005a;
			public const int checkBoxPokazZapas = 0x7f03005b;
			public const int checkBoxPolkiRozszerzone = 0x7f03005c;
			public const int checkBoxSearchByITM8 = 0x7f03005d;
			public const int checkBoxShowCieszyCenka = 0x7f03005e;
			public const int checkBoxShowFace = 0x7f03005f;
			public const int checkBoxShowMarzazDodatkowych = 0x7f030060;
			public const int checkBoxWavOK = 0x7f030061;
			public const int checkBoxWydrukTermotransferowy = 0x7f030062;
			public const int checkBoxZgodneOmnibus = 0x7f030063;
			public const int checkBoxZmiennowagoweGetIlosc = 0x7f030064;
			public const int checkBox_checkITM8standardowe = 0x7f030065;
			public const int checkBox_podajiloscetykiet = 0x7f030066;
			public const int checkBox_pytajrodzajetykiety = 0x7f030067;
			public const int checkEksportTylkoCOli = 0x7f030068;
			public const int co = 0x7f030069;
			public const int comboBox1 = 0x7f03006a;
			public const int comboBoxEAN = 0x7f03006b;
			public const int comboBoxEtykietaSize = 0x7f03006c;
			public const int comboBoxPrzyczyna = 0x7f03006d;
			public const int comboBoxTypNaklejki = 0x7f03006e;
			public const int datePicker = 0x7f03011c;
			public const int dp1 = 0x7f03006f;
			public const int ean = 0x7f030070;
			public const int editText1 = 0x7f030071;
			public const int id_idDok = 0x7f030072;
			public const int id_zamowienia = 0x7f030073;
			public const int ilos = 0x7f030074;
			public const int imageButtonOW = 0x7f030075;
			public const int imageViewOW = 0x7f030076;
			public const int imagestock = 0x7f030077;
			public const int item1 = 0x7f030078;
			public const int item2 = 0x7f030079;
			public const int item3 = 0x7f03007a;
			public const int item5 = 0x7f03007b;
			public const int itemMenuEdytujilosc = 0x7f03007c;
			public const int itemMenuPozycjaID = 0x7f03007d;
			public const int itemMenuUsun = 0x7f03007e;
			public const int item_content = 0x7f03007f;
			public const int item_id = 0x7f030080;
			public const int label10 = 0x7f030081;
			public const int labelDetencja = 0x7f030082;
			public const int labelDodatkowe = 0x7f030083;
			public const int labelFaceInfo = 0x7f030084;
			public const int labelPrinterName = 0x7f030085;
			public const int labelPrinterName2 = 0x7f030086;
			public const int labelUserOW = 0x7f030087;
			public const int label_lastupdate = 0x7f030088;
			public const int lblAktualizacja = 0x7f030089;
			public const int lblInfo = 0x7f03008a;
			public const int lblNiezgodne = 0x7f03008b;
			public const int lblNieznane = 0x7f03008c;
			public const int lblPobranaWersja = 0x7f03008d;
			public const int lblUnikalne = 0x7f03008e;
			public const int lblWersja = 0x7f03008f;
			public const int lblZeskanowane = 0x7f030090;
			public const int lblZgodne = 0x7f030091;
			public const int linearLayout2 = 0x7f030092;
			public const int listView1 = 0x7f030093;
			public const int listView2 = 0x7f030094;
			public const int listViewPozycjeZamDetal = 0x7f030095;
			public const int listView_Produkty = 0x7f030096;
			public const int listaObject = 0x7f030097;
			public const int lv_NaklejkiInw = 0x7f030098;
			public const int menu_pokaz = 0x7f030099;
			public const int menu_usun = 0x7f03009a;
			public const int menu_viewDok = 0x7f03009b;
			public const int menu_weryfikuj = 0x7f03009c;
			public const int menu_wyslij = 0x7f03009d;
			public const int menu_wyslij_online = 0x7f03009e;
			public const int menu_zmien_date = 0x7f03009f;
			public const int nazwa = 0x7f0300a0;
			public const int numericUpDown1 = 0x7f0300a1;
			public const int numericUpDownBTPrzesuniecie = 0x7f0300a2;
			public const int pictureBoxTowarCC = 0x7f0300a3;
			public const int pictureBoxTowarCadencier = 0x7f0300a4;
			public const int pictureBoxTowarN = 0x7f0300a5;
			public const int pictureBoxTowarNK = 0x7f0300a6;
			public const int pictureBoxTowarTop = 0x7f0300a7;
			public const int popup_eksport_excel = 0x7f0300a8;
			public const int popup_id = 0x7f0300a9;
			public const int popup_kontynuuj = 0x7f0300aa;
			public const int popup_usun = 0x7f0300ab;
			public const int popup_wyslij = 0x7f0300ac;
			public const int popup_wyslij_online = 0x7f0300ad;
			public const int popup_zmien_date = 0x7f0300ae;
			public const int popup_zobacz = 0x7f0300af;
			public const int radioButton1 = 0x7f0300b0;
			public const int radioButton12 = 0x7f0300b1;
			public const int radioButton2 = 0x7f0300b2;
			public const int radioButton201 = 0x7f0300b3;
			public const int radioButton202 = 0x7f0300b4;
			public const int radioButton3 = 0x7f0300b5;
			public const int radioButton4 = 0x7f0300b6;
			public const int radioButton5 = 0x7f0300b7;
			public const int radioButtonPolkiWyborAuto = 0x7f0300b8;
			public const int radioButtonPolkiWyborReczny = 0x7f0300b9;
			public const int radioButtonShowCCBackground = 0x7f0300ba;
			public const int radioButtonShowCCIcon = 0x7f0300bb;
			public const int radioButtonStraty01 = 0x7f0300bc;
			public const int radioButtonStraty02 = 0x7f0300bd;
			public const int radiogroup = 0x7f0300be;
			public const int rbPromocyjne = 0x7f0300bf;
			public const int rbStandard = 0x7f0300c0;
			public const int screen = 0x7f0300c1;
			public const int settingsDokumenty = 0x7f0300c2;
			public const int settingsInformacje = 0x7f0300c3;
			public const int settingsInne = 0x7f0300c4;
			public const int settingsOgolne = 0x7f0300c5;
			public const int settingsSlowniki = 0x7f0300c6;
			public const int settingsTowary = 0x7f0300c7;
			public const int textBox1 = 0x7f0300c8;
			public const int textBoxCenaPoPrecenie = 0x7f0300c9;
			public const int textBoxDostawca = 0x7f0300ca;
			public const int textBoxMarka = 0x7f0300cb;
			public const int textBoxNazwa = 0x7f0300cc;
			public const int textBoxValue = 0x7f0300cd;
			public const int textBoxn1 = 0x7f0300ce;
			public const int textBoxn2 = 0x7f0300cf;
			public const int textBoxn3 = 0x7f0300d0;
			public const int textInformacje = 0x7f0300d1;
			public const int textPopup = 0x7f0300d2;
			public const int textView1 = 0x7f0300d3;
			public const int textView10 = 0x7f0300d4;
			public const int textView2 = 0x7f0300d5;
			public const int textView4 = 0x7f0300d6;
			public const int textView5 = 0x7f0300d7;
			public const int textView8 = 0x7f0300d8;
			public const int textViewCenaSP = 0x7f0300d9;
			public const int textViewCenaZ = 0x7f0300da;
			public const int textViewDLV = 0x7f0300db;
			public const int textViewInfo = 0x7f0300dc;
			public const int textViewLikwidacje = 0x7f0300dd;
			public const int textViewNazwa = 0x7f0300de;
			public const int textViewOkresy = 0x7f0300df;
			public const int textViewProm = 0x7f0300e0;
			public const int textViewProm2 = 0x7f0300e1;
			public const int textViewPromData = 0x7f0300e2;
			public const int textViewResult = 0x7f0300e3;
			public const int textViewTryb = 0x7f0300e5;
			public const int tv1 = 0x7f0300e6;
			public const int tvPodstawowa = 0x7f0300e7;
			public const int txtOstatniaAktualizacjaTekst = 0x7f0300e8;
			public const int txtTowaryIloscTowarow = 0x7f0300e9;
			public const int txtWersjaTekst = 0x7f0300ea;
			public const int listViewHistoria = 0x7f0300eb;
			public const int listViewPromocje = 0x7f0300ec;
			public const int btEksportEtykiety = 0x7f0300ed;
			public const int btEksportIlosci = 0x7f0300ee;
			public const int btEksportInwentury = 0x7f0300ef;
			public const int btEksportKompletacje = 0x7f0300f0;
			public const int btEksportNaklejki = 0x7f0300f1;
			public const int btEksportPrzeceny = 0x7f0300f2;
			public const int btEksportStacjaPaliw = 0x7f0300f3;
			public const int btEksportStraty = 0x7f0300f4;
			public const int btEksportZamowienia = 0x7f0300f5;
			public const int listViewPodglad = 0x7f0300f6;
			public const int buttonZapisz = 0x7f0300f7;
			public const int checkAutoImportDanych = 0x7f0300f8;
			public const int checkBoxAdministrator = 0x7f0300f9;
			public const int checkPlayDecodeBeep = 0x7f0300fa;
			public const int checkRemoveFromRecent = 0x7f0300fb;
			public const int checkRepozytoriumOnline = 0x7f0300fc;
			public const int checkStacjaPaliw = 0x7f0300fd;
			public const int checkUzyjLogowania = 0x7f0300fe;
			public const int checkBrico = 0x7f0300ff;
			public const int textBoxPin = 0x7f030100;
			public const int editTextIlosc = 0x7f030101;
			public const int listViewPozycjeZam = 0x7f030102;
			public const int textViewIlosc = 0x7f030103;
			public const int textViewSuma = 0x7f030104;
			public const int checkBoxPlanogramyWszystkie = 0x7f030105;
			public const int checkBoxTylkoAktywne = 0x7f030106;
			public const int checkBoxTylkoPrio = 0x7f030107;
			public const int checkBoxZapamietaj = 0x7f030108;
			public const int editTextCenaDo = 0x7f030109;
			public const int editTextCenaOd = 0x7f03010a;
			public const int editTextMaxStan = 0x7f03010b;
			public const int radioButton301 = 0x7f03010c;
			public const int radioButton302 = 0x7f03010d;
			public const int radioButton303 = 0x7f03010e;
			public const int radioButton304 = 0x7f03010f;
			public const int radioButton305 = 0x7f030110;
			public const int radioButton306 = 0x7f030111;
			public const int radioButton307 = 0x7f030112;
			public const int checkBoxSleepMode = 0x7f030113;
			public const int checkBoxWiFi = 0x7f030114;
			public const int comboBoxHeadAction = 0x7f030115;
			public const int numericUpDownPrinterOff = 0x7f030116;
			public const int numericUpDownSleepTimeout = 0x7f030117;
			public const int textBoxPIN = 0x7f030118;
			public const int checkBoxDataWaznosci = 0x7f030119;
			public const int textBoxIlosc = 0x7f03011a;
			public const int spinnerStacjaPaliwTyp = 0x7f03011b;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			public const int ActivityFake = 0x7f040000;
			public const int ActivityIlosciDodatkowe = 0x7f040001;
			public const int ActivityNaklejki = 0x7f040002;
			public const int ActivityNaklejkiET45 = 0x7f040003;
			public const int ActivityNowePz = 0x7f040004;
			public const int ActivityPriceCheck = 0x7f040005;
			public const int ActivityPriceCheck40 = 0x7f040006;
			public const int ActivityPrzecenaWydruk = 0x7f040007;
			public const int ActivityPrzecenaWydruk_ET40 = 0x7f040008;
			public const int EkranLogowaniaScanner = 0x7f040009;
			public const int LayoutSettingsInne = 0x7f04000a;
			public const int LayoutSettingsInne40 = 0x7f04000b;
			public const int LayoutZamowienia = 0x7f04000c;
			public const int LayoutZamowienia40 = 0x7f04000d;
			public const int ListView1LineOtwarte = 0x7f04000e;
			public const int ListView1LineOtwarteET45 = 0x7f04000f;
			public const int ListaTowarowZamowieniaDetalicznyview = 0x7f040010;
			public const int ListaTowarowZamowieniaDetalicznyview_ET40 = 0x7f040011;
			public const int Lista_Element_InwenturaTerminal = 0x7f040012;
			public const int Lista_Element_InwenturaTerminal40 = 0x7f040013;
			public const int Lista_Element_Pozycja_ZamówieniaTerminal = 0x7f040014;
			public const int Lista_Element_Pozycja_ZamówieniaTerminal40 = 0x7f040015;
			public const int Lista_Element_PrzecenaTerminal = 0x7f040016;
			public const int Lista_Element_PrzecenaTerminal40 = 0x7f040017;
			public const int Lista_Element_Zamówienie = 0x7f040018;
			public const int Lista_Element_Zamówienie_40 = 0x7f040019;
			public const int WyborData = 0x7f04001a;
			public const int WyborLista = 0x7f04001b;
			public const int activity_listafaktur = 0x7f04001c;
			public const int activity_listafaktur_et40 = 0x7f04001d;
			public const int activity_settings = 0x7f04001e;
			public const int activity_settings0 = 0x7f04001f;
			public const int activity_settings_dokumenty = 0x7f040020;
			public const int activity_settings_dokumenty_22 = 0x7f040021;
			public const int activity_settings_printer = 0x7f040022;
			public const int activity_settings_printer3 = 0x7f040023;
			public const int activity_sprawdzanie_cen = 0x7f040024;
			public const int activity_sprawdzanie_cen_22 = 0x7f040025;
			public const int edit1search = 0x7f040026;
			public const int edit1search_et40 = 0x7f040027;
			public const int inputbox1 = 0x7f040028;
			public const int layout_activity_settings_slowniki = 0x7f040029;
			public const int layout_activity_settings_slowniki_40 = 0x7f04002a;
			public const int layout_activity_settings_towary = 0x7f04002b;
			public const int layout_activity_settings_towary_40 = 0x7f04002c;
			public const int layout_eksport = 0x7f04002d;
			public const int layout_eksport_et_40 = 0x7f04002e;
			public const int oknoglowne = 0x7f04002f;
			public const int oknoglowne2 = 0x7f040030;
			public const int popuplayout = 0x7f040031;
			public const int setting_informacje = 0x7f040032;
			public const int setting_informacje_et40 = 0x7f040033;
			public const int ActivityPromocjeWSystemie = 0x7f040034;
			public const int ActivitySkanowanieHistoria = 0x7f040035;
			public const int layout_eksport_wybor = 0x7f040036;
			public const int layout_import = 0x7f040037;
			public const int layout_podglad = 0x7f040038;
			public const int layout_send_online = 0x7f040039;
			public const int ActivityAddUser = 0x7f04003a;
			public const int LayoutSettingsOgolne = 0x7f04003b;
			public const int ActivitySkanowanie = 0x7f04003c;
			public const int ListaTowarowZamowieniaView = 0x7f04003d;
			public const int ActivitySkanowanieInw = 0x7f04003e;
			public const int activity_search_settings = 0x7f04003f;
			public const int activity_settings_printer2 = 0x7f040040;
			public const int ActivityPrzecena = 0x7f040041;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Menu {
			
			public const int menuDokumentEdytujDetalicznyView = 0x7f050000;
			public const int menu_edittek = 0x7f050001;
			public const int popUp_menu_inw = 0x7f050002;
			public const int popup_menu_dokument = 0x7f050003;
			public const int popupmenu = 0x7f050004;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public partial class Raw {
			
			public const int beep_w8 = 0x7f060000;
			public const int errror = 0x7f060001;
			public const int okok = 0x7f060002;
			public const int okok_code128 = 0x7f060003;
			public const int okok_code2d = 0x7f060004;
			public const int sndlabel = 0x7f060005;
			
			static Raw() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}
		
		public partial class String {
			
			public const int app_name = 0x7f070000;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public partial class Style {
			
			public const int AppTheme = 0x7f080000;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
