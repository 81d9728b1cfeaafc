using Android.App;

namespace Ecadencier.Activities.Settings
{
    [Activity(Label = "ActivitySettingsOgolne")]
    public class ActivitySettingsOgolne : Activity
    {
    }
}
