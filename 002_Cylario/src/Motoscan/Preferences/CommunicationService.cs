/*
 * Stores data-synchronization state in shared preferences: whether an upload is running, how many
 * records were uploaded, and when the last sync happened. Each setter writes through the shared
 * editor and commits at once. The constructor also creates a DataSynchronizationPeriodic held in a
 * static field.
 */
using System;
using Android.Content;
using Motoscan.Services.DataSyncService;

namespace Motoscan.Preferences
{
    internal class CommunicationService
    {
        private readonly Context _context;
        private readonly ISharedPreferences _sharedPreferences;
        private readonly ISharedPreferencesEditor _sharedPreferencesEditor;
        /// <summary>
        /// Static, so every instance exposes the same object, and each constructor call replaces it
        /// for all of them.
        /// </summary>
        private static DataSynchronizationPeriodic _sync;

        private readonly string PREFERENCE_LAST_SYNC_DATE_TIME_KEY = "PREFERENCE_LAST_SYNCHRONIZE_DATE_TIME_KEY";
        private readonly string IS_SYNCHRONIZING_DATA = "IS_SYNCHRONIZING_DAT";
        private readonly string PREFERENCE_RECORD_COUNTER = "PREFERENCE_RECORD_COUNTER";

        public CommunicationService(Context context, ISharedPreferences sharedPreferences, ISharedPreferencesEditor sharedPreferencesEditor)
        {
            _context = context;
            _sharedPreferences = sharedPreferences;
            _sharedPreferencesEditor = sharedPreferencesEditor;
            _sync = new DataSynchronizationPeriodic();
        }

        public DataSynchronizationPeriodic DataSynchronization 
        {
            get { return _sync; }
        }
        public bool IsUploadingData
        {
            // Reads false until a value has been written.
            get { return _sharedPreferences.GetBoolean(IS_SYNCHRONIZING_DATA, false); }
            set
            {
                _sharedPreferencesEditor.PutBoolean(IS_SYNCHRONIZING_DATA, value);
                // Commit writes synchronously. The editor is shared with the other preference
                // classes, so any changes they staged on it are written too.
                _sharedPreferencesEditor.Commit();
            }
        }

        public int RecordsUploaded
        {
            // Returns 0 until a count has been stored.
            get { return _sharedPreferences.GetInt(PREFERENCE_RECORD_COUNTER, 0); }
            set
            {
                _sharedPreferencesEditor.PutInt(PREFERENCE_RECORD_COUNTER, value);
                _sharedPreferencesEditor.Commit();
            }
        }

        public DateTime? LastSynchronizationDateTime
        {
            get
            {
                var lastUploaded = _sharedPreferences.GetString(PREFERENCE_LAST_SYNC_DATE_TIME_KEY, "");
                // An empty string marks "never synchronized" and maps to null.
                if (lastUploaded == "")
                {
                    return null;
                }
                // Parsed with the invariant culture so it matches the setter's format whatever the
                // device locale.
                return Convert.ToDateTime(lastUploaded, System.Globalization.CultureInfo.InvariantCulture);

            }
            set
            {
                // A null value boxes to a null object, which Convert.ToString turns into "", and
                // the getter reads that back as null. The invariant default pattern is MM/dd/yyyy
                // HH:mm:ss, so fractions of a second are not kept.
                _sharedPreferencesEditor.PutString(PREFERENCE_LAST_SYNC_DATE_TIME_KEY, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                _sharedPreferencesEditor.Commit();
            }
        }
    }
}
