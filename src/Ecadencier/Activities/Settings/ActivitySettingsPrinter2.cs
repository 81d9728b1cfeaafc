/*
 * Shows the printer settings held in Parametry (sleep mode, sleep and power-off timeouts in
 * minutes, Wi-Fi, PIN and head action), lets the user edit them and writes them back. OnCreate
 * looks up the views, then LoadStartState fills the three spinners and copies the stored values
 * into the controls. OnBackPressed runs SaveEndState, which copies the controls back into
 * Parametry and calls Parametry.SaveParameters. Only the Back button path saves, so leaving the
 * screen any other way keeps the old values.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Ecadencier.Klasy;

namespace Ecadencier.Activities.Settings
{
    [Activity(Label = "ActivitySettingsPrinter2", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivitySettingsPrinter2 : Activity
    {
        CheckBox checkBoxSleepMode;
        Spinner numericUpDownSleepTimeout;
        Spinner numericUpDownPrinterOff;
        CheckBox checkBoxWiFi;
        EditText textBoxPIN;
        Spinner comboBoxHeadAction;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_settings_printer2);

            checkBoxSleepMode = FindViewById<CheckBox>(Resource.Id.checkBoxSleepMode);
            numericUpDownSleepTimeout = FindViewById<Spinner>(Resource.Id.numericUpDownSleepTimeout);
            numericUpDownPrinterOff = FindViewById<Spinner>(Resource.Id.numericUpDownPrinterOff);
            checkBoxWiFi = FindViewById<CheckBox>(Resource.Id.checkBoxWiFi);
            textBoxPIN = FindViewById<EditText>(Resource.Id.textBoxPIN);
            comboBoxHeadAction = FindViewById<Spinner>(Resource.Id.comboBoxHeadAction);

            // The views must be found before this call, since LoadStartState writes straight into
            // these fields.
            LoadStartState();
        }

        public override void OnBackPressed()
        {
            // Saving runs before base.OnBackPressed finishes the activity, while the views still
            // hold the user's choices.
            SaveEndState();

            base.OnBackPressed();
        }

        private void LoadStartState()
        {
            checkBoxSleepMode.Checked = Parametry.BTSleepModeOn;
            checkBoxWiFi.Checked = Parametry.BTWiFiEnabled;
            textBoxPIN.Text = Parametry.BTPIN;

            // Both timeout spinners use this list of 0 to 60, so a stored timeout of 15 sits at
            // position 15; ArrayAdapter.GetPosition gives -1 for a value outside the list.
            List<int> minuty = new List<int>();
            for (int i = 0; i <= 60; i++)
                minuty.Add(i);

            var adapterUspienie = new ArrayAdapter<int>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, minuty);
            numericUpDownSleepTimeout.Adapter = adapterUspienie;
            numericUpDownSleepTimeout.SetSelection(adapterUspienie.GetPosition(Parametry.BTSleepModeTimeout));

            var adapterWylaczenie = new ArrayAdapter<int>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, minuty);
            numericUpDownPrinterOff.Adapter = adapterWylaczenie;
            numericUpDownPrinterOff.SetSelection(adapterWylaczenie.GetPosition(Parametry.BTPrinterOffTimeout));

            // The stored BTPrinterHeadAction is matched against these five texts by string
            // equality.
            List<string> akcje = new List<string>();
            akcje.Add("feed");
            akcje.Add("calibrate");
            akcje.Add("length");
            akcje.Add("no motion");
            akcje.Add("short cal");

            var adapterAkcje = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, akcje);
            comboBoxHeadAction.Adapter = adapterAkcje;
            comboBoxHeadAction.SetSelection(adapterAkcje.GetPosition(Parametry.BTPrinterHeadAction));
        }

        private void SaveEndState()
        {
            Parametry.BTSleepModeOn = checkBoxSleepMode.Checked;
            // The selected item is one of the list's integers, so its text parses back to the
            // minute count it was built from.
            Parametry.BTSleepModeTimeout = int.Parse(numericUpDownSleepTimeout.SelectedItem.ToString());
            Parametry.BTPrinterOffTimeout = int.Parse(numericUpDownPrinterOff.SelectedItem.ToString());
            Parametry.BTWiFiEnabled = checkBoxWiFi.Checked;
            Parametry.BTPIN = textBoxPIN.Text;
            Parametry.BTPrinterHeadAction = comboBoxHeadAction.SelectedItem.ToString();
            Parametry.SaveParameters();
        }
    }
}
