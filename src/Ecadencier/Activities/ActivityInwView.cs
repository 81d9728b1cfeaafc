using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityInwView")]
    public class ActivityInwView : Activity
    {
    }
}
