/*
 * Exposes four configuration values held in Android shared preferences: the current configuration
 * GUID, a PIN, a synchronization PIN and a pending flag. Every getter returns a fixed default when
 * its key is absent, an empty string for the text values and false for the flag. Callers therefore
 * cannot tell an unset key from one set to that default. Every setter writes through the shared
 * editor and commits straight away.
 */
using Android.Content;

namespace Cylario.Preferences
{
    public class ConfigurationInformation
    {
        private readonly Context _context;
        private readonly ISharedPreferences _sharedPreferences;
        private readonly ISharedPreferencesEditor _sharedPreferencesEditor;

        public ConfigurationInformation(Context context, ISharedPreferences sharedPreferences, ISharedPreferencesEditor sharedPreferencesEditor)
        {
            _context = context;
            _sharedPreferences = sharedPreferences;
            _sharedPreferencesEditor = sharedPreferencesEditor;
        }

        private readonly string PREFERENCE_CURRENT_CONFIG_GUID = "PREFERENCE_CURRENT_CONFIG_GUID";
        /// <summary>
        /// The value is kept as plain text, and nothing here checks that it is a well-formed GUID.
        /// </summary>
        public string CurrentGuid
        {
            get
            {
                return _sharedPreferences.GetString(PREFERENCE_CURRENT_CONFIG_GUID, "");
            }
            set
            {
                _sharedPreferencesEditor.PutString(PREFERENCE_CURRENT_CONFIG_GUID, value);
                _sharedPreferencesEditor.Commit();
            }
        }

        private readonly string PREFERENCE_PIN_KEY = "PREFERENCE_PIN_KEY";
        public string Pin
        {
            get
            {
                return _sharedPreferences.GetString(PREFERENCE_PIN_KEY, "");
            }
            set
            {
                _sharedPreferencesEditor.PutString(PREFERENCE_PIN_KEY, value);
                _sharedPreferencesEditor.Commit();
            }
        }

        private readonly string PREFERENCE_SYNCHRONIZATIONPIN_KEY = "PREFERENCE_SYNCHRONIZATIONPIN_KEY";
        /// <summary>
        /// This is stored under its own key, separate from Pin, so setting one never changes the
        /// other.
        /// </summary>
        public string SynchronizationPin
        {
            get
            {
                return _sharedPreferences.GetString(PREFERENCE_SYNCHRONIZATIONPIN_KEY, "");
            }
            set
            {
                _sharedPreferencesEditor.PutString(PREFERENCE_SYNCHRONIZATIONPIN_KEY, value);
                _sharedPreferencesEditor.Commit();
            }
        }

        readonly string PREFERENCE_CONFIGURATION_PENDING = "PREFERENCE_CONFIGURATION_PENDING";
        /// <summary>
        /// This defaults to false, so a fresh install reports no pending configuration until
        /// something sets it to true.
        /// </summary>
        public bool Pending
        {
            get
            {
                return _sharedPreferences.GetBoolean(PREFERENCE_CONFIGURATION_PENDING, false);
            }
            set
            {
                _sharedPreferencesEditor.PutBoolean(PREFERENCE_CONFIGURATION_PENDING, value);
                _sharedPreferencesEditor.Commit();
            }
        }
    }

}
