/*
 * A screen with a single button that runs ImportDanych on the shared ActivityOknoGlowne.OknoGlowne
 * instance and shows the text it returns.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityImport", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivityImport : Activity
    {
        private Android.Widget.TextView labelResult;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layout_import);
            labelResult = FindViewById<Android.Widget.TextView>(Resource.Id.textViewResult);
            FindViewById<Android.Widget.Button>(Resource.Id.button1).Click += Bt01_Click;
        }

        private void Bt01_Click(object sender, EventArgs e)
        {
            string napis = ActivityOknoGlowne.OknoGlowne.ImportDanych();
            // An empty result is replaced by a "no files to import" message.
            labelResult.Text = napis == "" ? "Brak plików do importu" : napis;
        }
    }
}
