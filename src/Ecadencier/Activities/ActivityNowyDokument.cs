using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityNowyDokument")]
    public class ActivityNowyDokument : Activity
    {
    }
}
