/*
 * Shows the general settings from the static Parametry class as check boxes plus a spinner for the
 * PZ file format. The controls are filled from Parametry when the screen is created, and written
 * back and saved only when Back is pressed. The spinner's positions 0 to 2 are the StacjaPaliwTyp
 * values that the PZ export checks when it picks a writer.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Ecadencier.Klasy;

namespace Ecadencier.Activities.Settings
{
    [Activity(Label = "ActivitySettingsOgolne", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivitySettingsOgolne : Activity
    {
        private Android.Widget.CheckBox checkAutoImportDanych;
        private Android.Widget.CheckBox checkUzyjLogowania;
        private Android.Widget.CheckBox checkStacjaPaliw;
        private Android.Widget.Spinner spinnerStacjaPaliwTyp;
        private Android.Widget.CheckBox checkRemoveFromRecent;
        private Android.Widget.CheckBox checkRepozytoriumOnline;
        private Android.Widget.CheckBox checkPlayDecodeBeep;
        private Android.Widget.CheckBox checkBrico;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.LayoutSettingsOgolne);

            checkAutoImportDanych = FindViewById<Android.Widget.CheckBox>(Resource.Id.checkAutoImportDanych);
            checkUzyjLogowania = FindViewById<Android.Widget.CheckBox>(Resource.Id.checkUzyjLogowania);
            checkStacjaPaliw = FindViewById<Android.Widget.CheckBox>(Resource.Id.checkStacjaPaliw);
            spinnerStacjaPaliwTyp = FindViewById<Android.Widget.Spinner>(Resource.Id.spinnerStacjaPaliwTyp);
            // The order of these three entries defines the stored value: position 0 is XML, 1 is
            // TXT and 2 is TXT Market. Reordering them changes what an already saved setting
            // means.
            spinnerStacjaPaliwTyp.Adapter = new Android.Widget.ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, new string[] { "Plik PZ: XML", "Plik PZ: TXT", "Plik PZ: TXT Market" });
            checkRemoveFromRecent = FindViewById<Android.Widget.CheckBox>(Resource.Id.checkRemoveFromRecent);
            checkRepozytoriumOnline = FindViewById<Android.Widget.CheckBox>(Resource.Id.checkRepozytoriumOnline);
            checkPlayDecodeBeep = FindViewById<Android.Widget.CheckBox>(Resource.Id.checkPlayDecodeBeep);
            checkBrico = FindViewById<Android.Widget.CheckBox>(Resource.Id.checkBrico);

            LoadStartState();
        }

        /// <summary>
        /// This is the only place the settings are saved. Leaving the screen any other way discards
        /// changes made here.
        /// </summary>
        public override void OnBackPressed()
        {
            SaveEndState();
            base.OnBackPressed();
        }

        private void LoadStartState()
        {
            checkAutoImportDanych.Checked = Parametry.AutoImportDanych;
            checkUzyjLogowania.Checked = Parametry.UzyjLogowania;
            checkStacjaPaliw.Checked = Parametry.StacjaPaliw;
            // The stored number is used directly as the spinner position, so it must lie between 0
            // and 2 to show a real entry.
            spinnerStacjaPaliwTyp.SetSelection(Parametry.StacjaPaliwTyp);
            checkRemoveFromRecent.Checked = Parametry.RemoveFromRecentAfterExit;
            checkRepozytoriumOnline.Checked = Parametry.RepozytoriumOnline;
            checkPlayDecodeBeep.Checked = Parametry.PlayDecodeBeep;
            checkBrico.Checked = Parametry.Brico;
        }

        private void SaveEndState()
        {
            Parametry.AutoImportDanych = checkAutoImportDanych.Checked;
            Parametry.UzyjLogowania = checkUzyjLogowania.Checked;
            Parametry.StacjaPaliw = checkStacjaPaliw.Checked;
            Parametry.StacjaPaliwTyp = spinnerStacjaPaliwTyp.SelectedItemPosition;
            Parametry.RemoveFromRecentAfterExit = checkRemoveFromRecent.Checked;
            Parametry.RepozytoriumOnline = checkRepozytoriumOnline.Checked;
            Parametry.PlayDecodeBeep = checkPlayDecodeBeep.Checked;
            Parametry.Brico = checkBrico.Checked;
            // All fields are assigned to Parametry before SaveParameters runs, so one save writes
            // the whole set.
            Parametry.SaveParameters();
        }
    }
}
