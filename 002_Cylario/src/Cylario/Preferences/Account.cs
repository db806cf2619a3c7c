/*
 * Wraps Android shared preferences as typed properties for the signed-in user, a login flag, the
 * account type and a trial expiry time. Each getter reads one key and falls back to a default.
 * Each setter puts one value through the shared editor and commits it at once, so every assignment
 * is persisted on its own. The account type and the expiry time are kept as strings and converted
 * on each read and write.
 */
using Android.Content;
using System;
using System.Globalization;

namespace Cylario.Preferences
{
    public class Account
    {
        private readonly Context _context;
        private readonly ISharedPreferences _sharedPreferences;
        private readonly ISharedPreferencesEditor _sharedPreferencesEditor;

        public Account(Context context, ISharedPreferences sharedPreferences, ISharedPreferencesEditor sharedPreferencesEditor)
        {
            _context = context;
            _sharedPreferences = sharedPreferences;
            _sharedPreferencesEditor = sharedPreferencesEditor;
        }

        private readonly string PREFERENCE_LOGGEDIN_KEY = "PREFERENCE_LOGGEDIN_KEY";
        private readonly string PREFERENCE_USER_KEY = "PREFERENCE_USER_KEY";
        public string User
        {
            get
            {
                return _sharedPreferences.GetString(PREFERENCE_USER_KEY, "");
            }
            set
            {
                _sharedPreferencesEditor.PutString(PREFERENCE_USER_KEY, value);
                _sharedPreferencesEditor.Commit();
            }
        }

        public bool LoggedIn
        {
            get
            {
                return _sharedPreferences.GetBoolean(PREFERENCE_LOGGEDIN_KEY, false);
            }
            set
            {
                _sharedPreferencesEditor.PutBoolean(PREFERENCE_LOGGEDIN_KEY, value);
                _sharedPreferencesEditor.Commit();
            }
        }

        private readonly string PREFERENCE_ACCOUNT_TYPE = "PREFERENCE_ACCOUNT_TYPE";
        /// <summary>
        /// Reads return Demo whenever LoggedIn is false, even if another type is stored, so a type
        /// set before login has no visible effect until LoggedIn becomes true. The stored text must
        /// match an AccountType member name, because Enum.Parse throws on any other string; the
        /// setter only ever writes such a name.
        /// </summary>
        public AccountType CylarioAccountType
        {
            get
            {
                // prevent issues if not logged in
                if (!LoggedIn) return AccountType.Demo;

                return (AccountType)Enum.Parse(typeof(AccountType),
                    _sharedPreferences.GetString(PREFERENCE_ACCOUNT_TYPE,
                    Enum.GetName(typeof(AccountType), AccountType.Demo)));
            }
            set
            {
                _sharedPreferencesEditor.PutString(PREFERENCE_ACCOUNT_TYPE, Enum.GetName(typeof(AccountType), value));
                _sharedPreferencesEditor.Commit();
            }
        }

        readonly string PREFERENCE_TRIAL_EXPIRE_DATE = "PREFERENCE_TRIAL_EXPIRE_DATE";
        /// <summary>
        /// The value is stored as invariant-culture text to millisecond precision, so finer ticks
        /// and the DateTime kind are lost on a round trip. When nothing is stored, the default
        /// MinValue text parses back to DateTime.MinValue.
        /// </summary>
        public DateTime CylarioTrialExpireDateTime
        {
            get
            {
                string strDateTime = _sharedPreferences.GetString(PREFERENCE_TRIAL_EXPIRE_DATE,
                    DateTime.MinValue.ToString("MM/dd/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture));

                return DateTime.ParseExact(strDateTime, "MM/dd/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture);
            }
            set
            {
                _sharedPreferencesEditor.PutString(PREFERENCE_TRIAL_EXPIRE_DATE,
                    value.ToString("MM/dd/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture));
                _sharedPreferencesEditor.Commit();
            }
        }
    }

}
