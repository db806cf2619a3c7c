/*
 * Carries the open SQLite database and its old and new version numbers for an upgrade event.
 */
using System;
using Android.Database.Sqlite;

namespace Cylario.Database
{
    public class UpgradeDatabaseEventArgs : EventArgs
    {
        public SQLiteDatabase Db { get; set; }
        public int OldVersion { get; set; }
        public int NewVersion { get; set; }
    }
}
