using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityImport")]
    public class ActivityImport : Activity
    {
    }
}
