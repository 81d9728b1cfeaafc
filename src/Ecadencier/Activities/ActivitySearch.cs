/*
 * Runs a product search screen over the towary table in SQLite and returns the chosen product to
 * the caller. ButtonSzukaj_Click builds a parameterized query from the form fields and the shared
 * Parametry settings, then fills the list with the matching rows. A tapped row is remembered in
 * SelectedItem, and ButtonWybierz_Click reloads the full record through Search and returns it as
 * JSON in the activity result. The sort buttons change SortColumn and SortOrder and rerun the same
 * search without the count toast, while LoadStartState fills the form in OnCreate and SaveEndState
 * writes it back when the screen is left by select or back.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Ecadencier.Klasy;
using Newtonsoft.Json;
using System.Linq;
using PriceChecker;
using ListViewTools;
using Jalvezo;

using System.Data;
using Android.Runtime;
using Android.Views;
using Mono.Data.Sqlite;
namespace Ecadencier.Activities
{
    [Activity(Label = "ActivitySearch", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ActivitySearch : Activity
    {
        /// <summary>
        /// Column name and direction are concatenated straight into the ORDER BY clause, so they
        /// must only ever hold the literal values set in this class.
        /// </summary>
        string SortColumn;
        string SortOrder;
        string tempsql;
        RadioButton radioButton201;
        RadioButton radioButton202;
        EditText textBoxNazwa;
        EditText textBoxMarka;
        EditText textBoxDostawca;
        EditText textBoxn1;
        EditText textBoxn2;
        EditText textBoxn3;
        Button buttonSzukaj;
        Button buttonWybierz;
        Button buttonAdvanced;
        Button btsortNazwa;
        Button btsortStan;
        Button btsortCena;


        /// <summary>
        /// Set by Lista_ItemClick and cleared after every search, so the select button never acts
        /// on a row from an older result list.
        /// </summary>
        ListViewTools.ElementListaWyszukiwania SelectedItem;
        ListView Lista;

        ImageButton btClearNom;

        /// <summary>
        /// False only for the one search started by a sort button, which suppresses the "found
        /// items" toast; ButtonSzukaj_Click sets it back to true at its end.
        /// </summary>
        private bool WyswietlajPodsumowanie = true;
        /// <summary>
        /// EAN codes passed in through the "zamowienie" extra; result rows whose ean is in this
        /// list are flagged when they are added to the list.
        /// </summary>
        List<string> Zamowienie = new List<string>();
        bool ToJestZamowienie;
        ClassItem Item;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The ET40 model gets its own layout, but both layouts must define every view id
            // looked up below, or the handler attachments will fail.
            if (Program.Model == "ET40")
            {
                SetContentView(Resource.Layout.edit1search_et40);
            }
            else
            {
                SetContentView(Resource.Layout.edit1search);
            }

            radioButton201 = FindViewById<RadioButton>(Resource.Id.radioButton201);
            radioButton202 = FindViewById<RadioButton>(Resource.Id.radioButton202);

            textBoxNazwa = FindViewById<EditText>(Resource.Id.textBoxNazwa);
            textBoxMarka = FindViewById<EditText>(Resource.Id.textBoxMarka);
            textBoxDostawca = FindViewById<EditText>(Resource.Id.textBoxDostawca);
            textBoxn1 = FindViewById<EditText>(Resource.Id.textBoxn1);
            textBoxn2 = FindViewById<EditText>(Resource.Id.textBoxn2);
            textBoxn3 = FindViewById<EditText>(Resource.Id.textBoxn3);
            Lista = FindViewById<ListView>(Resource.Id.listView2);

            buttonSzukaj = FindViewById<Button>(Resource.Id.buttonSzukaj);
            buttonWybierz = FindViewById<Button>(Resource.Id.buttonOK);
            buttonAdvanced = FindViewById<Button>(Resource.Id.buttonOpcje);
            btsortNazwa = FindViewById<Button>(Resource.Id.buttonsortNazwa);
            btsortStan = FindViewById<Button>(Resource.Id.buttonsortStan);
            btsortCena = FindViewById<Button>(Resource.Id.buttonsortCena);

            // The "nom" extra is read before LoadStartState, which uses Nom to prefill the
            // nomenclature boxes.
            try { Nom = Intent.GetStringExtra("nom"); } catch { }

            try
            {
                // GetStringArrayList returns null when the extra is absent, so ToList throws and
                // the catch falls back to an empty list with order marking turned off.
                Zamowienie = Intent.Extras.GetStringArrayList("zamowienie").ToList();
                ToJestZamowienie = Zamowienie.Count > 0;
            }
            catch
            {
                Zamowienie = new List<string>();
                ToJestZamowienie = false;
            }

            // LoadStartState runs after the views are found because it writes into them, and
            // before the handlers are attached, so setting the radio buttons here does not raise
            // CheckedChange; the next line therefore sets the supplier box state by hand.
            LoadStartState();

            textBoxDostawca.Enabled = radioButton202.Checked;

            btClearNom = FindViewById<ImageButton>(Resource.Id.buttonClearNom);
            btClearNom.Click += BtClearNom_Click;

            buttonSzukaj.Click += ButtonSzukaj_Click;
            buttonWybierz.Click += ButtonWybierz_Click;
            buttonAdvanced.Click += ButtonAdvanced_Click;
            radioButton201.CheckedChange += RadioButton201_CheckedChange;
            // Both radio buttons share one handler, because the supplier box only needs to follow
            // whether radioButton202 is checked.
            radioButton202.CheckedChange += RadioButton201_CheckedChange;
            btsortNazwa.Click += BtsortNazwa_Click;
            btsortStan.Click += BtsortStan_Click;
            btsortCena.Click += BtsortCena_Click;

            Lista.ItemClick += Lista_ItemClick;


            Item = new ClassItem();

            // The default order is name ascending; the sort handlers compare against these exact
            // strings.
            SortOrder = "ASC";
            SortColumn = "Nazwa";
        }

        private void BtClearNom_Click(object sender, EventArgs e)
        {
            textBoxn2.Text = textBoxn3.Text = textBoxn1.Text = "";
        }

        private void BtsortCena_Click(object sender, EventArgs e)
        {
            if (Lista.Adapter == null)
                return;
            if (Lista.Adapter.Count == 0)
                return;

            // When the user switches to a new column, the order is preset to DESC so that the
            // toggle below turns it into ASC. The first tap on a column sorts ascending and each
            // repeat tap flips the order, for example Nazwa ASC, then tap Cena gives csprzedazy
            // ASC, then tap Cena again gives csprzedazy DESC.
            if (SortColumn != "csprzedazy")
                SortOrder = "DESC";

            SortColumn = "csprzedazy";

            if (SortOrder == "ASC")
            {
                SortOrder = "DESC";
            }
            else
            {
                SortOrder = "ASC";
            }

            // The search is rerun with the current form contents, not with a re-sorted copy of the
            // list, so any edits made since the last search also apply.
            WyswietlajPodsumowanie = false;
            ButtonSzukaj_Click(null, null);
        }

        private void BtsortStan_Click(object sender, EventArgs e)
        {
            if (Lista.Adapter == null)
                return;
            if (Lista.Adapter.Count == 0)
                return;

            if (SortColumn != "Stan")
                SortOrder = "DESC";
            SortColumn = "Stan";

            if (SortOrder == "ASC")
            {
                SortOrder = "DESC";
            }
            else
            {
                SortOrder = "ASC";
            }

            WyswietlajPodsumowanie = false;
            ButtonSzukaj_Click(null, null);
        }

        private void BtsortNazwa_Click(object sender, EventArgs e)
        {
            if (Lista.Adapter == null)
                return;
            if (Lista.Adapter.Count == 0)
                return;

            if (SortColumn != "Nazwa")
                SortOrder = "DESC";
            SortColumn = "Nazwa";

            if (SortOrder == "ASC")
            {
                SortOrder = "DESC";
            }
            else
            {
                SortOrder = "ASC";
            }

            WyswietlajPodsumowanie = false;
            ButtonSzukaj_Click(null, null);
        }

        private void Lista_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                ListViewTools.SimpleListItemAdapterListaWyszukiwania adapter = (ListViewTools.SimpleListItemAdapterListaWyszukiwania)Lista.Adapter;
                // GetItem2 maps the tapped position to the list element. Any exception is
                // swallowed, which leaves the previous SelectedItem in place.
                ListViewTools.ElementListaWyszukiwania item = adapter.GetItem2(e.Position);
                SelectedItem = item;
            }
            catch (Exception x)
            {

            }
        }

        private void RadioButton201_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            textBoxDostawca.Enabled = radioButton202.Checked;
        }

        private void ButtonAdvanced_Click(object sender, EventArgs e)
        {
            Intent myintent2 = new Intent(this, typeof(ActivitySearchSettings));
            Bundle mybundle2 = new Bundle();
            myintent2.PutExtras(mybundle2);
            // Request code 22 is ignored in OnActivityResult. Settings take effect only because
            // ButtonSzukaj_Click reads Parametry again on every run.
            StartActivityForResult(myintent2, 22);
        }

        private void ButtonWybierz_Click(object sender, EventArgs e)
        {
            Item = new ClassItem();

            // Without a tapped row the button does nothing, and the activity stays open.
            if (SelectedItem == null)
            { return; }


            // The product is looked up again by name, brand and stock, because the list element
            // carries only display fields. The first matching row wins.
            Item = Search(SelectedItem.nazwa, SelectedItem.marka, SelectedItem.stan);

            if (Item.EAN.Length == 13)
            {
                // For 13-character EANs with one of these prefixes, the last six characters are
                // replaced with zeros, for example "2412345678901" becomes "2412345000000".
                if (Item.EAN.StartsWith("21") || Item.EAN.StartsWith("24") || Item.EAN.StartsWith("29") || Item.EAN.StartsWith("25") || Item.EAN.StartsWith("27") || Item.EAN.StartsWith("28"))
                {
                    Item.EAN = Item.EAN.Substring(0, 7) + "000000";
                }
            }

            SaveEndState();


            var data = new Intent();
            // The caller receives the whole ClassItem serialized with Json.NET under
            // Intent.ExtraText, and this happens only after SaveEndState has stored the form.
            data.PutExtra(Intent.ExtraText, JsonConvert.SerializeObject(Item));
            SetResult(Result.Ok, data);

            this.Finish();
        }

        private void ButtonSzukaj_Click(object sender, EventArgs e)
        {
            // Supplier mode needs a non-empty fragment, because otherwise the query would get a
            // LIKE '%%' condition that filters nothing.
            if (radioButton202.Checked && textBoxDostawca.Text == "")
            {
                new Ecadencier.Klasy.MessageBox().ShowDialog(this, "Wpisz fragment nazwy dostawcy");
                return;
            }

            decimal min;
            min = 0m;
            decimal max = 1000000;
            // The price bounds come from the settings as text and are tried three ways: comma
            // changed to dot, then unchanged, then dot changed to comma. Convert.ToDecimal uses
            // the current culture, so one of these usually matches it. If all three fail, the
            // defaults of 0 and 1000000 stay in place.
            if (Parametry.SearchCS1 != "")
            {
                try
                {
                    min = Convert.ToDecimal(Parametry.SearchCS1.Replace(",", "."));
                }
                catch
                {
                    try
                    {
                        min = Convert.ToDecimal(Parametry.SearchCS1);
                    }
                    catch
                    {
                        try
                        {
                            min = Convert.ToDecimal(Parametry.SearchCS1.Replace(".", ","));
                        }
                        catch
                        { }
                    }
                }
            }
            if (Parametry.SearchCS2 != "")
            {
                try
                {
                    max = Convert.ToDecimal(Parametry.SearchCS2.Replace(",", "."));
                }
                catch
                {
                    try
                    {
                        max = Convert.ToDecimal(Parametry.SearchCS2);
                    }
                    catch
                    {
                        try
                        {
                            max = Convert.ToDecimal(Parametry.SearchCS2.Replace(".", ","));
                        }
                        catch
                        { }
                    }
                }
            }

            // An empty or reversed range is rejected before the query runs, for example min 50 and
            // max 20.
            if (max <= min)
            {
                new Ecadencier.Klasy.MessageBox().ShowDialog(this, "Nieprawidłowo określony zakres ceny sprzedaży.");
                return;
            }

            // [warunek1] is a placeholder that is replaced with the built filter text further
            // down. Without a store planogram, a constant 0 stands in for wplanogramie, so the row
            // loop can still read that column.
            string sql = "SELECT ean,nazwa,marka,stan,csprzedazy,0 as [wplanogramie] FROM towary WHERE (csprzedazy>=@dmin AND csprzedazy<=@dmax) AND  [warunek1] ";

            if (Program.JestPlanogramSklepu)
            { 
                sql = "SELECT ean,nazwa,marka,stan,csprzedazy,wplanogramie FROM towary WHERE (csprzedazy>=@dmin AND csprzedazy<=@dmax) AND [warunek1]  ";
            }





            string warunek1 = "";
            Dictionary<string, object> parametrySql = new Dictionary<string, object>();

            // User text is wrapped in % and bound as a parameter, so "abc" matches any name or
            // brand that contains abc.
            if (textBoxMarka.Text != "") {  warunek1 = "marka LIKE @marka"; parametrySql["@marka"] = "%" + textBoxMarka.Text + "%"; }
            if (textBoxNazwa.Text != ""){ warunek1 += warunek1 == "" ? "nazwa LIKE @nazwa" : " AND nazwa LIKE @nazwa"; parametrySql["@nazwa"] = "%" + textBoxNazwa.Text + "%"; }

            if (textBoxn1.Text + textBoxn2.Text + textBoxn3.Text != "")
            {
                string sn1 = "";
                string sn2 = "";
                string sn3 = "";
                // In Brico mode the nomenclature segments are 3, 3 and 2 characters long, taken
                // from Nom at SQLite 1-based offsets 1, 5 and 9. Otherwise they are 2, 2 and 2
                // characters at offsets 1, 4 and 7.
                if (Parametry.Brico)
                {
                    // Each box is padded with spaces to the segment width, and the spaces then
                    // become % wildcards. An empty box becomes "%", so it matches anything; "5"
                    // becomes "5%%", which is matched with LIKE; a full "512" is matched with
                    // equality.
                    sn1 = (textBoxn1.Text + "   ").Substring(0, 3);
                    sn2 = (textBoxn2.Text + "   ").Substring(0, 3);
                    sn3 = (textBoxn3.Text + "  ").Substring(0, 2);

                    sn1 = sn1.Replace("   ", " ").Replace(" ", "%");
                    sn2 = sn2.Replace("   ", " ").Replace(" ", "%");
                    sn3 = sn3.Replace("  ", " ").Replace(" ", "%");

                    parametrySql["@sn1"] = sn1;
                    parametrySql["@sn2"] = sn2;
                    parametrySql["@sn3"] = sn3;

                    sn1 = sn1.IndexOf("%") != -1 ? "Substr(Nom,1,3) LIKE @sn1" : "Substr(Nom,1,3)=@sn1";
                    sn2 = sn2.IndexOf("%") != -1 ? "Substr(Nom,5,3) LIKE @sn2" : "Substr(Nom,5,3)=@sn2";
                    sn3 = sn3.IndexOf("%") != -1 ? "Substr(Nom,9,2) LIKE @sn3" : "Substr(Nom,9,2)=@sn3";



                }
                else
                {
                    // Non-Brico examples: "" becomes "  " and then "%", "1" becomes "1%", and "12"
                    // stays "12" and is compared with =.
                    sn1 = (textBoxn1.Text + "  ").Substring(0, 2);
                    sn2 = (textBoxn2.Text + "  ").Substring(0, 2);
                    sn3 = (textBoxn3.Text + "  ").Substring(0, 2);

                    sn1 = sn1.Replace("  ", " ").Replace(" ", "%");
                    sn2 = sn2.Replace("  ", " ").Replace(" ", "%");
                    sn3 = sn3.Replace("  ", " ").Replace(" ", "%");

                    parametrySql["@sn1"] = sn1;
                    parametrySql["@sn2"] = sn2;
                    parametrySql["@sn3"] = sn3;

                    sn1 = sn1.IndexOf("%") != -1 ? "Substr(Nom,1,2) LIKE @sn1" : "Substr(Nom,1,2)=@sn1";
                    sn2 = sn2.IndexOf("%") != -1 ? "Substr(Nom,4,2) LIKE @sn2" : "Substr(Nom,4,2)=@sn2";
                    sn3 = sn3.IndexOf("%") != -1 ? "Substr(Nom,7,2) LIKE @sn3" : "Substr(Nom,7,2)=@sn3";
                }

                // All three segment conditions are always added together once any box is filled,
                // and empty boxes contribute a match-all %.
                string xt = sn1 + " AND " + sn2 + " AND " + sn3;


                warunek1 += warunek1 == "" ? xt : " AND " + xt;
            }

            if (radioButton202.Checked) { warunek1 += warunek1 == "" ? "dostawca LIKE @dostawca" : " AND dostawca LIKE @dostawca"; parametrySql["@dostawca"] = "%" + textBoxDostawca.Text + "%"; }

            // The stock filter codes map as follows: 1 to zero, 2 to nonzero, 3 to negative, 4 to
            // positive, 5 to not positive, and 6 to non-negative with an optional upper limit.
            // Each condition starts with a space so it can follow " AND".
            if (Parametry.SearchR300 != (int)TylkoStanLubWiekszyZero.Wszystko)
            {
                if (warunek1 != "") { warunek1 += " AND"; }
                if (Parametry.SearchR300 == 1) { warunek1 += " stan=0"; }
                if (Parametry.SearchR300 == 2) { warunek1 += " stan<>0"; }
                if (Parametry.SearchR300 == 3) { warunek1 += " stan<0"; }
                if (Parametry.SearchR300 == 4) { warunek1 += " stan>0"; }
                if (Parametry.SearchR300 == 5) { warunek1 += " stan<=0"; }
                if (Parametry.SearchR300 == 6)
                {
                    decimal maxStan;
                    // The upper limit is parsed with the invariant culture after commas are
                    // changed to dots. An empty or unparsable value falls back to a plain stan>=0.
                    if (Parametry.SearchMaxStan == "" || !decimal.TryParse(Parametry.SearchMaxStan.Replace(",", "."), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out maxStan))
                    {
                        warunek1 += " stan>=0";
                    }
                    else
                    {
                        // maxStan is written into the SQL text with invariant formatting, so the
                        // decimal point is always a dot, for example "7,5" gives "(stan>=0 AND
                        // stan<=7.5)".
                        warunek1 += " (stan>=0 AND stan<=" + maxStan.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
                    }
                }
            }

            if (Parametry.SearchR400 == (int)TylkoAktywne.Tak) { warunek1 += warunek1 == "" ? " aktywny='Tak'" : " AND aktywny='Tak'"; }

            if (Parametry.SearchPrioOnly) { warunek1 += warunek1 == "" ? " priorytet=1" : " AND priorytet=1"; }

            // "1=1" keeps the WHERE clause valid when no filter was chosen.
            if (warunek1 == ""){ warunek1 = "1=1"; }
            sql = sql.Replace("[warunek1]", warunek1);

            // Rows that tie on the chosen column are ordered by nomenclature, for example rows
            // with equal price.
            sql = sql + " ORDER BY " + SortColumn + " " + SortOrder + ",nom ASC";

            Mono.Data.Sqlite.SqliteCommand cmd = new Mono.Data.Sqlite.SqliteCommand(sql, Program.SqlConnTowary);

            cmd.Parameters.AddWithValue("@dmin", min);
            cmd.Parameters.AddWithValue("@dmax", max);
            foreach (KeyValuePair<string, object> p in parametrySql)
            {
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            }


            JalvezoSQLite x = new Jalvezo.JalvezoSQLite();
            // The whole result set is loaded into a DataTable before the list is built, and the
            // 500 limit is applied only afterwards, in the loop.
            DataTable t = x.FillDataTableSQL(cmd);

            // Clearing the selection means an item tapped in the previous list cannot be selected
            // against the new one.
            Item = null;
            SelectedItem = null;
            cmd.Dispose();

            List<ListViewTools.ElementListaWyszukiwania> lista = new List<ListViewTools.ElementListaWyszukiwania>();
            int i = 0;
            foreach (System.Data.DataRow row in t.Rows)
            {
                // Rows outside the store planogram are dropped here in C#, not in SQL, unless the
                // setting to show all planogram items is on. Dropped rows do not advance i.
                if(Program.JestPlanogramSklepu && !Parametry.PlanogramyWszsytkie && row["wplanogramie"].ToString() == "0")
                {
                    continue;
                }

                bool zamowieniezaznaczone = false;

                if (ToJestZamowienie && Zamowienie.IndexOf(row["ean"].ToString()) != -1)
                {
                    zamowieniezaznaczone = true;
                }



                    // i is the index text of the element, counted over kept rows only, so it
                    // matches the element's position in lista.
                    lista.Add(new ListViewTools.ElementListaWyszukiwania(i.ToString(), row["nazwa"].ToString(), row["marka"].ToString(), row["stan"].ToString(), row["csprzedazy"].ToString(), row["wplanogramie"].ToString() != "0", zamowieniezaznaczone));
                i++;
                
                
                // The check runs after the increment, so the loop stops once i reaches 501, that
                // is, after 501 rows have been added, and the message is shown once.
                if (i > 500)
                {
                    new Ecadencier.Klasy.MessageBox().ShowDialog(this, "Ze względu na wydajność liczba znalezionych pozycji została ograniczona do 500. Spróbuj określić bardziej szczegółowe kryteria wyszukiwania.");
                    break;
                }
            }

            // Replacing the adapter clears the list when nothing matched. The sort buttons then
            // return early, because the adapter count is 0.
            Lista.Adapter = new ListViewTools.SimpleListItemAdapterListaWyszukiwania(this, lista);

            if (WyswietlajPodsumowanie)
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this.ApplicationContext, "Znalezione towary: " + lista.Count.ToString(), ToastLength.Long).Show();
                });
            }

            WyswietlajPodsumowanie = true;
        }

        private void LoadStartState()
        {
            // When last-search memory is off, the saved filters are reset to their defaults on
            // each opening: partial match, brand mode, all stock values and active items only.
            if (!Parametry.RememberLastSearch)
            {
                Parametry.SearchDostawca = "";
                Parametry.SearchTNom = "";
                Parametry.SearchTNazwa = "";
                Parametry.SearchTMarka = "";
                Parametry.SearchR100 = (int)TypSzukania.Czesciowo;
                Parametry.SearchR200 = (int)PoleSzukania.Marka;
                Parametry.SearchR300 = (int)TylkoStanLubWiekszyZero.Wszystko;
                Parametry.SearchR400 = (int)TylkoAktywne.Tak;
            }

            textBoxn1.Text = textBoxn2.Text = textBoxn3.Text = "";
            textBoxMarka.Text = Parametry.SearchTMarka;
            textBoxNazwa.Text = Parametry.SearchTNazwa;
            textBoxDostawca.Text = Parametry.SearchDostawca;

            // Only the radio button that matches the saved field is checked. A value that is
            // neither brand nor supplier leaves both unchecked.
            if (Parametry.SearchR200 == (int)PoleSzukania.Marka) { radioButton201.Checked = true; }
            if (Parametry.SearchR200 == (int)PoleSzukania.Dostawca) { radioButton202.Checked = true; }


            if (Parametry.ProponujNomenklature == true)
            {
                if (Parametry.Brico)
                {
                    // The saved nomenclature is padded to 10 characters so the substrings below
                    // cannot run past its end. An all-space segment is turned into an empty box.
                    if (Parametry.SearchTNom.Length < 10)
                    {
                        Parametry.SearchTNom = Parametry.SearchTNom.PadRight(10, ' ');
                    }

                    // The offsets 0, 4 and 8 match the "AAA BBB CC" layout that SaveEndState
                    // writes in Brico mode.
                    textBoxn1.Text = (Parametry.SearchTNom.Substring(0, 3)).Replace("   ", "");
                    textBoxn2.Text = (Parametry.SearchTNom.Substring(4, 3)).Replace("   ", "");
                    textBoxn3.Text = (Parametry.SearchTNom.Substring(8, 2)).Replace("  ", "");

                    // A nomenclature passed in by the caller overrides the saved one, and the name
                    // and brand boxes are cleared so the search runs on nomenclature alone. A
                    // value shorter than 10 characters throws inside the try and keeps the boxes
                    // filled so far.
                    if (Nom != "")
                    {
                        
                       
                            try
                            {
                            
                                textBoxn1.Text = Nom.Substring(0, 3);
                                textBoxn2.Text = Nom.Substring(4, 3);
                                textBoxn3.Text = Nom.Substring(8, 2);
                            }
                            catch { }
                        



                        textBoxNazwa.Text = "";
                        textBoxMarka.Text = "";
                    }
                }
                else
                {
                    if (Nom != "")
                    {
                        try
                        {
                            // Non-Brico nomenclature uses the "AA BB CC" layout, with segments at
                            // offsets 0, 3 and 6.
                            textBoxn1.Text = Nom.Substring(0, 2);
                            textBoxn2.Text = Nom.Substring(3, 2);
                            textBoxn3.Text = Nom.Substring(6, 2);
                        }
                        catch { }
                        textBoxNazwa.Text = "";
                        textBoxMarka.Text = "";
                    }
                    else if (Parametry.SearchTNom.Length == 8)
                    {
                        textBoxn1.Text = Parametry.SearchTNom.Substring(0, 2).Replace("  ", "");
                        textBoxn2.Text = Parametry.SearchTNom.Substring(3, 2).Replace("  ", "");
                        textBoxn3.Text = Parametry.SearchTNom.Substring(6, 2).Replace("  ", "");
                    }
                }
            }
        }

        private void SaveEndState()
        {
            if (Parametry.RememberLastSearch)
            {
                // Each box is padded or cut to its segment width and the segments are joined with
                // spaces, so "1", "" and "23" give "1     23". LoadStartState reads the value back
                // at the same offsets.
                Parametry.SearchTNom = (textBoxn1.Text + "  ").Substring(0, 2) + " " + (textBoxn2.Text + "  ").Substring(0, 2) + " " + (textBoxn3.Text + "  ").Substring(0, 2);
                if (Parametry.Brico)
                {
                    Parametry.SearchTNom = (textBoxn1.Text + "   ").Substring(0, 3) + " " + (textBoxn2.Text + "   ").Substring(0, 3) + " " + (textBoxn3.Text + "  ").Substring(0, 2);
                }
                Parametry.SearchTNazwa = textBoxNazwa.Text;
                Parametry.SearchTMarka = textBoxMarka.Text;
                Parametry.SearchDostawca = textBoxDostawca.Text;

                // The search field is stored as brand whenever radioButton201 is checked, and as
                // supplier in every other case.
                Parametry.SearchR200 = radioButton201.Checked == true ? (int)PoleSzukania.Marka : (int)PoleSzukania.Dostawca;


                // Nothing is persisted when last-search memory is off. The next LoadStartState
                // then resets the values anyway.
                Parametry.SaveParameters();
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == 22)
            {
                
            }
        }

        #region "OnEvents"
        protected override void OnResume()
        {
            base.OnResume();
        }
        protected override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// Back returns Canceled with an empty intent, but it still saves the form state, just like
        /// a selection.
        /// </summary>
        public override void OnBackPressed()
        {
            var data = new Intent();
            SetResult(Result.Canceled, data);
            SaveEndState();
            base.OnBackPressed();
        }

        #endregion

        /// <summary>
        /// Holds the "nom" intent extra, assigned in OnCreate before LoadStartState reads it.
        /// </summary>
        string Nom = "";

        /// <summary>
        /// Returns the first towary row that matches the name, brand and stock exactly. When no row
        /// matches, or reading fails, an empty ClassItem is returned whose Found was never set to
        /// true.
        /// </summary>
        internal ClassItem Search(string _nazwa, string _marka, decimal _stan)
        {
            ClassItem item = new ClassItem();
            Mono.Data.Sqlite.SqliteCommand cmd = new Mono.Data.Sqlite.SqliteCommand("SELECT ean,nazwa,csprzedazy,stan,rotacja,coli,marka,czakupu,itm8,stan2,roznica,priorytet,nom,dostawca,aktywny,vat,wplanogramie FROM towary WHERE nazwa=@nazwa AND marka=@marka AND stan=@stan", Program.SqlConnTowary);

            // With TryConvert on, the price and turnover columns have their commas changed to dots
            // and are cast to decimal in SQL, so that GetDecimal below can read text stored with a
            // comma separator.
            if (ClassSearch.TryConvert == true)
            {
                cmd.CommandText = @"SELECT ean,nazwa,
CAST (Replace(csprzedazy,',','.') as decimal) as [csprzedazy],
stan,
CAST (Replace(rotacja,',','.') as decimal) as [rotacja],
coli,marka,
CAST (Replace(czakupu,',','.') as decimal) as [czakupu],
itm8,stan2,roznica,priorytet,nom,dostawca,aktywny,vat,wplanogramie FROM towary WHERE nazwa=@nazwa AND marka=@marka AND stan=@stan";
            }

            // Without a store planogram the wplanogramie column is left out. This is why the reads
            // below stop at column 15.
            if (!Program.JestPlanogramSklepu)
            {
                cmd.CommandText = "SELECT ean,nazwa,csprzedazy,stan,rotacja,coli,marka,czakupu,itm8,stan2,roznica,priorytet,nom,dostawca,aktywny,vat FROM towary WHERE nazwa=@nazwa AND marka=@marka AND stan=@stan";
                if (ClassSearch.TryConvert == true)
                {
                    cmd.CommandText = @"SELECT ean,nazwa,
CAST (Replace(csprzedazy,',','.') as decimal) as [csprzedazy],
stan,
CAST (Replace(rotacja,',','.') as decimal) as [rotacja],
coli,marka,
CAST (Replace(czakupu,',','.') as decimal) as [czakupu],
itm8,stan2,roznica,priorytet,nom,dostawca,aktywny,vat FROM towary WHERE nazwa=@nazwa AND marka=@marka AND stan=@stan";
                }

            }


            cmd.Parameters.AddWithValue("@nazwa", _nazwa);
            cmd.Parameters.AddWithValue("@marka", _marka);
            cmd.Parameters.AddWithValue("@stan", _stan);

            SqliteDataReader reader = cmd.ExecuteReader();
            try
            {
                if (reader.Read())
                {
                    ClassItem i = new ClassItem();
                    i.EAN = reader.GetString(0);
                    i.Nazwa = reader.GetString(1);
                    i.cenaSprzedazy = reader.GetDecimal(2);
                    try
                    {
                        i.StanMag = reader.GetDecimal(3);
                    }
                    catch
                    {
                        try
                        {
                            // A new NumberFormatInfo uses "." as its decimal separator, so "12,5"
                            // becomes "12.5" before conversion. The last fallback converts the raw
                            // text, and if that fails too, StanMag is left unset.
                            i.StanMag = Convert.ToDecimal(reader.GetString(3).Replace(",", new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));

                        }
                        catch
                        {
                            try { i.StanMag = Convert.ToDecimal(reader.GetString(3)); }
                            catch { }
                        }
                    }
                    i.Rotacja = reader.GetDecimal(4);
                    i.COLI = reader.GetString(5);
                    i.Marka = reader.GetString(6);
                    i.cenaZakupu = reader.GetDecimal(7);
                    i.ITM8 = reader.GetString(8);
                    try
                    {
                        i.Stan2 = reader.GetDecimal(9);
                    }
                    catch
                    {
                        try
                        {
                            i.Stan2 = Convert.ToDecimal(reader.GetString(9).Replace(",", new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch { i.Stan2 = Convert.ToDecimal(reader.GetString(9)); }
                    }
                    try
                    {
                        i.Roznica = reader.GetDecimal(10);
                    }
                    catch
                    {
                        try
                        {
                            i.Roznica = Convert.ToDecimal(reader.GetString(10).Replace(",", new System.Globalization.NumberFormatInfo().NumberDecimalSeparator));
                        }
                        catch { i.Roznica = Convert.ToDecimal(reader.GetString(10)); }
                    }
                    i.Priorytet = reader.GetInt32(11);
                    try
                    {
                        // These four reads share one try block, so a failure skips the fields that
                        // follow it. The vat column holds an index, which is replaced by the value
                        // from Program.StawkiVat at that index.
                        i.nom = reader.GetString(12);
                        i.dostawca = reader.GetString(13);
                        i.aktywny = reader.GetString(14);
                        i.vat = reader.GetInt32(15);
                        i.vat = Program.StawkiVat[i.vat];

                    }
                    catch { }

                    // Found is set and the item is replaced only after every required read has
                    // succeeded.
                    i.Found = true;
                    item = i;
                }
            }
            catch (Exception e) { }
            // The reader and command are closed whether or not reading threw, which frees the
            // shared Program.SqlConnTowary for the next query.
            if ((reader != null))
            {
                if (!reader.IsClosed)
                {
                    reader.Close();
                }

                reader.Dispose();
            }

            cmd.Dispose();

            return item;

        }


    }



}
