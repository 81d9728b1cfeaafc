/*
 * Builds a reduced-price label for one product received as JSON: the user sets the new price,
 * reason, label type, validity date, barcode and count, then the label is printed, stored, or
 * both. OnCreate picks the layout, binds the views and calls LoadStartState, which fills every
 * control from the Intent extras and Program.ListaPrzyczynPrzeceny and only then attaches the
 * change and button handlers. Typing a new price recomputes the percentage label through
 * ObliczProcent, and the two check boxes switch the price-cut fields off together. The shared
 * reason table is updated in memory and rewritten to przyczynyprzecen.txt whenever the user agrees
 * to add a new reason.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Text;
using Ecadencier.Klasy;
using Newtonsoft.Json;
using PriceChecker;
using AlertDialog = Android.App.AlertDialog;

namespace Ecadencier.Activities
{
	[Activity(Label = "ActivityPrzecenaWydruk", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class ActivityPrzecenaWydruk : Android.App.Activity
	{
		/// <summary>
		/// Starts as an empty ClassItem so the form still has an object to read if the ITEM extra
		/// is missing or fails to deserialize; its CenaSprzedazy is later replaced by the
		/// STARA_CENA extra and is the base for every price comparison.
		/// </summary>
		ClassItem Item = new ClassItem();

		TextView labelInfo;
		EditText textBoxNowaCena;
		TextView labelTaniej;
		CheckBox checkBoxBezPrzeceny;
		CheckBox checkBoxBezCeny;
		Spinner comboBoxTypNaklejki;
		/// <summary>
		/// Holds the validity date as text in its caption; DateTimePickerData_Click and
		/// Button2_Click parse that text with DateTime.Parse, and Dlg_DateSet_end writes it back as
		/// yyyy-MM-dd.
		/// </summary>
		Button dateTimePickerData;
		Spinner comboBoxPrzyczyna;
		Spinner comboBoxEAN;
		/// <summary>
		/// Filled by LoadStartState with the strings 1 to 99; Button2_Click parses the selected
		/// string as the label count.
		/// </summary>
		Spinner numericUpDown1;
		Button btPrint;
		Button btSave;
		Button btPrintSave;
		
		
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// The ET40 model gets its own layout; both layouts must define the same view ids
			// looked up below.
			if (Program.Model == "ET40")
			{
				SetContentView(Resource.Layout.ActivityPrzecenaWydruk_ET40);
			}
			else
			{
				SetContentView(Resource.Layout.ActivityPrzecenaWydruk);
			}

			// Create your application here
			labelInfo = FindViewById<TextView>(Resource.Id.textView1);
			textBoxNowaCena = FindViewById<EditText>(Resource.Id.textBoxCenaPoPrecenie);
			labelTaniej = FindViewById<TextView>(Resource.Id.label10);
			checkBoxBezPrzeceny = FindViewById<CheckBox>(Resource.Id.checkBoxBezPrzeceny);
			checkBoxBezCeny = FindViewById<CheckBox>(Resource.Id.checkBoxBezCeny);
			
			comboBoxTypNaklejki = FindViewById<Spinner>(Resource.Id.comboBoxTypNaklejki);
			dateTimePickerData = FindViewById<Button>(Resource.Id.dp1);
			comboBoxPrzyczyna = FindViewById<Spinner>(Resource.Id.comboBoxPrzyczyna);
			comboBoxEAN = FindViewById<Spinner>(Resource.Id.comboBoxEAN);
			numericUpDown1 = FindViewById<Spinner>(Resource.Id.numericUpDown1);
			btPrint = FindViewById<Button>(Resource.Id.button2);
			btSave = FindViewById<Button>(Resource.Id.button4);
			btPrintSave = FindViewById<Button>(Resource.Id.button3);

			dateTimePickerData.Click += DateTimePickerData_Click;

			Button btn_add_przyczyna = FindViewById<Button>(Resource.Id.btn_add_przyczyna);
			btn_add_przyczyna.Click += AddPrzyczyna_Click;

			// Must run after the views are bound, since it fills them and attaches their handlers.
			LoadStartState();

			textBoxNowaCena.KeyPress += TextBoxNowaCena_KeyPress;


		}
		
		/// <summary>
		/// Clears focus from the window so the soft keyboard closes; any exception is swallowed, so
		/// a failure just leaves the keyboard open.
		/// </summary>
		public void HideKeyboard()
		{
			try
			{
				var currentActivity = this;

				InputMethodManager imm = (InputMethodManager)(GetSystemService(InputMethodService));

				if (imm != null && currentActivity != null)
				{
					imm.HideSoftInputFromWindow(currentActivity.CurrentFocus?.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
					currentActivity.Window.DecorView.ClearFocus();
				}
			}
			catch { }
		}
		
	   

		/// <summary>
		/// Only on MC2200 and MC2700 does Enter close the keyboard and get consumed; every other
		/// key, and every key on other models, is left unhandled so the EditText processes it
		/// normally.
		/// </summary>
		private void TextBoxNowaCena_KeyPress(object sender, View.KeyEventArgs e)
		{
			if (Program.Model == "MC2200" || Program.Model == "MC2700")
			{
				if (e.KeyCode == Keycode.Enter)
				{
					HideKeyboard();
					e.Handled = true;
				}
				else
				{
					e.Handled = false;
				}
			}
			else
			{
				e.Handled = false;
			}

		}

		/// <summary>
		/// Asks for a free-text reason and, when the user confirms adding it, appends it to the
		/// shared table, saves the table with its schema and rebuilds the reason spinner with the
		/// new entry selected.
		/// </summary>
		private void AddPrzyczyna_Click(object sender, EventArgs e)
		{
			var _input = new InputBox(this, "Wpisz przyczynę przeceny");

			if (_input.ShowDialog() != MessageBox.DialogResult.OK)
				return;

			string przyczyna = _input.Tekst;

			if (przyczyna == "") return;

			// Doubling the quotes keeps an apostrophe in the reason from breaking the DataTable
			// filter expression; an empty match array means the reason is new.
			if (Program.ListaPrzyczynPrzeceny.Select("nazwa='" + przyczyna?.Replace("'", "''") + "'", "") != null && Program.ListaPrzyczynPrzeceny.Select("nazwa='" + przyczyna?.Replace("'", "''") + "'", "").Length == 0)
			{
				if (new MessageBox().ShowDialog(this, "Czy dodać podaną przyczynę do słownika?", "Komunikat", MessageBox.MessageBoxButtons.YesNo) == MessageBox.DialogResult.YES)
				{

					Program.ListaPrzyczynPrzeceny.Rows.Add(przyczyna);
					Program.ListaPrzyczynPrzeceny.WriteXml(System.IO.Path.Combine(Program.ApplicationPath, "przyczynyprzecen.txt"), XmlWriteMode.WriteSchema);

					// The list is built in the same order as in LoadStartState: the reason passed
					// in the Intent first, then every dictionary row.
					List<string> tempPrzyczyny = new List<string>();

					if (Intent.GetStringExtra("PRZYCZYNA") != "")
					{
						tempPrzyczyny.Add(Intent.GetStringExtra("PRZYCZYNA"));
					}

					foreach (DataRow row in Program.ListaPrzyczynPrzeceny.Rows)
					{
						tempPrzyczyny.Add(row["nazwa"].ToString());
					}

					ArrayAdapter<string> adapterPrzyczyna = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, tempPrzyczyny);
					adapterPrzyczyna.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

					comboBoxPrzyczyna.Adapter = adapterPrzyczyna;
					comboBoxPrzyczyna.SetSelection(adapterPrzyczyna.GetPosition(przyczyna));
				}
			}
		}


		/// <summary>
		/// Any exception inside the main block silently aborts the rest of it, so controls after
		/// the failing step stay empty and the handlers at its end are not attached.
		/// </summary>
		private void LoadStartState()
		{
			try
			{
				// A failed parse keeps the empty ClassItem from the field initializer.
				Item = JsonConvert.DeserializeObject<ClassItem>(Intent.GetStringExtra("ITEM"));
			}
			catch { }


			// Shows the price carried inside ITEM; the STARA_CENA extra replaces
			// Item.CenaSprzedazy further down, after this text is set.
			labelInfo.Text = Item.Nazwa + "\nCena sprzedaży: " + Item.CenaSprzedazy.ToString("0.00");
			dateTimePickerData.Text = Intent.GetStringExtra("DATA_WAZNOSCI");

			try
			{

				List<string> tempPrzyczyny = new List<string>();

				if (Intent.GetStringExtra("PRZYCZYNA") != "")
				{
					tempPrzyczyny.Add(Intent.GetStringExtra("PRZYCZYNA"));
				}

				foreach (DataRow row in Program.ListaPrzyczynPrzeceny.Rows)
				{
					tempPrzyczyny.Add(row["nazwa"].ToString());
				}

				ArrayAdapter<string> adapterPrzyczyna = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, tempPrzyczyny);
				adapterPrzyczyna.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

				comboBoxPrzyczyna.Adapter = adapterPrzyczyna;
				comboBoxPrzyczyna.SetSelection(adapterPrzyczyna.GetPosition(Intent.GetStringExtra("PRZYCZYNA")));



				List<string> TypNaklejki = new List<string>();

				TypNaklejki.Add("PRZECENA");
				TypNaklejki.Add("PROMOCJA");
				TypNaklejki.Add("OBNIŻKA");
				TypNaklejki.Add("WYPRZEDAŻ");

				ArrayAdapter<string> adapterTyp = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, TypNaklejki);
				adapterTyp.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

				comboBoxTypNaklejki.Adapter = adapterTyp;
				comboBoxTypNaklejki.SetSelection(adapterTyp.GetPosition(Intent.GetStringExtra("TYP_NAKLEJKI")));

				//Ilosc
				List<string> Liczby = new List<string>();

				// Offers counts 1 through 99; the ILOSC extra is matched as a string, so "3"
				// selects the third entry.
				for (int i = 1; i < 100; i++)
				{
					Liczby.Add(i.ToString());
				}

				ArrayAdapter<string> adapterLiczby = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, Liczby);
				adapterLiczby.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

				numericUpDown1.Adapter = adapterLiczby;
				numericUpDown1.SetSelection(adapterLiczby.GetPosition(Intent.GetStringExtra("ILOSC")));

				//Nowa Cena

				decimal NowaCena = 0;
				// A missing or zero NOWA_CENA leaves the text box empty rather than showing 0.00.
				try
				{
					NowaCena = (decimal)Intent.GetDoubleExtra("NOWA_CENA", 0);
				}
				catch { }

				if (NowaCena != 0)
					textBoxNowaCena.Text = NowaCena.ToString("0.00");

				decimal StaraCena = 0;
				try
				{
					StaraCena = (decimal)Intent.GetDoubleExtra("STARA_CENA", 0);
				}
				catch { }
				Item.CenaSprzedazy = StaraCena;


				//EAN

				List<string> ListaEAN = new List<string>();

				string ean = Item.EAN;
				// For codes starting with one of these prefixes the last digit is recomputed: a
				// 13-digit code keeps its first 12 digits plus Barcode.CreateChecksum of them, an
				// 8-digit code its first 7 plus a new check digit; other lengths pass through
				// unchanged.
				if (ean.StartsWith("21") || ean.StartsWith("24") || ean.StartsWith("29") || ean.StartsWith("25") || ean.StartsWith("27") || ean.StartsWith("28"))
				{
					if (ean.Length == 13)
						ean = ean.Substring(0, 12) + Barcode.CreateChecksum(ean.Substring(0, 12));
					if (ean.Length == 8)
						ean = ean.Substring(0, 7) + Barcode.CreateChecksum(ean.Substring(0, 7));
				}
				ListaEAN.Add(ean);

				// The item's own code is always the first entry, followed by every alternate code
				// from ClassSearch.GetMultikody, each normalized the same way.
				foreach (var item in ClassSearch.GetMultikody(Item.EAN))
				{
					ean = item;
					if (ean.StartsWith("21") || ean.StartsWith("24") || ean.StartsWith("29") || ean.StartsWith("25") || ean.StartsWith("27") || ean.StartsWith("28"))
					{
						if (ean.Length == 13)
							ean = ean.Substring(0, 12) + Barcode.CreateChecksum(ean.Substring(0, 12));
						if (ean.Length == 8)
							ean = ean.Substring(0, 7) + Barcode.CreateChecksum(ean.Substring(0, 7));
					}
					ListaEAN.Add(ean);
				}

				ArrayAdapter<string> adapterEAN = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, ListaEAN);
				adapterEAN.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

				comboBoxEAN.Adapter = adapterEAN;
				comboBoxEAN.SetSelection(0);

				// Handlers are attached only now, so setting the price text above does not run
				// ObliczProcent and the percentage label starts blank.
				labelTaniej.Text = "";
				textBoxNowaCena.TextChanged += TextBoxNowaCena_TextChanged;
				checkBoxBezPrzeceny.CheckedChange += CheckBoxBezPrzeceny_CheckedChange;
				checkBoxBezCeny.CheckedChange += CheckBoxBezCeny_CheckedChange;
				comboBoxEAN.ItemSelected += ComboBoxEAN_ItemSelected;
				btPrint.Click += Button2_Click;
				btSave.Click += Button2_Click;
				btPrintSave.Click += Button2_Click;
			}
			catch (Exception)
            {

            }
		}

		private void BtSave_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// The current caption must parse as a date. Android's DatePicker counts months from zero,
		/// hence the minus one.
		/// </summary>
		private void DateTimePickerData_Click(object sender, EventArgs e)
		{
			var _old_date = DateTime.Parse(dateTimePickerData.Text);
			var dlg = new DatePickerDialog(this);
			dlg.DatePicker.Init(_old_date.Year, _old_date.Month-1, _old_date.Day, null);

			dlg.DateSet += Dlg_DateSet_end;
			dlg.Show();
		}
		private void Dlg_DateSet_end(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			var _new_date = e.Date;
			dateTimePickerData.Text = _new_date.ToString("yyyy-MM-dd");
		}




		/// <summary>
		/// Shared by the print, save and print-and-save buttons. It validates the form, builds the
		/// printer command once with PrintPrzecena, then tells the buttons apart by comparing the
		/// sender's caption with each button's caption.
		/// </summary>
		private void Button2_Click(object sender, EventArgs e)
		{
			// With "no price cut" checked, the price, date and reason checks are all skipped and
			// NowaCena may stay zero.
			if (checkBoxBezPrzeceny.Checked == false)
				if (textBoxNowaCena.Text == "")
				{
					new MessageBox().ShowDialog(this, "Podaj cenę towaru po przecenie");
					return;
				}

			decimal NowaCena = 0;
			string Przyczyna = "";

			Przyczyna = comboBoxPrzyczyna.SelectedItem?.ToString() ?? "";

			// Parsed first with the current culture; if that throws or yields zero, dots are
			// turned into commas and it is parsed again, so under a culture whose decimal
			// separator is a comma "4.99" is still read as 4.99.
			try
			{
				NowaCena = decimal.Parse(textBoxNowaCena.Text);
			}
			catch { }

			if (NowaCena == 0)
			{
				try
				{
					NowaCena = decimal.Parse(textBoxNowaCena.Text.Replace(".", ","));
				}
				catch { }
			}

			if (!checkBoxBezPrzeceny.Checked && NowaCena == 0)
			{
				new MessageBox().ShowDialog(this, "Nieprawidłowa cena towaru po przecenie");
				return;
			}
			// The new price must be strictly below the base price: with a base of 10.00, 9.99
			// passes and 10.00 is rejected.
			if (!checkBoxBezPrzeceny.Checked && NowaCena >= Item.CenaSprzedazy)
			{
				new MessageBox().ShowDialog(this, "Cena sprzedaży po przecenie nie możę być równa lub większa niż podstawowa cena towaru.");
				return;
			}

			// Runs regardless of the check box, so the caption must always hold a parsable date
			// here.
			DateTime DataWaznosci = DateTime.Parse(dateTimePickerData.Text);

			if (!checkBoxBezPrzeceny.Checked && DataWaznosci < DateTime.Today)
			{
				new MessageBox().ShowDialog(this, "Nieprawidłowa data obowiązywania przeceny");
				return;
			}

			if (comboBoxEAN.SelectedItem.ToString() == "")
			{
				new MessageBox().ShowDialog(this, "Nie wybrano kodu EAN towaru.");
				return;
			}

			if (checkBoxBezPrzeceny.Checked == false)
			{
				if (Przyczyna == "")
				{
					if (new MessageBox().ShowDialog(this, "Nie podano przyczyny przeceny.\nCzy drukować naklejki bez informacji o przyczynie przeceny?", "Ostrzeżenie", MessageBox.MessageBoxButtons.YesNo) != MessageBox.DialogResult.YES)
					{
						return;
					}
				}
				else
				{
					// Same lookup as in AddPrzyczyna_Click; here a new reason is saved to the file
					// but the spinner is left as it is.
					if (Program.ListaPrzyczynPrzeceny.Select("nazwa='" + Przyczyna.Replace("'", "''") + "'", "") != null && Program.ListaPrzyczynPrzeceny.Select("nazwa='" + Przyczyna.Replace("'", "''") + "'", "").Length == 0)
					{
						if (new MessageBox().ShowDialog(this, "Czy dodać podaną przyczynę do słownika?", "Komunikat", MessageBox.MessageBoxButtons.YesNo) == MessageBox.DialogResult.YES)
						{

							Program.ListaPrzyczynPrzeceny.Rows.Add(Przyczyna);
							Program.ListaPrzyczynPrzeceny.WriteXml(System.IO.Path.Combine(Program.ApplicationPath, "przyczynyprzecen.txt"), XmlWriteMode.WriteSchema);
						}
					}
				}
			}

			// Normalized again with the same prefix rule, since the selected code is what gets
			// printed and stored.
			string EAN = comboBoxEAN.SelectedItem.ToString();

			if (EAN.StartsWith("21") || EAN.StartsWith("24") || EAN.StartsWith("29") || EAN.StartsWith("25") || EAN.StartsWith("27") || EAN.StartsWith("28"))
			{
				if (EAN.Length == 13)
					EAN = EAN.Substring(0, 12) + Barcode.CreateChecksum(EAN.Substring(0, 12));
				if (EAN.Length == 8)
					EAN = EAN.Substring(0, 7) + Barcode.CreateChecksum(EAN.Substring(0, 7));
			}

			string Print = new ClassWydrukEtykiet(this).PrintPrzecena(Item.CenaSprzedazy, NowaCena, Item, int.Parse(numericUpDown1.SelectedItem.ToString()), Przyczyna, DataWaznosci, comboBoxTypNaklejki.SelectedItem.ToString(), EAN, checkBoxBezPrzeceny.Checked, checkBoxBezCeny.Checked);


			Button btn = (Button)sender;
			if (btn.Text == btPrint.Text)
			{
				// An enabled and named second printer switches the call to
				// PrintAnyCommandNaklejki; both calls receive the same printer name, port and baud
				// rate.
				if (Parametry.BTPrinter2 && Parametry.BTPrinterName2 != "")
				{
					new ClassWydrukEtykiet(this).PrintAnyCommandNaklejki(Print, Parametry.BTPrinterName, Parametry.BTPrinterPort, Parametry.BTPrinterBaudrate);
				}
				else
				{
					new ClassWydrukEtykiet(this).PrintAnyCommand(Print, Parametry.BTPrinterName, Parametry.BTPrinterPort, Parametry.BTPrinterBaudrate);
				}
				
				Android.Widget.Toast.MakeText(this.BaseContext, "Wydruk naklejki...", Android.Widget.ToastLength.Short).Show();
			}



			// Saving goes through Common.NaklejkiDodaj with the same arguments as the print
			// command, without printing.
			if (btn.Text == btSave.Text)
			{
				new Common().NaklejkiDodaj(Item.CenaSprzedazy, NowaCena, Item, int.Parse(numericUpDown1.SelectedItem.ToString()), Przyczyna, DataWaznosci, comboBoxTypNaklejki.SelectedItem.ToString(), EAN, checkBoxBezPrzeceny.Checked, checkBoxBezCeny.Checked);

				Android.Widget.Toast.MakeText(this.BaseContext, "Zapisano naklejkę...", Android.Widget.ToastLength.Short).Show();
			}

			// The record is stored before printing starts.
			if (btn.Text == btPrintSave.Text)
			{
				new Common().NaklejkiDodaj(Item.CenaSprzedazy, NowaCena, Item, int.Parse(numericUpDown1.SelectedItem.ToString()), Przyczyna, DataWaznosci, comboBoxTypNaklejki.SelectedItem.ToString(), EAN, checkBoxBezPrzeceny.Checked, checkBoxBezCeny.Checked);
				if (Parametry.BTPrinter2 && Parametry.BTPrinterName2 != "")
				{
					new ClassWydrukEtykiet(this).PrintAnyCommandNaklejki(Print, Parametry.BTPrinterName, Parametry.BTPrinterPort, Parametry.BTPrinterBaudrate);
				}
				else
				{
					new ClassWydrukEtykiet(this).PrintAnyCommand(Print, Parametry.BTPrinterName, Parametry.BTPrinterPort, Parametry.BTPrinterBaudrate);
				}

				Android.Widget.Toast.MakeText(this.BaseContext, "Zapisano naklejkę, trwa wydruk...", Android.Widget.ToastLength.Short).Show();
			}

		}


		/// <summary>
		/// If the selected code has its own price in the item, that price replaces the new-price
		/// text, which through TextChanged refreshes the percentage label; a zero price leaves the
		/// text unchanged.
		/// </summary>
		private void ComboBoxEAN_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			decimal cena = 0;
			cena = Item.CenaMultikodu(comboBoxEAN.SelectedItem.ToString());
			if (cena == 0)
				return;
			textBoxNowaCena.Text = cena.ToString("0.00");
		}

		/// <summary>
		/// Keeps "no price cut" in step with "no price"; setting it raises that box's own
		/// CheckedChange, which disables the price-cut fields.
		/// </summary>
		private void CheckBoxBezCeny_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			if (checkBoxBezCeny.Checked == true)
			{
				checkBoxBezPrzeceny.Checked = true;
			}
			else
			{
				checkBoxBezPrzeceny.Checked = false;
			}
		}
		/// <summary>
		/// While checked, disables every field that only matters for a price cut and hides the
		/// percentage label; unchecking restores them.
		/// </summary>
		private void CheckBoxBezPrzeceny_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			if (checkBoxBezPrzeceny.Checked == true)
			{
				labelTaniej.Visibility = ViewStates.Invisible;
				textBoxNowaCena.Enabled = false;
				comboBoxPrzyczyna.Enabled = false;
				comboBoxTypNaklejki.Enabled = false;
				dateTimePickerData.Enabled = false;
			}
			else
			{
				labelTaniej.Visibility = ViewStates.Visible;
				textBoxNowaCena.Enabled = true;
				comboBoxPrzyczyna.Enabled = true;
				comboBoxTypNaklejki.Enabled = true;
				dateTimePickerData.Enabled = true;
			}
		}
		private void TextBoxNowaCena_TextChanged(object sender, TextChangedEventArgs e)
		{
			ObliczProcent();
		}

		/// <summary>
		/// Returns Canceled with an empty Intent to the calling activity.
		/// </summary>
		public override void OnBackPressed()
		{
			base.OnBackPressed();
			Intent intent = new Intent();
			SetResult(Result.Canceled, intent);
			Finish();
		}

		/// <summary>
		/// Reads the new price with the same two-step parse as Button2_Click and shows the
		/// reduction as a whole percentage, or clears the label when the price is zero, unreadable
		/// or not below the base price.
		/// </summary>
		private void ObliczProcent()
		{
			decimal NowaCena = 0;

			try
			{
				NowaCena = decimal.Parse(textBoxNowaCena.Text);
			}
			catch { }

			if (NowaCena == 0)
			{
				try
				{
					NowaCena = decimal.Parse(textBoxNowaCena.Text.Replace(".", ","));
				}
				catch { }
			}

			if (NowaCena == 0)
			{
				labelTaniej.Text = "";
				return;
			}

			if (NowaCena >= Item.CenaSprzedazy)
			{
				labelTaniej.Text = "";
				return;
			}

			int Value = 100;

			// The result is truncated, not rounded: base 10.00 and new 6.67 give 33.3, shown as
			// "Taniej o 33%".
			Value = (int)(100 * ((Item.CenaSprzedazy - NowaCena) / Item.CenaSprzedazy));
			labelTaniej.Text = "Taniej o " + Value.ToString() + "%";

		}
		
		protected override void OnResume()
		{
			base.OnResume();
		}

		protected override void OnPause()
		{
			base.OnPause();
		}
	}
}
