using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityPodglad")]
    public class ActivityPodglad : Activity
    {
    }
}
