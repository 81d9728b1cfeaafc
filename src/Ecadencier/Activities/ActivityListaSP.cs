using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityListaSP")]
    public class ActivityListaSP : Activity
    {
    }
}
