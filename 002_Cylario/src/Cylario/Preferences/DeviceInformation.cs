/*
 * Exposes device capabilities kept in shared preferences as typed properties. The getter falls
 * back to false when nothing was stored. The setter writes through the editor the caller passed in
 * and commits at once.
 */
using Android.Content;

namespace Cylario.Preferences
{
    public class DeviceInformation
    {
        private readonly Context _context;
        private readonly ISharedPreferences _sharedPreferences;
        private readonly ISharedPreferencesEditor _sharedPreferencesEditor;

        public DeviceInformation(Context context, ISharedPreferences sharedPreferences, ISharedPreferencesEditor sharedPreferencesEditor)
        {
            _context = context;
            _sharedPreferences = sharedPreferences;
            _sharedPreferencesEditor = sharedPreferencesEditor;
        }

        private readonly string PREFERENCE_INTERNAL_SCANNER_AVAILABLE = "PREFERENCE_INTERNAL_SCANNER_AVAILABLE";
        public bool InternalScannerAvailable
        {
            get
            {
                return _sharedPreferences.GetBoolean(PREFERENCE_INTERNAL_SCANNER_AVAILABLE, false);
            }
            set
            {
                // Commit is synchronous and also writes any other pending puts on the shared
                // editor.
                _sharedPreferencesEditor.PutBoolean(PREFERENCE_INTERNAL_SCANNER_AVAILABLE, value);
                _sharedPreferencesEditor.Commit();
            }
        }
    }
}
