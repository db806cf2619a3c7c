/*
 * Persists two RFID reader settings, an on/off flag and a transmit power level, in Android shared
 * preferences. Each setter puts the value through the shared editor and commits it before
 * returning.
 */
using Android.Content;

namespace Cylario.Preferences
{
    public class RFIDSettings
    {
        private readonly Context _context;
        private readonly ISharedPreferences _sharedPreferences;
        private readonly ISharedPreferencesEditor _sharedPreferencesEditor;

        public RFIDSettings(Context context, ISharedPreferences sharedPreferences, ISharedPreferencesEditor sharedPreferencesEditor)
        {
            _context = context;
            _sharedPreferences = sharedPreferences;
            _sharedPreferencesEditor = sharedPreferencesEditor;
        }

        private readonly string PREFERENCE_RFID_ENABLED_KEY = "PREFERENCE_RFID_ENABLED_KEY";
        /// <summary>
        /// This is off by default until a value is written.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _sharedPreferences.GetBoolean(PREFERENCE_RFID_ENABLED_KEY, false);
            }
            set
            {
                _sharedPreferencesEditor.PutBoolean(PREFERENCE_RFID_ENABLED_KEY, value);
                _sharedPreferencesEditor.Commit();
            }
        }

        private readonly string PREFERENCE_RFID_POWER_KEY = "PREFERENCE_RFID_POWER_KEY";
        /// <summary>
        /// This returns 200 when no level has been saved. No range check is made here, so any int
        /// assigned is stored and read back unchanged.
        /// </summary>
        public int TransmitPowerLevel
        {
            get
            {
                return _sharedPreferences.GetInt(PREFERENCE_RFID_POWER_KEY, 200);
            }
            set
            {
                _sharedPreferencesEditor.PutInt(PREFERENCE_RFID_POWER_KEY, value);
                _sharedPreferencesEditor.Commit();
            }
        }
    }
}
