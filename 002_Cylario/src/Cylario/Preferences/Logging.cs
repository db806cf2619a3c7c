/*
 * Stores two logging settings in Android shared preferences: whether logging is on, and the
 * identifier of a configuration tied to it. The getters fall back to false and an empty string
 * when the keys are missing. The setters commit each change immediately through the shared editor.
 */
using Android.Content;

namespace Cylario.Preferences
{
    public class Logging
    {
        private readonly Context _context;
        private readonly ISharedPreferences _sharedPreferences;
        private readonly ISharedPreferencesEditor _sharedPreferencesEditor;

        public Logging(Context context, ISharedPreferences sharedPreferences, ISharedPreferencesEditor sharedPreferencesEditor)
        {
            _context = context;
            _sharedPreferences = sharedPreferences;
            _sharedPreferencesEditor = sharedPreferencesEditor;
        }

        private readonly string PREFERENCE_LOGGING_ENABLE = "PREFERENCE_LOGGING_ENABLE";
        public bool Enabled
        {
            get
            {
                return _sharedPreferences.GetBoolean(PREFERENCE_LOGGING_ENABLE, false);
            }
            set
            {
                _sharedPreferencesEditor.PutBoolean(PREFERENCE_LOGGING_ENABLE, value);
                _sharedPreferencesEditor.Commit();
            }
        }

        private readonly string PREFERENCE_LOGGING_CONFIG_ID = "PREFERENCE_LOGGING_CONFIG_ID";
        /// <summary>
        /// An empty string comes back both when no identifier was saved and when an empty one was,
        /// because the getter uses it as the default.
        /// </summary>
        public string ConfigurationId
        {
            get
            {
                return _sharedPreferences.GetString(PREFERENCE_LOGGING_CONFIG_ID, "");
            }
            set
            {
                _sharedPreferencesEditor.PutString(PREFERENCE_LOGGING_CONFIG_ID, value);
                _sharedPreferencesEditor.Commit();
            }
        }
    }
}
