/*
 * Exposes application values kept in shared preferences as typed properties. Each getter reads its
 * key and falls back to 0, an empty string or false when nothing was stored. Each setter puts the
 * value into the editor the caller passed in and commits at once, so the value is written before
 * the setter returns. All setters share that one editor.
 */
using Android.Content;

namespace Cylario.Preferences
{
    public class ApplicationInformation
    {
        private readonly Context _context;
        private readonly ISharedPreferences _sharedPreferences;
        private readonly ISharedPreferencesEditor _sharedPreferencesEditor;

        public ApplicationInformation(Context context, ISharedPreferences sharedPreferences, ISharedPreferencesEditor sharedPreferencesEditor)
        {
            _context = context;
            _sharedPreferences = sharedPreferences;
            _sharedPreferencesEditor = sharedPreferencesEditor;
        }

        /// <summary>
        /// Each stored key is the same text as its constant's name, so changing a key's text leaves
        /// the values already stored under the old key unread.
        /// </summary>
        private readonly string PREFERENCE_NOTIFICATION_COUNTER = "PREFERENCE_NOTIFICATION_COUNTER";
        public int NotificationCounter
        {
            get
            {
                return _sharedPreferences.GetInt(PREFERENCE_NOTIFICATION_COUNTER, 0);
            }
            set
            {
                // Commit writes synchronously on the calling thread. Because the editor is shared,
                // it also writes any other puts still pending on it.
                _sharedPreferencesEditor.PutInt(PREFERENCE_NOTIFICATION_COUNTER, value);
                _sharedPreferencesEditor.Commit();
            }
        }

        private readonly string PREFERENCE_SESSION_IDENTIFICATION = "PREFERENCE_SESSION_IDENTIFICATION";
        public string SessionIdentification
        {
            get
            {
                // A session that was never stored reads as an empty string.
                return _sharedPreferences.GetString(PREFERENCE_SESSION_IDENTIFICATION, "");
            }
            set
            {
                _sharedPreferencesEditor.PutString(PREFERENCE_SESSION_IDENTIFICATION, value);
                _sharedPreferencesEditor.Commit();
            }
        }

        private readonly string PREFERENCE_SESSION_DESCRIPTION = "PREFERENCE_SESSION_DESCRIPTION";
        public string SessionDescription
        {
            get
            {
                return _sharedPreferences.GetString(PREFERENCE_SESSION_DESCRIPTION, "");
            }
            set
            {
                _sharedPreferencesEditor.PutString(PREFERENCE_SESSION_DESCRIPTION, value);
                _sharedPreferencesEditor.Commit();
            }
        }

        private readonly string PREFERENCE_UPDATE_AVAILABLE = "PREFERENCE_UPDATE_AVAILABLE";
        public bool UpdateAvailable
        {
            get
            {
                // This reads false until some code has set it.
                return _sharedPreferences.GetBoolean(PREFERENCE_UPDATE_AVAILABLE, false);
            }
            set
            {
                _sharedPreferencesEditor.PutBoolean(PREFERENCE_UPDATE_AVAILABLE, value);
                _sharedPreferencesEditor.Commit();
            }
        }

        private readonly string PREFERENCE_FORCE_UPDATE = "PREFERENCE_FORCE_UPDATE";
        public bool ForceUpdate
        {
            get
            {
                return _sharedPreferences.GetBoolean(PREFERENCE_FORCE_UPDATE, false);
            }
            set
            {
                _sharedPreferencesEditor.PutBoolean(PREFERENCE_FORCE_UPDATE, value);
                _sharedPreferencesEditor.Commit();
            }
        }
    }
}
