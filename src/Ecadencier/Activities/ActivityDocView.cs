using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityDocView")]
    public class ActivityDocView : Activity
    {
    }
}
