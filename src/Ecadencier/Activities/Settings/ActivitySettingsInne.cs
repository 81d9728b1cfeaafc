/*
 * Settings screen that binds two checkboxes to static Parametry flags, filling them when the
 * activity is created and writing them back and persisting them when Back is pressed.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Ecadencier.Klasy;

namespace Ecadencier.Activities.Settings
{
    [Activity(Label = "ActivitySettingsInne", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivitySettingsInne : Activity
    {
        private Android.Widget.CheckBox checkEksportTylkoCOli;
        private Android.Widget.CheckBox check2Deancena;
        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);

            base.OnCreate(savedInstanceState);
            // Device model "ET40" gets its own layout, and both layouts must define the two
            // checkbox IDs, or the lookups below return null and LoadStartState throws.
            if (Program.Model == "ET40")
            {
                SetContentView(Resource.Layout.LayoutSettingsInne40);
            }
            else
            {
                SetContentView(Resource.Layout.LayoutSettingsInne);
            }

            checkEksportTylkoCOli = FindViewById<Android.Widget.CheckBox>(Resource.Id.checkEksportTylkoCOli);
            check2Deancena = FindViewById<Android.Widget.CheckBox>(Resource.Id.check2Deancena);


            LoadStartState();

        }


        public override void OnBackPressed()
        {

            // Back is the only path shown that saves, so leaving the screen any other way discards
            // checkbox changes.
            SaveEndState();

            base.OnBackPressed();
        }

        private void LoadStartState()
        {
            checkEksportTylkoCOli.Checked = Parametry.ExcelExportTylkoIleColi;
            check2Deancena.Checked = Parametry.skanuj2Deancena;
        }

        private void SaveEndState()
        {
            Parametry.ExcelExportTylkoIleColi = checkEksportTylkoCOli.Checked;
            Parametry.skanuj2Deancena = check2Deancena.Checked;
            // Persist only after both flags are assigned, so the saved parameters include both new
            // values.
            Parametry.SaveParameters();

        }

    }
}
