/*
 * Reads the promotion list from SqlFx().ListaPromocji(0) and shows each promotion as a four-line
 * text row in a ListView: name, EAN padded to 20 characters next to the column-3 code, old and new
 * price, and the start and end dates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Android.App;
using Android.OS;
using Android.Widget;
using Ecadencier.Klasy;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityPromocjeWSystemie")]
    public class ActivityPromocjeWSystemie : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActivityPromocjeWSystemie);

            //nazwa, ean, ean promocji, itm8, nom, dostawca, marka, data_start, data_end, csprzedazy, stara, nowa
            DataTable dt = new SqlFx().ListaPromocji(0);
            List<string> lista = new List<string>();
            foreach (DataRow r in dt.Rows)
            {
                // An empty old or new price is shown as 0.00, so Convert.ToDecimal never receives
                // DBNull.
                lista.Add(r[0].ToString() + "\n" +
                    r[1].ToString().PadRight(20, ' ') + r[3].ToString() + "\n" +
                    Convert.ToDecimal(r.IsNull(10) ? 0 : r[10]).ToString("0.00") + " -> " + Convert.ToDecimal(r.IsNull(11) ? 0 : r[11]).ToString("0.00") + "\n" +
                    r[7].ToString() + " - " + r[8].ToString());
            }
            FindViewById<ListView>(Resource.Id.listViewPromocje).Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, lista);
        }
    }
}
