/*
 * Shows a set of stored options as radio buttons and check boxes, reading each from static
 * properties on Klasy.Parametry when the screen opens and writing them back when the user presses
 * Back. OnCreate picks a layout by device model, binds the controls, fills them through
 * LoadStartState, and only then attaches the check-change handler. SaveEndState is called only
 * from OnBackPressed, so leaving the screen any other way keeps the previous stored values.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Ecadencier.Klasy;

namespace Ecadencier.Activities
{
	[Activity(Label = "ActivitySettingsTowary", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class ActivitySettingsTowary : Activity
	{
		RadioButton radioButton1;
		RadioButton radioButton2;
		RadioButton radioButtonShowCCBackground;
		RadioButton radioButtonShowCCIcon;
		CheckBox checkBoxWavOK;
		CheckBox checkBoxSearchByITM8;
		CheckBox checkBoxPokazDaneSprzedazy;
		CheckBox checkBoxIlosciDodatkowe;
		CheckBox checkBox_checkITM8standardowe;
		CheckBox checkBoxShowCieszyCenka;
		CheckBox checkBoxPokazZapas;
		CheckBox checkBoxShowFace;
		CheckBox checkBox_podajiloscetykiet;
		CheckBox checkBoxShowMarzazDodatkowych;
		CheckBox checkBox_pytajrodzajetykiety;
		CheckBox checkBoxZmiennowagoweGetIlosc;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// The "ET40" model gets its own layout. Both layouts must define every ID looked up
			// below, or FindViewById returns null and LoadStartState throws.
			if (Program.Model == "ET40")
			{
				SetContentView(Resource.Layout.layout_activity_settings_towary_40);
			}
			else
			{
				SetContentView(Resource.Layout.layout_activity_settings_towary);
			}
			radioButton1 = FindViewById<RadioButton>(Resource.Id.radioButton1);
			radioButton2 = FindViewById<RadioButton>(Resource.Id.radioButton2);
			radioButtonShowCCBackground = FindViewById<RadioButton>(Resource.Id.radioButtonShowCCBackground);
			radioButtonShowCCIcon = FindViewById<RadioButton>(Resource.Id.radioButtonShowCCIcon);
			checkBoxWavOK = FindViewById<CheckBox>(Resource.Id.checkBoxWavOK);
			checkBoxSearchByITM8 = FindViewById<CheckBox>(Resource.Id.checkBoxSearchByITM8);
			checkBoxPokazDaneSprzedazy = FindViewById<CheckBox>(Resource.Id.checkBoxPokazDaneSprzedazy);
			checkBoxIlosciDodatkowe = FindViewById<CheckBox>(Resource.Id.checkBoxIlosciDodatkowe);
			checkBox_checkITM8standardowe = FindViewById<CheckBox>(Resource.Id.checkBox_checkITM8standardowe);
			checkBoxShowCieszyCenka = FindViewById<CheckBox>(Resource.Id.checkBoxShowCieszyCenka);
			checkBoxPokazZapas = FindViewById<CheckBox>(Resource.Id.checkBoxPokazZapas);
			checkBoxShowFace = FindViewById<CheckBox>(Resource.Id.checkBoxShowFace);
			checkBox_podajiloscetykiet = FindViewById<CheckBox>(Resource.Id.checkBox_podajiloscetykiet);
			checkBoxZmiennowagoweGetIlosc = FindViewById<CheckBox>(Resource.Id.checkBoxZmiennowagoweGetIlosc);
			checkBoxShowMarzazDodatkowych = FindViewById<CheckBox>(Resource.Id.checkBoxShowMarzazDodatkowych);
			checkBox_pytajrodzajetykiety = FindViewById<CheckBox>(Resource.Id.checkBox_pytajrodzajetykiety);
			LoadStartState();
			// The handler is attached after LoadStartState, so setting Checked during the load
			// does not raise it. For that reason LoadStartState sets the enabled state of the two
			// radio buttons itself.
			checkBoxShowCieszyCenka.CheckedChange += CheckBoxShowCieszyCenka_CheckedChange;
		}

		/// <summary>
		/// The two display-method radio buttons stay usable only while the option is checked. Their
		/// checked state is kept while disabled and is still saved.
		/// </summary>
		void CheckBoxShowCieszyCenka_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			radioButtonShowCCBackground.Enabled = checkBoxShowCieszyCenka.Checked;
			radioButtonShowCCIcon.Enabled = checkBoxShowCieszyCenka.Checked;
		}

		public override void OnBackPressed()
		{
			// Saving comes before the base call, so the parameters are written before the activity
			// finishes.
			SaveEndState();
			base.OnBackPressed();
		}

		void LoadStartState()
		{
			// Two radio buttons mirror one boolean. InwentDodawanie true checks radioButton1, and
			// false checks radioButton2.
			radioButton1.Checked = Klasy.Parametry.InwentDodawanie;
			radioButton2.Checked = !Klasy.Parametry.InwentDodawanie;
			checkBoxWavOK.Checked = Klasy.Parametry.PlaySound;
			checkBoxSearchByITM8.Checked = Klasy.Parametry.SzukajPoITM8;
			checkBoxPokazDaneSprzedazy.Checked = Klasy.Parametry.ShowOkresy;
			checkBoxIlosciDodatkowe.Checked = Klasy.Parametry.ZezwalajIlosci;
			checkBox_checkITM8standardowe.Checked = Klasy.Parametry.CheckITMStandardowe;
			checkBoxShowCieszyCenka.Checked = Klasy.Parametry.ShowCieszyCenka;
			checkBoxZmiennowagoweGetIlosc.Checked = Klasy.Parametry.ZmiennowagoweGetIlosc;
			checkBoxShowMarzazDodatkowych.Checked = Klasy.Parametry.ShowMarzazDodatkowych;
			// Any stored value other than "B", including null or an empty string, selects the icon
			// button. That value then becomes "I" on the next save.
			if (Klasy.Parametry.ShowCieszyCenkaMethod == "B")
			{
				radioButtonShowCCBackground.Checked = true;
				radioButtonShowCCIcon.Checked = false;
			}
			else
			{
				radioButtonShowCCBackground.Checked = false;
				radioButtonShowCCIcon.Checked = true;
			}
			radioButtonShowCCBackground.Enabled = checkBoxShowCieszyCenka.Checked;
			radioButtonShowCCIcon.Enabled = checkBoxShowCieszyCenka.Checked;
			checkBoxPokazZapas.Checked = Klasy.Parametry.PokazZapas;
			checkBoxShowFace.Checked = Klasy.Parametry.ShowFace;
			checkBox_podajiloscetykiet.Checked = Klasy.Parametry.PodawajIloscEtykiet;
			checkBox_pytajrodzajetykiety.Checked = Klasy.Parametry.PytajRodzajEtykiet;

		}

		void SaveEndState()
		{
			// Only radioButton1 is read. radioButton2 being checked simply yields false here.
			Klasy.Parametry.InwentDodawanie = radioButton1.Checked;
			Klasy.Parametry.PlaySound = checkBoxWavOK.Checked;
			Klasy.Parametry.SzukajPoITM8 = checkBoxSearchByITM8.Checked;
			Klasy.Parametry.ShowOkresy = checkBoxPokazDaneSprzedazy.Checked;
			Klasy.Parametry.ZezwalajIlosci = checkBoxIlosciDodatkowe.Checked;
			Klasy.Parametry.CheckITMStandardowe = checkBox_checkITM8standardowe.Checked;
			Klasy.Parametry.ShowCieszyCenka = checkBoxShowCieszyCenka.Checked;
			Klasy.Parametry.ZmiennowagoweGetIlosc = checkBoxZmiennowagoweGetIlosc.Checked;
			Klasy.Parametry.ShowMarzazDodatkowych = checkBoxShowMarzazDodatkowych.Checked;
			// This maps the pair back to a single letter: the background button gives "B", and
			// anything else gives "I".
			if (radioButtonShowCCBackground.Checked)
				Klasy.Parametry.ShowCieszyCenkaMethod = "B";
			else
				Klasy.Parametry.ShowCieszyCenkaMethod = "I";
			Klasy.Parametry.PokazZapas = checkBoxPokazZapas.Checked;
			Klasy.Parametry.ShowFace = checkBoxShowFace.Checked;
			Klasy.Parametry.PodawajIloscEtykiet = checkBox_podajiloscetykiet.Checked;
			Klasy.Parametry.PytajRodzajEtykiet = checkBox_pytajrodzajetykiety.Checked;
			// SaveParameters runs after every property has been assigned, so the stored set
			// reflects the whole screen at once.
			Klasy.Parametry.SaveParameters();
		}
	}
}
