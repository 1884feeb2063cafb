/*
 * Small helpers for settings kept in the app's private GARVILIO preferences file, plus date
 * formatting and distance. getInstance builds a new object on each call, but every object reads
 * and writes the same file, so a value set through one object is seen by all of them.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.Telephony;

namespace GARVILIO
{
    public class Validation
    {
        private ISharedPreferences preferences;

        public static Validation getInstance(Context _context)
        {
            Validation objInstance = new Validation()
            {
                preferences = _context.GetSharedPreferences("GARVILIO", FileCreationMode.Private)
            };
            return objInstance;
        }

        /// <summary>
        /// The device id, kept once read
        /// </summary>
        public string DeviceID
        {
            get { return preferences.GetString("DeviceID", null); }
            // Commit writes synchronously, so the value is stored before the setter returns.
            set { preferences.Edit().PutString("DeviceID", value).Commit(); }
        }

        /// <summary>
        /// The Facebook user id, kept after login
        /// </summary>
        public string FacebookId
        {
            get { return preferences.GetString("FacebookId", null); }
            set { preferences.Edit().PutString("FacebookId", value).Commit(); }
        }

        /// <summary>
        /// The beacon switch of the settings
        /// </summary>
        public bool SwitchControl
        {
            // This reads false until setSwitchControl has stored a value.
            get { return preferences.GetBoolean("SwitchControl", false); }
        }

        public void setSwitchControl(bool value)
        {
            preferences.Edit().PutBoolean("SwitchControl", value).Commit();
        }

        /// <summary>
        /// The id is read directly from the telephony service, not from the stored DeviceID.
        /// </summary>
        public string GetDeviceID(Context context)
        {
            TelephonyManager telephonyManager = (TelephonyManager)context.GetSystemService(Context.TelephonyService);
            return telephonyManager.DeviceId;
        }

        /// <summary>
        /// Converts a d/M/yyyy date to the date shown, e.g. 21 Oct 2017
        /// </summary>
        public string convertDate(string date)
        {
            // The output has the day without a leading zero, a three-letter month and a four-digit
            // year; text that is not in d/M/yyyy form makes ParseExact throw a FormatException.
            return DateTime.ParseExact(date, "d/M/yyyy", CultureInfo.InvariantCulture).ToString("d MMM yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Great-circle distance between two points, in metres
        /// </summary>
        public double DistanceInMetres(double lat1, double lon1, double lat2, double lon2)
        {
            double radians = Math.PI / 180;
            double dLat = (lat2 - lat1) * radians;
            double dLon = (lon2 - lon1) * radians;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * radians) * Math.Cos(lat2 * radians) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            // This is the haversine formula on a sphere of radius 6371000 m; one degree of
            // latitude comes out at about 6371000 × π/180 ≈ 111195 m.
            return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
