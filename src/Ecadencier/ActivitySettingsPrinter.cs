/*
 * Android settings screen for choosing up to two paired Bluetooth printers and setting
 * label-printing options, all stored in the static Parametry store. OnCreate picks a layout, finds
 * the views and wires their handlers, then LoadStartState copies saved values into the controls.
 * Each printer is shown in its label as two lines joined by "\n", and SaveEndState splits that
 * text back into a name and a MAC address. SaveEndState writes every control back to Parametry and
 * persists it, and runs on back press, before the test print and before opening
 * ActivitySettingsPrinter2.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Runtime;
using Android.Widget;
using Ecadencier.Activities.Settings;
using Ecadencier.Klasy;
using ListViewTools;

namespace Ecadencier
{
	[Activity(Label = "ActivitySettingsPrinter", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ActivitySettingsPrinter : Activity
	{
		/// <summary>
		/// Bonded devices from the most recent printer search; each search replaces it.
		/// </summary>
		private ICollection<Android.Bluetooth.BluetoothDevice> pairedDevices;
		Button btFindPrinters;
		Button btDeletePrinter;

		Button btFindPrinters2;
		Button btDeletePrinter2;
		TextView labelPrinterName;
        TextView labelPrinterName2;
		/// <summary>
		/// These two radio buttons hold one boolean, Parametry.PolkiAutoWyborPromo: true checks the
		/// auto button, false the manual one.
		/// </summary>
		RadioButton radioButtonPolkiWyborAuto;
		RadioButton radioButtonPolkiWyborReczny;
		CheckBox checkBoxPolkiRozszerzone;
		CheckBox checkBoxDrukuj2D;
		CheckBox checkBoxDrukarkaNaklejek;
		CheckBox checkBoxEtykietaJakoNaklejka;
		CheckBox checkBoxWydrukTermotransferowy;
		CheckBox checkBoxNowyFormatEtykiet;
        CheckBox checkBoxZgodneOmnibus;
        /// <summary>
        /// Despite its name this is a Spinner of label sizes as text; LoadStartState fills it and
        /// SaveEndState saves the selected string.
        /// </summary>
        Spinner comboBoxEtykietaSize;
		/// <summary>
		/// Spinner of the integers 0 to 5, saved as Parametry.BTEtykietaPrzesuniecie.
		/// </summary>
		Spinner numericUpDownBTPrzesuniecie;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

            // Devices whose Program.Model is "ET40" get activity_settings_printer3; the rest get
            // activity_settings_printer. Both layouts must contain every view id looked up below.
            if(Program.Model == "ET40" )
            {
                SetContentView(Resource.Layout.activity_settings_printer3);
            }
            else
                SetContentView (Resource.Layout.activity_settings_printer);
            
			// The change handler is attached before LoadStartState sets Checked, so loading a
			// saved true value fires it. The second printer's buttons are already found by then.
			checkBoxDrukarkaNaklejek = FindViewById<CheckBox>(Resource.Id.checkBoxDrukarkaNaklejek);
            checkBoxDrukarkaNaklejek.CheckedChange += CheckBoxDrukarkaNaklejek_CheckedChange;

            labelPrinterName2 = FindViewById<TextView>(Resource.Id.labelPrinterName2);
            labelPrinterName = FindViewById<TextView>(Resource.Id.labelPrinterName);

            btFindPrinters = FindViewById<Button>(Resource.Id.btFindPrinters);
            btFindPrinters.Click += BtFindPrinters_Click;

            btFindPrinters2 = FindViewById<Button>(Resource.Id.btFindPrinters2);
            btFindPrinters2.Click += BtFindPrinters2_Click;

            btDeletePrinter = FindViewById<Button>(Resource.Id.btDeletePrinter);
			btDeletePrinter.Click += BtDeletePrinter_Click;

            btDeletePrinter2 = FindViewById<Button>(Resource.Id.btDeletePrinter2);
            btDeletePrinter2.Click += BtDeletePrinter2_Click;

            // The button with id buttonSaveExit runs the test print (TestWydruku), which also
            // saves the settings.
            Button btSaveExit = FindViewById<Button>(Resource.Id.buttonSaveExit);
			btSaveExit.Click += ActivitySettingsPrinter_Click;

			radioButtonPolkiWyborAuto = FindViewById<RadioButton>(Resource.Id.radioButtonPolkiWyborAuto);
			radioButtonPolkiWyborReczny = FindViewById<RadioButton>(Resource.Id.radioButtonPolkiWyborReczny);
			checkBoxPolkiRozszerzone = FindViewById<CheckBox>(Resource.Id.checkBoxPolkiRozszerzone);
			checkBoxDrukuj2D = FindViewById<CheckBox>(Resource.Id.checkBoxDrukuj2D);
			checkBoxEtykietaJakoNaklejka = FindViewById<CheckBox>(Resource.Id.checkBoxEtykietaJakoNaklejka);
			checkBoxWydrukTermotransferowy = FindViewById<CheckBox>(Resource.Id.checkBoxWydrukTermotransferowy);
			checkBoxNowyFormatEtykiet = FindViewById<CheckBox>(Resource.Id.checkBoxNowyFormatEtykiet);
            checkBoxZgodneOmnibus = FindViewById<CheckBox>(Resource.Id.checkBoxZgodneOmnibus);
            comboBoxEtykietaSize = FindViewById<Spinner>(Resource.Id.comboBoxEtykietaSize);
			numericUpDownBTPrzesuniecie = FindViewById<Spinner>(Resource.Id.numericUpDownBTPrzesuniecie);

			// The button with id buttonTest saves and then opens ActivitySettingsPrinter2.
			Button btTest = FindViewById<Button>(Resource.Id.buttonTest);
			btTest.Click += ActivitySettingsPrinter2_Click1;

            // Must run after every FindViewById above, because it writes into those views.
            LoadStartState();

			// An empty label means no printer is stored, so only Find is shown; otherwise only
			// Delete is shown. The delete and find handlers keep this same toggle.
			if (labelPrinterName.Text == "")
			{
				btDeletePrinter.Visibility = ViewStates.Invisible;
				btFindPrinters.Visibility = ViewStates.Visible;
			}
			else
			{
				btDeletePrinter.Visibility = ViewStates.Visible;
				btFindPrinters.Visibility = ViewStates.Invisible;
			}

			if (labelPrinterName2.Text == "")
			{
				btDeletePrinter2.Visibility = ViewStates.Invisible;
				btFindPrinters2.Visibility = ViewStates.Visible;
			}
			else
			{
				btDeletePrinter2.Visibility = ViewStates.Visible;
				btFindPrinters2.Visibility = ViewStates.Invisible;
			}
		}

        /// <summary>
        /// The second printer's find and delete buttons are usable only while the sticker-printer
        /// box is ticked. Their visibility is set elsewhere.
        /// </summary>
        private void CheckBoxDrukarkaNaklejek_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (checkBoxDrukarkaNaklejek.Checked)
            {
                btDeletePrinter2.Enabled = true;
                btFindPrinters2.Enabled = true;
            }
            else
            {
                btDeletePrinter2.Enabled = false;
                btFindPrinters2.Enabled = false;
            }
        }

        /// <summary>
        /// Saving first means the next screen reads Parametry values that match what is shown here.
        /// </summary>
        private void ActivitySettingsPrinter2_Click1(object sender, EventArgs e)
        {
			SaveEndState();
			Intent nextScreen = new Intent(this, typeof(ActivitySettingsPrinter2));
			nextScreen.PutExtra("id", "232323");
			StartActivity(nextScreen);
		}

		/// <summary>
		/// Clears only the label. Parametry keeps the old printer until SaveEndState runs.
		/// </summary>
		private void BtDeletePrinter_Click(object sender, EventArgs e)
		{
			labelPrinterName.Text = "";
			btDeletePrinter.Visibility = ViewStates.Invisible;
			btFindPrinters.Visibility = ViewStates.Visible;
		}

        List<btPrinterClass> printerList = new List<btPrinterClass>();

		private void BtFindPrinters_Click(object sender, EventArgs e)
		{
			// On API 31 (Android 12, S) and later, a missing BluetoothConnect grant starts a
			// request and ends this click, so the user must tap again after granting. A missing
			// BluetoothScan grant is requested, but the search continues anyway.
			if(Build.VERSION.SdkInt >= BuildVersionCodes.S)
			{
				try
				{
					// Exceptions from the permission calls are swallowed, and the search then goes
					// on.
					if (this.CheckSelfPermission(Android.Manifest.Permission.BluetoothConnect) != Permission.Granted)
					{
						this.RequestPermissions(new string[] { Android.Manifest.Permission.BluetoothConnect }, 1);
						return;
					}
				}
				catch { }

				try
				{
					if (this.CheckSelfPermission(Android.Manifest.Permission.BluetoothScan) != Permission.Granted)
					{
						this.RequestPermissions(new string[] { Android.Manifest.Permission.BluetoothScan }, 1);
					}
				}
				catch { }
			}

			BluetoothAdapter mBluetoothAdapter = BluetoothAdapter.DefaultAdapter;
			// Only already-bonded devices are listed; this screen does no discovery.
			pairedDevices = mBluetoothAdapter.BondedDevices;

			// With no bonded devices the user gets a message dialog, and no picker is shown.
			if (pairedDevices.Count == 0)
			{
				MessageBox mbox = new MessageBox();
				mbox.ShowDialog(this, "Nie znaleziono sparowanych urządzeń bluetooth. Użyj systemowej aplikacji do sparowania drukarki bluetooth");
				return;
			}

			List<SimpleListItemElementClass2Cols> maszyny = new List<SimpleListItemElementClass2Cols>();

			// Only devices whose major class is Imaging are offered. A device whose name equals
			// the label's full text is skipped.
			foreach (Android.Bluetooth.BluetoothDevice bt in pairedDevices)
				if (bt.BluetoothClass.MajorDeviceClass == Android.Bluetooth.MajorDeviceClass.Imaging && bt.Name != labelPrinterName.Text)
					maszyny.Add(new SimpleListItemElementClass2Cols(bt.Name, bt.Address));

			WyborLista2ElementyOpisu okno = new WyborLista2ElementyOpisu(this, maszyny, "Wybierz drukarkę");
			if (okno.ShowDialog() == MessageBox.DialogResult.OK)
			{
				// The label is set to the picked entry's id and name joined by "\n". SaveEndState
				// reads index 0 of this text as the name and index 1 as the MAC.
				labelPrinterName.Text = okno.Wybrane.id + "\n" + okno.Wybrane.name;
                printerList.Clear();
                btDeletePrinter.Visibility = ViewStates.Visible;
				btFindPrinters.Visibility = ViewStates.Invisible;
			}
		}

        private void BtDeletePrinter2_Click(object sender, EventArgs e)
        {
            labelPrinterName2.Text = "";
            btDeletePrinter2.Visibility = ViewStates.Invisible;
            btFindPrinters2.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Mirrors BtFindPrinters_Click but reads and writes the second printer's label and
        /// buttons.
        /// </summary>
        private void BtFindPrinters2_Click(object sender, EventArgs e)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.S)
            {
                try
                {
                    if (this.CheckSelfPermission(Android.Manifest.Permission.BluetoothConnect) != Permission.Granted)
                    {
                        this.RequestPermissions(new string[] { Android.Manifest.Permission.BluetoothConnect }, 1);
                        return;
                    }
                }
                catch { }

                try
                {
                    if (this.CheckSelfPermission(Android.Manifest.Permission.BluetoothScan) != Permission.Granted)
                    {
                        this.RequestPermissions(new string[] { Android.Manifest.Permission.BluetoothScan }, 1);
                    }
                }
                catch { }
            }

            BluetoothAdapter mBluetoothAdapter = BluetoothAdapter.DefaultAdapter;
            pairedDevices = mBluetoothAdapter.BondedDevices;

            if (pairedDevices.Count == 0)
            {
                MessageBox mbox = new MessageBox();
                mbox.ShowDialog(this, "Nie znaleziono sparowanych urządzeń bluetooth. Użyj systemowej aplikacji do sparowania drukarki bluetooth");
                return;
            }

            List<SimpleListItemElementClass2Cols> maszyny = new List<SimpleListItemElementClass2Cols>();

            // Compares against the second label, so the first printer can still appear in this
            // list.
            foreach (Android.Bluetooth.BluetoothDevice bt in pairedDevices)
                if (bt.BluetoothClass.MajorDeviceClass == Android.Bluetooth.MajorDeviceClass.Imaging && bt.Name != labelPrinterName2.Text)
                    maszyny.Add(new SimpleListItemElementClass2Cols(bt.Name, bt.Address));

            WyborLista2ElementyOpisu okno = new WyborLista2ElementyOpisu(this, maszyny, "Wybierz drukarkę");
            if (okno.ShowDialog() == MessageBox.DialogResult.OK)
            {
                labelPrinterName2.Text = okno.Wybrane.id + "\n" + okno.Wybrane.name;
                printerList.Clear();
                btDeletePrinter2.Visibility = ViewStates.Visible;
                btFindPrinters2.Visibility = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Enables the default Bluetooth adapter if it is off, then loads each saved setting into
        /// its control.
        /// </summary>
        private void LoadStartState()
		{
			if (BluetoothAdapter.DefaultAdapter.IsEnabled == false)
				BluetoothAdapter.DefaultAdapter.Enable();

            // The label gets the same "name\nMAC" format that SaveEndState splits; an empty saved
            // name leaves the label empty.
            if (Parametry.BTPrinterName2 != "")
            {
                labelPrinterName2.Text = Parametry.BTPrinterName2 + "\n" + Parametry.BTPrinterMacAddress2;
            }
            else
                labelPrinterName2.Text = "";

            if (Parametry.BTPrinterName != "")
			{
				labelPrinterName.Text = Parametry.BTPrinterName + "\n" + Parametry.BTPrinterMacAddress;
			}
			else
				labelPrinterName.Text = "";
						
			checkBoxDrukuj2D.Checked = Parametry.BTPrinter2DKontrolny;
			// Enabled is set here as well as in the change handler, because the handler does not
			// fire when the saved value equals the checkbox's current state.
			checkBoxDrukarkaNaklejek.Checked = Parametry.BTPrinter2;
			if (checkBoxDrukarkaNaklejek.Checked)
			{
				btDeletePrinter2.Enabled = true;
				btFindPrinters2.Enabled = true;
			}
			else
			{
				btDeletePrinter2.Enabled = false;
				btFindPrinters2.Enabled = false;
			}
			if (Parametry.PolkiAutoWyborPromo)
				radioButtonPolkiWyborAuto.Checked = true;
			else
				radioButtonPolkiWyborReczny.Checked = true;
			checkBoxPolkiRozszerzone.Checked = Parametry.PolkiDrukujRozszerzone;
			checkBoxDrukuj2D.Checked = Parametry.BTPrinter2DKontrolny;
			checkBoxEtykietaJakoNaklejka.Checked = Parametry.BTEtykietaJakoNaklejka;
			checkBoxNowyFormatEtykiet.Checked = Parametry.BTNowyFormatEtykiet;
			checkBoxWydrukTermotransferowy.Checked = Parametry.BTEtykietaTermotransfer;
            
			checkBoxZgodneOmnibus.Checked = Parametry.BTZgodneOmnibus;

			// The saved size is matched by exact string. ArrayAdapter.GetPosition returns -1 when
			// the stored value is not one of these four items.
			List<String> spinnerItemsList = new List<string>();
			spinnerItemsList.Add("52,5x38");
			spinnerItemsList.Add("52,5x30");
			spinnerItemsList.Add("72x50");
			spinnerItemsList.Add("52x30 (B)");

			var spinnerArrayAdapter = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, spinnerItemsList);
			spinnerArrayAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
			comboBoxEtykietaSize.Adapter = spinnerArrayAdapter;
			comboBoxEtykietaSize.SetSelection(spinnerArrayAdapter.GetPosition(Parametry.BTPolkaEtykietaSize));

			// Offsets 0 to 5. The saved integer is looked up by value, so with this list the value
			// and the position are the same.
			List<int> spinnerPrzesuniecieItems = new List<int>();
			spinnerPrzesuniecieItems.Add(0);
			spinnerPrzesuniecieItems.Add(1);
			spinnerPrzesuniecieItems.Add(2);
			spinnerPrzesuniecieItems.Add(3);
			spinnerPrzesuniecieItems.Add(4);
			spinnerPrzesuniecieItems.Add(5);

			var spinnerArrayAdapter2 = new ArrayAdapter<int>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, spinnerPrzesuniecieItems);
			numericUpDownBTPrzesuniecie.Adapter = spinnerArrayAdapter2;
			numericUpDownBTPrzesuniecie.SetSelection((spinnerArrayAdapter2.GetPosition(Parametry.BTEtykietaPrzesuniecie)));
		}

		/// <summary>
		/// Writes every control into Parametry and then persists them with SaveParameters; the
		/// SaveParameters call must stay last so that it saves every value.
		/// </summary>
		private void SaveEndState()
		{
            try
            {
				// Example: "P1\nAA:BB" splits into name "P1" and MAC "AA:BB". An empty label
				// splits into one element, so [1] throws and the catch block stores empty strings.
				// The "\n" check handles a label whose two parts are both empty.
				if (labelPrinterName.Text != "\n")
				{
					Parametry.BTPrinterName = labelPrinterName.Text.Split('\n')[0];
					Parametry.BTPrinterMacAddress = labelPrinterName.Text.Split('\n')[1];
				}
				else
				{
					Parametry.BTPrinterName = "";
					Parametry.BTPrinterMacAddress = "";
				}
			
            }
			catch
			{
				Parametry.BTPrinterName = "";
				Parametry.BTPrinterMacAddress = "";
			}
            try
            {
                if (labelPrinterName2.Text != "\n")
                {
                    Parametry.BTPrinterName2 = labelPrinterName2.Text.Split('\n')[0];
                    Parametry.BTPrinterMacAddress2 = labelPrinterName2.Text.Split('\n')[1];
                }
                else
                {
                    Parametry.BTPrinterName2 = "";
                    Parametry.BTPrinterMacAddress2 = "";
                }

            }
            catch
            {
                Parametry.BTPrinterName2 = "";
                Parametry.BTPrinterMacAddress2 = "";
            }

            // The sticker-printer flag is saved on its own, whether or not a second printer is
            // set.
            Parametry.BTPrinter2 = checkBoxDrukarkaNaklejek.Checked;

            Parametry.PolkiDrukujRozszerzone = checkBoxPolkiRozszerzone.Checked;
            Parametry.BTPrinter2DKontrolny = checkBoxDrukuj2D.Checked;
            Parametry.BTEtykietaJakoNaklejka = checkBoxEtykietaJakoNaklejka.Checked;

			if (radioButtonPolkiWyborAuto.Checked)
				Parametry.PolkiAutoWyborPromo = true;
			else
                Parametry.PolkiAutoWyborPromo = false;

            // Saves the size text itself, such as "72x50", not its position; LoadStartState finds
            // it again by that string.
            Parametry.BTPolkaEtykietaSize = comboBoxEtykietaSize.SelectedItem.ToString();
			// The selected item is an int; it is turned into text and parsed back.
			Parametry.BTEtykietaPrzesuniecie = int.Parse(numericUpDownBTPrzesuniecie.SelectedItem.ToString());
			Parametry.BTEtykietaTermotransfer = checkBoxWydrukTermotransferowy.Checked;
			Parametry.BTNowyFormatEtykiet = checkBoxNowyFormatEtykiet.Checked;
            Parametry.BTZgodneOmnibus = checkBoxZgodneOmnibus.Checked;

            Parametry.SaveParameters();
		}

		private void BtSwitch_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			BluetoothAdapter mBluetoothAdapter = BluetoothAdapter.DefaultAdapter;
		}

		/// <summary>
		/// Saves before the normal back handling closes the screen, so leaving by back keeps every
		/// change.
		/// </summary>
		public override void OnBackPressed()
		{
			SaveEndState();
			base.OnBackPressed();
		}

		void ActivitySettingsPrinter_Click(object sender, System.EventArgs e)
		{
			TestWydruku();
		}

		// Test wydruku
		void TestWydruku()
		{
			// Uses only the first line of the first label, the printer name. An empty label gives
			// "" and the test stops before saving.
			string nazwaDrukarki = "";
			try
			{
				nazwaDrukarki = labelPrinterName.Text.Split('\n')[0];
			}
			catch { }

			if (nazwaDrukarki == "") return;

			// Saved before printing, so the printer code sees the current checkbox values through
			// Parametry.
			SaveEndState();

			// Builds a fixed sample product and a promotion running from today to tomorrow,
			// printed as a promotional label.
			PriceChecker.ClassItem item = new PriceChecker.ClassItem();
			PriceChecker.ClassItemPromo oferta = new PriceChecker.ClassItemPromo();
			enumRodzajEtykiety Typ = enumRodzajEtykiety.Promocyjna;

			oferta.IsPromo = true;
			oferta.data_start = DateTime.Today;
			oferta.data_end = DateTime.Today.AddDays(1);
			oferta.stara = 149.99m;
			oferta.promocyjna = 139.99m;

			item.EAN = "5908241721430";
			item.Nazwa = "KOSTKA WC LEMON RINGS";
			item.CenaSprzedazy = 123.45M;
			item.StanMag = 10m;
			item.Rotacja = 11m;
			item.Marka = "BRAIT";
			item.jm = "szt.";

			item.przelicznik = 1;
			item.ITM8 = "3163394";
			item.nom = "02 51 10";
			item.aktywny = "Tak";
			item.vat = 1;
			item.DLV = 365;

			// The toast appears before printing is tried, so it shows even if printing then fails.
			Android.Widget.Toast.MakeText(this, "Test wydruku etykiety...", ToastLength.Short).Show();

			// Exceptions from printing are swallowed, so a failed test print shows no error. The
			// size comes straight from the spinner, and the extended option from Parametry.
			try
			{
				Parametry.BTEtykietaJakoNaklejka = checkBoxEtykietaJakoNaklejka.Checked;
				ClassWydrukEtykiet w = new ClassWydrukEtykiet(this);
				w.PrintPolkaWithPrinterName(item, oferta, Typ, nazwaDrukarki, comboBoxEtykietaSize.SelectedItem.ToString(), 200, Parametry.PolkiDrukujRozszerzone);
			}
			catch { }
		}
	}
}
