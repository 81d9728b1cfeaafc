using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityAddUser")]
    public class ActivityAddUser : Activity
    {
    }
}
