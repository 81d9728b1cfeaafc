using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivitySearchSettings")]
    public class ActivitySearchSettings : Activity
    {
    }
}
