using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivitySkanowanie")]
    public class ActivitySkanowanie : Activity
    {
    }
}
