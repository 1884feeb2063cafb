/*
 * One static property holds a Location value shared across the app.
 */
using Android.Locations;

namespace GARVILIO
{
    public static class CurrentLocation
    {
        public static Android.Locations.Location myLocation { get; set; }
    }
}
