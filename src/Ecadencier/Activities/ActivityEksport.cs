using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityEksport")]
    public class ActivityEksport : Activity
    {
    }
}
