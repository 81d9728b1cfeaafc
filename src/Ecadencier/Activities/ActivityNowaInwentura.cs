using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityNowaInwentura")]
    public class ActivityNowaInwentura : Activity
    {
    }
}
