/*
 * Form for entering a price reduction on one item. It receives the item as JSON in "ITEM" and a
 * caption in "INFO". ButtonOK_Click checks the new price, the quantity and, when its checkbox is
 * ticked, the date, then returns them as string extras with Result.Ok. The date is kept as
 * yyyy-MM-dd text on a button and parsed back when the picker opens and on confirm.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Ecadencier.Klasy;
using Newtonsoft.Json;
using PriceChecker;

namespace Ecadencier.Activities
{
	[Activity(Label = "ActivityPrzecena", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class ActivityPrzecena : Android.App.Activity
	{
		ClassItem Item = new ClassItem();

		EditText textBoxNowaCena;
		EditText textBoxIlosc;
		CheckBox checkBoxDataWaznosci;
		Button dateTimePickerData;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.ActivityPrzecena);

			FindViewById<TextView>(Resource.Id.textView1).Text = Intent.GetStringExtra("INFO");
			textBoxNowaCena = FindViewById<EditText>(Resource.Id.textBoxCenaPoPrecenie);
			textBoxIlosc = FindViewById<EditText>(Resource.Id.textBoxIlosc);
			checkBoxDataWaznosci = FindViewById<CheckBox>(Resource.Id.checkBoxDataWaznosci);
			dateTimePickerData = FindViewById<Button>(Resource.Id.dp1);

			Item = JsonConvert.DeserializeObject<ClassItem>(Intent.GetStringExtra("ITEM"));
			dateTimePickerData.Text = DateTime.Today.ToString("yyyy-MM-dd");

			dateTimePickerData.Click += DateTimePickerData_Click;
			FindViewById<Button>(Resource.Id.buttonOK).Click += ButtonOK_Click;
		}

		private void DateTimePickerData_Click(object sender, EventArgs e)
		{
			var _old_date = DateTime.Parse(dateTimePickerData.Text);
			var dlg = new DatePickerDialog(this);
			// DatePicker months are zero-based, so March (3) is passed in as 2.
			dlg.DatePicker.Init(_old_date.Year, _old_date.Month - 1, _old_date.Day, null);

			dlg.DateSet += Dlg_DateSet_end;
			dlg.Show();
		}
		private void Dlg_DateSet_end(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			dateTimePickerData.Text = e.Date.ToString("yyyy-MM-dd");
		}

		/// <summary>
		/// Parses with the current culture first. If that fails it retries with dots replaced by
		/// commas, so "4.99" is still read on a comma-decimal device. Text that cannot be parsed
		/// returns 0, which the callers reject as not above zero.
		/// </summary>
		private decimal Liczba(string tekst)
		{
			decimal wartosc = 0;
			try
			{
				wartosc = decimal.Parse(tekst);
			}
			catch
			{
				try
				{
					wartosc = decimal.Parse(tekst.Replace(".", ","));
				}
				catch { }
			}
			return wartosc;
		}

		private void ButtonOK_Click(object sender, EventArgs e)
		{
			if (textBoxNowaCena.Text == "")
			{
				new MessageBox().ShowDialog(this, "Podaj cenę towaru po przecenie");
				return;
			}

			decimal NowaCena = Liczba(textBoxNowaCena.Text);

			if (NowaCena <= 0)
			{
				new MessageBox().ShowDialog(this, "Nieprawidłowa cena towaru po przecenie");
				return;
			}
			// The new price must be strictly lower than the item's CenaSprzedazy; an equal price
			// is rejected too.
			if (NowaCena >= Item.CenaSprzedazy)
			{
				new MessageBox().ShowDialog(this, "Cena sprzedaży po przecenie nie możę być równa lub większa niż podstawowa cena towaru.");
				return;
			}

			if (textBoxIlosc.Text == "")
			{
				new MessageBox().ShowDialog(this, "Podaj ilość");
				return;
			}

			decimal NowaIlosc = Liczba(textBoxIlosc.Text);

			if (NowaIlosc <= 0)
			{
				new MessageBox().ShowDialog(this, "Nieprawidłowa ilość");
				return;
			}

			// The date is checked only when the checkbox is ticked, and today's date is accepted.
			if (checkBoxDataWaznosci.Checked && DateTime.Parse(dateTimePickerData.Text) < DateTime.Today)
			{
				new MessageBox().ShowDialog(this, "Nieprawidłowa data obowiązywania przeceny");
				return;
			}

			Intent intent = new Intent();
			intent.PutExtra("NowaCena", NowaCena.ToString());
			intent.PutExtra("NowaIlosc", NowaIlosc.ToString());
			// The date text is always sent, and the "CheckBox" extra tells the caller whether it
			// applies.
			intent.PutExtra("DataWaznosci", dateTimePickerData.Text);
			intent.PutExtra("CheckBox", checkBoxDataWaznosci.Checked);
			SetResult(Result.Ok, intent);
			Finish();
		}

		public override void OnBackPressed()
		{
			base.OnBackPressed();
			Intent intent = new Intent();
			SetResult(Result.Canceled, intent);
			Finish();
		}
	}
}
