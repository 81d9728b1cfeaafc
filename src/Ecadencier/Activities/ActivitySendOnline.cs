/*
 * Uploads one file from the external application folder to the FTP host in Parametry.ftpUrlMS. The
 * file name, type and date arrive as intent extras and are shown on screen. The remote name is
 * built from the device serial number, the type, the date reformatted as yyyyMMddHHmmss and the
 * local file name.
 */
using System;
using System.IO;
using System.Net;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Ecadencier.Klasy;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivitySendOnline", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivitySendOnline : Activity
    {
        private Android.Widget.Button bt01;
        private Android.Widget.TextView labelResult;
        private string Plik = "";
        private string PlikTyp = "";
        private string DataPliku = "";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layout_send_online);
            try
            {
                Plik = Intent.GetStringExtra("plik");
                PlikTyp = Intent.GetStringExtra("pliktyp");
                // An extra that is absent gives null here. The text built below then shows that
                // entry as empty.
                DataPliku = Intent.GetStringExtra("datapliku");
            }
            catch { }
            bt01 = FindViewById<Android.Widget.Button>(Resource.Id.button1);
            labelResult = FindViewById<Android.Widget.TextView>(Resource.Id.textViewResult);
            FindViewById<Android.Widget.TextView>(Resource.Id.textViewInfo).Text = "Plik: " + Plik + "\nTyp: " + PlikTyp + "\nData: " + DataPliku;
            bt01.Click += Bt01_Click;
            // Upload is offered only in full mode with a known serial number. Otherwise the button
            // is hidden but still takes up its space in the layout.
            if (Program.Demo || Program.SerialNumber == "")
            {
                bt01.Visibility = ViewStates.Invisible;
            }
        }

        private async void Bt01_Click(object sender, EventArgs e)
        {
            try
            {
                // For serial "S1", type "PZ" and file "pz.txt", the remote name is S1_PZ_<date as
                // yyyyMMddHHmmss>_pz.txt. The date is parsed with the current culture, so a
                // missing or unparseable date throws; the catch below shows that error in a
                // message box.
                string nazwa = Program.SerialNumber + "_" + PlikTyp + "_" + DateTime.Parse(DataPliku).ToString("yyyyMMddHHmmss") + "_" + Plik;
                using (WebClient client = new WebClient())
                    await client.UploadFileTaskAsync("ftp://" + Parametry.ftpUrlMS + "/" + nazwa, WebRequestMethods.Ftp.UploadFile, Path.Combine(Program.ApplicationPathExternal, Plik));
                labelResult.Text = "Wysłano plik " + Plik;
                Toast.MakeText(this, "Wysłano plik " + Plik, ToastLength.Short).Show();
            }
            catch (Exception ex)
            {
                new MessageBox().ShowDialog(this, ex.Message);
            }
        }
    }
}
