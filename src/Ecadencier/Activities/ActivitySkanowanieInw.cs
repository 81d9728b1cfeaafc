using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivitySkanowanieInw")]
    public class ActivitySkanowanieInw : Activity
    {
    }
}
