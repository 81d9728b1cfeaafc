/*
 * Edits the search filters held in the static Parametry. LoadStartState copies the stored values
 * into the controls when the screen opens. SaveEndState writes them back and calls
 * Parametry.SaveParameters, and it runs only when the back button is pressed.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Ecadencier.Klasy;

namespace Ecadencier.Activities
{
	[Activity(Label = "ActivitySearchSettings", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class ActivitySearchSettings : Activity
	{
		EditText editTextCenaOd;
		EditText editTextCenaDo;
		EditText editTextMaxStan;
		RadioButton[] radioStan;
		CheckBox checkBoxTylkoAktywne;
		CheckBox checkBoxTylkoPrio;
		CheckBox checkBoxPlanogramyWszystkie;
		CheckBox checkBoxZapamietaj;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.activity_search_settings);
			editTextCenaOd = FindViewById<EditText>(Resource.Id.editTextCenaOd);
			editTextCenaDo = FindViewById<EditText>(Resource.Id.editTextCenaDo);
			editTextMaxStan = FindViewById<EditText>(Resource.Id.editTextMaxStan);
			//kolejność jak Parametry.SearchR300: 0 - wszystkie, 1 stan=0, 2 stan<>0, 3 stan<0, 4 stan>0, 5 stan<=0, 6 stan od 0 do SearchMaxStan
			radioStan = new RadioButton[] {
				FindViewById<RadioButton>(Resource.Id.radioButton301),
				FindViewById<RadioButton>(Resource.Id.radioButton302),
				FindViewById<RadioButton>(Resource.Id.radioButton303),
				FindViewById<RadioButton>(Resource.Id.radioButton304),
				FindViewById<RadioButton>(Resource.Id.radioButton305),
				FindViewById<RadioButton>(Resource.Id.radioButton306),
				FindViewById<RadioButton>(Resource.Id.radioButton307) };
			checkBoxTylkoAktywne = FindViewById<CheckBox>(Resource.Id.checkBoxTylkoAktywne);
			checkBoxTylkoPrio = FindViewById<CheckBox>(Resource.Id.checkBoxTylkoPrio);
			checkBoxPlanogramyWszystkie = FindViewById<CheckBox>(Resource.Id.checkBoxPlanogramyWszystkie);
			checkBoxZapamietaj = FindViewById<CheckBox>(Resource.Id.checkBoxZapamietaj);
			LoadStartState();
		}

		public override void OnBackPressed()
		{
			// The save runs before the base call finishes the activity, so the values are stored
			// while the controls still hold them.
			SaveEndState();
			base.OnBackPressed();
		}

		void LoadStartState()
		{
			editTextCenaOd.Text = Parametry.SearchCS1;
			editTextCenaDo.Text = Parametry.SearchCS2;
			editTextMaxStan.Text = Parametry.SearchMaxStan;
			// SearchR300 is used directly as an index into the seven buttons, so it must be
			// between 0 and 6.
			radioStan[Parametry.SearchR300].Checked = true;
			// The box is ticked only when SearchR400 equals TylkoAktywne.Tak. On save, an unticked
			// box writes 0, so any other stored value is replaced.
			checkBoxTylkoAktywne.Checked = Parametry.SearchR400 == (int)TylkoAktywne.Tak;
			checkBoxTylkoPrio.Checked = Parametry.SearchPrioOnly;
			checkBoxPlanogramyWszystkie.Checked = Parametry.PlanogramyWszsytkie;
			checkBoxZapamietaj.Checked = Parametry.RememberLastSearch;
		}

		void SaveEndState()
		{
			Parametry.SearchCS1 = editTextCenaOd.Text;
			Parametry.SearchCS2 = editTextCenaDo.Text;
			Parametry.SearchMaxStan = editTextMaxStan.Text;
			// The stored index is that of the checked button. If no button is checked, SearchR300
			// keeps its earlier value.
			for (int i = 0; i < radioStan.Length; i++)
			{
				if (radioStan[i].Checked)
					Parametry.SearchR300 = i;
			}
			Parametry.SearchR400 = checkBoxTylkoAktywne.Checked ? (int)TylkoAktywne.Tak : 0;
			Parametry.SearchPrioOnly = checkBoxTylkoPrio.Checked;
			Parametry.PlanogramyWszsytkie = checkBoxPlanogramyWszystkie.Checked;
			Parametry.RememberLastSearch = checkBoxZapamietaj.Checked;
			Parametry.SaveParameters();
		}
	}
}
