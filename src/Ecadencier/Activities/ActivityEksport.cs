/*
 * A choice screen whose nine buttons each open ActivityEksportAdvanced with an "akcja" extra that
 * names the kind of export. The strings are passed exactly as written, so the receiving screen has
 * to recognise these values. Nothing comes back from that screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityEksport", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivityEksport : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layout_eksport_wybor);
            FindViewById(Resource.Id.btEksportZamowienia).Click += (s, e) => Eksport("zamowienia");
            FindViewById(Resource.Id.btEksportInwentury).Click += (s, e) => Eksport("inwentury");
            FindViewById(Resource.Id.btEksportStacjaPaliw).Click += (s, e) => Eksport("stacja paliw");
            FindViewById(Resource.Id.btEksportEtykiety).Click += (s, e) => Eksport("etykiety");
            FindViewById(Resource.Id.btEksportStraty).Click += (s, e) => Eksport("straty");
            FindViewById(Resource.Id.btEksportIlosci).Click += (s, e) => Eksport("ilosci");
            FindViewById(Resource.Id.btEksportKompletacje).Click += (s, e) => Eksport("kompletacje");
            FindViewById(Resource.Id.btEksportPrzeceny).Click += (s, e) => Eksport("przeceny");
            FindViewById(Resource.Id.btEksportNaklejki).Click += (s, e) => Eksport("naklejki");
        }

        /// <summary>
        /// Started with StartActivity rather than for a result, so this screen is not told how the
        /// export went.
        /// </summary>
        void Eksport(string akcja)
        {
            Intent activity = new Intent(this, typeof(ActivityEksportAdvanced));
            activity.PutExtra("akcja", akcja);
            StartActivity(activity);
        }
    }
}
