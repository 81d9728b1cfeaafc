/*
 * Shows a screen with a single OK button and reports the choice back to the starting activity. OK
 * sets Result.Ok and back sets Result.Canceled. Each path first shuts down and disposes the
 * barcode scanner created in OnCreate, then closes.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;

using System.Data.SqlClient;
using System.Data.Common;

using Mono.Data.Sqlite;
using Jalvezo;


namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityFake", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ActivityFake : Activity
    {
        /// <summary>
        /// Created in OnCreate and released on every way out of the screen.
        /// </summary>
        Ecadencier.Klasy.ClassBarcode skaner;

        Button btOk;

        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);

            skaner = new Ecadencier.Klasy.ClassBarcode();

            SetContentView(Resource.Layout.ActivityFake);

            FindViewById(Resource.Id.btOk).SetBackgroundResource(Resource.Drawable.ok);
            btOk = FindViewById<Button>(Resource.Id.btOk);
            btOk.Click += ActivityFake_Click;
        }

        private void ActivityFake_Click(object sender, EventArgs e)
        {
            Intent returnIntent = new Intent();
            SetResult(Result.Ok, returnIntent);
            if (skaner != null)
            {
                skaner.DeinitScanner();
                skaner.Dispose();
            }
            // Calls the base OnBackPressed rather than the override, so the Ok result is not
            // replaced with Canceled and the scanner is not disposed a second time.
            base.OnBackPressed();
        }

        public override void OnBackPressed()
        {
            Intent returnIntent = new Intent();
            SetResult(Result.Canceled, returnIntent);
            if (skaner != null)
            {
                skaner.DeinitScanner();
                skaner.Dispose();
            }
            base.OnBackPressed();
        }

        /// <summary>
        /// Same scanner cleanup, but it closes with Finish and sets no result.
        /// </summary>
        private void Exit()
        {
            if (skaner != null)
            {
                skaner.DeinitScanner();
                skaner.Dispose();
            }
            Finish();
        }
    }
}
