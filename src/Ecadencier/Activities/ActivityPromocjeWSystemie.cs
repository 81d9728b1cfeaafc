using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityPromocjeWSystemie")]
    public class ActivityPromocjeWSystemie : Activity
    {
    }
}
