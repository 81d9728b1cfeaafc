using Android.App;

namespace Ecadencier.Activities
{
    [Activity(Label = "ActivityListaDetaliczne")]
    public class ActivityListaDetaliczne : Activity
    {
    }
}
