using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivitySkanowanieHistoria")]
    public class ActivitySkanowanieHistoria : Activity
    {
    }
}
