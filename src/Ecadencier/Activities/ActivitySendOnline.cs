using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivitySendOnline")]
    public class ActivitySendOnline : Activity
    {
    }
}
