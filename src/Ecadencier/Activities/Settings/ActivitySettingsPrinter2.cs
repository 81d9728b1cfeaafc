using Android.App;

namespace Ecadencier.Activities.Settings
{
    [Activity(Label = "ActivitySettingsPrinter2")]
    public class ActivitySettingsPrinter2 : Activity
    {
    }
}
