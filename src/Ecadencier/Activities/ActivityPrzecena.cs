using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityPrzecena")]
    public class ActivityPrzecena : Activity
    {
    }
}
