/*
 * An Android settings screen for document-related options. OnCreate picks a layout by device
 * model, binds the radio buttons, a spinner and the checkboxes, and wires the two password
 * buttons. LoadStartState copies values from the static Parametry into the controls, and
 * SaveEndState copies them back before calling Parametry.SaveParameters. The two password handlers
 * write straight to Parametry rather than going through the controls. Every view must be found
 * before LoadStartState runs, because it dereferences each field.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using System;
using System.Collections.Generic;
using Android.Provider;
using Ecadencier.Klasy;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivitySettingsDokumenty", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivitySettingsDokumenty : Activity
    {
        private RadioButton radioButton3;

        private RadioButton radioButton4;

        private RadioButton radioButtonStraty01;

        private RadioButton radioButtonStraty02;

        private Spinner numericUpDown1;

        private Button buttonPINSend;

        private Button buttonPINDelete;

        private CheckBox checkBoxInwentarzyacjaAutoOknoIlosci;

        private CheckBox checkBoxAllowInactive;

        private CheckBox checkBoxOstrzegajZmienioneDokumenty;

        private CheckBox checkBoxZapisujPrzyczynePrzeceny;

        private CheckBox checkBoxInwenturaAutoIlosc;

        private CheckBox checkBoxKompletacjaOnline;

        private CheckBox checkBoxInwentaryzacjaAutoIloscSwitchVisible;

        private CheckBox checkBoxInwentaryzacjaSprawdzajCene2D;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Devices reporting model ET40 get a separate layout. Both layouts must define every
            // id looked up below, since a missing id makes FindViewById return null and the later
            // property access fails.
            if (Program.Model == "ET40")
            {
                SetContentView(Resource.Layout.activity_settings_dokumenty_22);
            }
            else
            {
                SetContentView(Resource.Layout.activity_settings_dokumenty);
            }
            radioButton3 = FindViewById<RadioButton>(Resource.Id.radioButton3);

            radioButton4 = FindViewById<RadioButton>(Resource.Id.radioButton4);

            radioButtonStraty01 = FindViewById<RadioButton>(Resource.Id.radioButtonStraty01);

            radioButtonStraty02 = FindViewById<RadioButton>(Resource.Id.radioButtonStraty02);

            // This spinner acts as a numeric picker for the number of days documents are kept. Its
            // items are filled in LoadStartState.
            numericUpDown1 = FindViewById<Spinner>(Resource.Id.Spinner2);

            buttonPINSend = FindViewById<Button>(Resource.Id.button1);

            buttonPINDelete = FindViewById<Button>(Resource.Id.button2);

            buttonPINDelete.Click += ButtonPINDelete_Click;

            buttonPINSend.Click += ButtonPINSend_Click;

            checkBoxInwentarzyacjaAutoOknoIlosci = FindViewById<CheckBox>(Resource.Id.checkBox1);

            checkBoxAllowInactive = FindViewById<CheckBox>(Resource.Id.checkBox2);

            checkBoxOstrzegajZmienioneDokumenty = FindViewById<CheckBox>(Resource.Id.checkBox4);

            checkBoxZapisujPrzyczynePrzeceny = FindViewById<CheckBox>(Resource.Id.checkBox5);

            checkBoxInwenturaAutoIlosc = FindViewById<CheckBox>(Resource.Id.checkBox6);

            checkBoxKompletacjaOnline = FindViewById<CheckBox>(Resource.Id.checkBox7);

            checkBoxInwentaryzacjaAutoIloscSwitchVisible = FindViewById<CheckBox>(Resource.Id.checkBox8);

            checkBoxInwentaryzacjaSprawdzajCene2D = FindViewById<CheckBox>(Resource.Id.checkBox9);

            // This must stay after all the FindViewById calls, since it reads and writes every
            // control field.
            LoadStartState();
        }

        /// <summary>
        /// If an editing password is set, the old one must be entered first and match exactly;
        /// Cancel or an empty entry quits silently, and a mismatch shows an error. The new value is
        /// then stored as typed. Confirming an empty new entry sets the password to "", so the next
        /// change skips the old-password check.
        /// </summary>
        private void ButtonPINSend_Click(object sender, System.EventArgs e)
        {
            if (Parametry.PinEdycji != "")
            {
                InputBox iBox = new InputBox(this, "Podaj stare hasło do edycji dokumentów wysłanych.", "", true);
                var dr = iBox.ShowDialog();
                if (dr != MessageBox.DialogResult.OK)
                    return;
                if (iBox.textBox1.Text == "")
                    return;
                if (iBox.textBox1.Text != Parametry.PinEdycji)
                {
                    new MessageBox().ShowDialog(this, "Nieprawidłowe hasło !");
                    return;
                }
            }

            InputBox box = new InputBox(this, "Podaj nowe hasło do edycji dokumentów wysłanych.", "", true);
            var dr2 = box.ShowDialog();
            if (dr2 != MessageBox.DialogResult.OK)
                return;
            Parametry.PinEdycji = box.textBox1.Text;
        }

        /// <summary>
        /// Same flow as ButtonPINSend_Click, applied to the deletion password
        /// Parametry.PinUsuwania.
        /// </summary>
        private void ButtonPINDelete_Click(object sender, System.EventArgs e)
        {
            if (Parametry.PinUsuwania != "")
            {
                InputBox iBox = new InputBox(this, "Podaj stare hasło do usuwania dokumentów.", "", true);
                var dr = iBox.ShowDialog();
                if (dr != MessageBox.DialogResult.OK)
                    return;
                if (iBox.textBox1.Text == "")
                    return;
                if (iBox.textBox1.Text != Parametry.PinUsuwania)
                {
                    new MessageBox().ShowDialog(this, "Nieprawidłowe hasło !");
                    return;
                }
            }

            InputBox box = new InputBox(this, "Podaj nowe hasło do usuwania dokumentów.", "", true);
            var dr2 = box.ShowDialog();
            if (dr2 != MessageBox.DialogResult.OK)
                return;
            Parametry.PinUsuwania = box.textBox1.Text;
        }

        /// <summary>
        /// Settings are saved only on this path. Leaving the screen any other way does not call
        /// SaveEndState, so control changes are lost, though password changes are already in
        /// Parametry.
        /// </summary>
        public override void OnBackPressed()
        {
            SaveEndState();
            base.OnBackPressed();
        }

        private void LoadStartState()
        {
            // Invisible hides the checkbox but keeps its layout space. Its state is still loaded
            // and saved whether or not it is shown.
            checkBoxKompletacjaOnline.Visibility = Parametry.RepozytoriumOnline == true ? ViewStates.Visible : ViewStates.Invisible;
            radioButton3.Checked = Parametry.NiebieskiKolorTylkoDzisiaj;
            // The two radio buttons show one boolean, so each always gets the opposite value of
            // the other.
            radioButton4.Checked = !Parametry.NiebieskiKolorTylkoDzisiaj;
            List<int> lstIloscDokumentow = new List<int>();

            // This fills values 0 to 265 inclusive, so each item's position equals its value.
            for (int i = 0; i < 266; i++)
            {
                lstIloscDokumentow.Add(i);
            }
            numericUpDown1.Adapter = new ArrayAdapter<int>(this, Android.Resource.Layout.SimpleListItem1, lstIloscDokumentow);

            // GetItem at index PrzechowujDokumentyDni returns that same number because position
            // equals value; for example, 30 days gives item 30 at position 30. A stored value
            // outside 0–265 makes GetItem throw.
            numericUpDown1.SetSelection((int)numericUpDown1.Adapter.GetItem(Parametry.PrzechowujDokumentyDni));
            checkBoxInwentarzyacjaAutoOknoIlosci.Checked = Parametry.InwentaryzacjaAutoOknoIlosci;
            checkBoxAllowInactive.Checked = Parametry.AllowInactiveTowar;
            checkBoxOstrzegajZmienioneDokumenty.Checked = Parametry.OstrzegajZmienioneZamowienia;
            radioButtonStraty01.Checked = Parametry.StratyZapiszPriorytetowy;
            radioButtonStraty02.Checked = !Parametry.StratyZapiszPriorytetowy;

            checkBoxZapisujPrzyczynePrzeceny.Checked = Parametry.ZapisujPrzyczynePrzeceny;
            checkBoxInwenturaAutoIlosc.Checked = Parametry.InwenturaAutoIlosc;
            checkBoxKompletacjaOnline.Checked = Parametry.ImportKompletacjiOnline;
            checkBoxInwentaryzacjaAutoIloscSwitchVisible.Checked = Parametry.InwentaryzacjaAutoIloscSwitchVisible;
            checkBoxInwentaryzacjaSprawdzajCene2D.Checked = Parametry.InwentaryzacjaSprawdzajCene2d;
        }

        private void SaveEndState()
        {
            // Only radioButton3 is read, because radioButton4 is its complement in LoadStartState.
            Parametry.NiebieskiKolorTylkoDzisiaj = radioButton3.Checked;

            // SelectedItem holds the chosen number itself, and because position equals value it
            // round-trips with the index used in LoadStartState.
            Parametry.PrzechowujDokumentyDni = (int)numericUpDown1.SelectedItem;
            Parametry.InwentaryzacjaAutoOknoIlosci = checkBoxInwentarzyacjaAutoOknoIlosci.Checked;
            Parametry.AllowInactiveTowar = checkBoxAllowInactive.Checked;
            Parametry.OstrzegajZmienioneZamowienia = checkBoxOstrzegajZmienioneDokumenty.Checked;
            // As with the colour option, only the first of the two loss radio buttons is read.
            Parametry.StratyZapiszPriorytetowy = radioButtonStraty01.Checked;
            Parametry.ZapisujPrzyczynePrzeceny = checkBoxZapisujPrzyczynePrzeceny.Checked;
            Parametry.InwenturaAutoIlosc = checkBoxInwenturaAutoIlosc.Checked;
            Parametry.ImportKompletacjiOnline = checkBoxKompletacjaOnline.Checked;
            Parametry.InwentaryzacjaAutoIloscSwitchVisible = checkBoxInwentaryzacjaAutoIloscSwitchVisible.Checked;
            Parametry.InwentaryzacjaSprawdzajCene2d = checkBoxInwentaryzacjaSprawdzajCene2D.Checked;

            // Persistence runs once, after every field above has been copied into Parametry.
            Parametry.SaveParameters();
        }
    }
}
