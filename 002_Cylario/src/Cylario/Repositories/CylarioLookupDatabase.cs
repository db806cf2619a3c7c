/*
 * Manages a read-mostly SQLite lookup database, stored as CylaRioDB.sqlite in the app's files
 * directory, plus a version id for it kept in default shared preferences. CreateConnection opens
 * the connection lazily, so each query method opens the file on first use. ReplaceDatabase and
 * DeleteDatabase close the connection and set it to null before touching the file. Each public
 * file or query method runs under one static lock, which serializes access across all instances
 * even though each instance holds its own connection. Depending on the method, a query failure is
 * either logged and rethrown or turned into a default value.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.Content;
using AndroidX.Preference;
using Linq = System.Linq.Expressions;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Extensions;
using Android.Database.Sqlite;
using Android.Runtime;
using Cylario.Database;
using System.IO.Compression;
using Android.Database;
using GS1;
using Android.Util;
using Android.OS;
using Java.Nio.Channels;
using Android.App;

using NLog;

namespace Cylario.Repositories
{
    class CylarioLookupDatabase
    {
        #region Preference Ids
        private readonly string PREFERENCE_LOOKUP_DATABASE_ID = "PREFERENCE_LOOKUP_DATABASE_ID";

        private readonly ISharedPreferences _sharedPreferences;
        private readonly ISharedPreferencesEditor _sharedPreferencesEditor;
        #endregion Preference Ids

        #region Properties

        //cylario lookup database version id
        // it is used to check if database need to update
        public string LookupDatabaseVersionId
        {
            // Returns an empty string when no version has been stored yet.
            get
            {
                return _sharedPreferences.GetString(PREFERENCE_LOOKUP_DATABASE_ID, "");
            }

            set
            {
                this._sharedPreferencesEditor.PutString(PREFERENCE_LOOKUP_DATABASE_ID, value);
                // Commit writes synchronously, so the new id is persisted before the setter
                // returns.
                this._sharedPreferencesEditor.Commit();
            }
        }

        #endregion  Properties

        #region Private Fields

        private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Static, so every instance shares it. GetSysSettings takes it and then calls
        /// HasIdentificers, which takes it again; this works because a C# lock is re-entrant on the
        /// same thread.
        /// </summary>
        private static object locker = new object();

        /// <summary>
        /// Null until CreateConnection runs, and null again after ReplaceDatabase or
        /// DeleteDatabase, so SqLiteConnection can return null.
        /// </summary>
        private SQLiteConnection _db;

        private Context _context;
        private string _dbPath = "";

        #endregion Private Fields

        #region Public Constructors

        public CylarioLookupDatabase(Context context)
        {
            this._context = context;
            // The path comes from the application context, while the preferences below use the
            // context passed in.
            this._dbPath = System.IO.Path.Combine(global::Android.App.Application.Context.FilesDir.AbsolutePath, "CylaRioDB.sqlite");
            _sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(_context);
            _sharedPreferencesEditor = _sharedPreferences.Edit();
        }

        #endregion Public Constructors

        #region Properties

        public SQLiteConnection SqLiteConnection
        {
            get { return this._db; }
        }

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Opens a connection only when none is held, so repeated calls from the query methods
        /// reuse one connection until it is closed.
        /// </summary>
        private void CreateConnection()
        {
            if (_db == null)
            {
                _db = new SQLiteConnection(_dbPath, true);
            }


        }

        /// <summary>
        /// Copies src into dst through NIO channels and creates dst if it is missing; on error the
        /// exception propagates after the finally block closes both channels and both streams.
        /// </summary>
        private void copy(Java.IO.File src, Java.IO.File dst)
        {
            if (!dst.Exists())
            {
                dst.CreateNewFile();
            }

            FileChannel inChannel = null;
            FileChannel outChannel = null;
            Java.IO.FileInputStream inStream = null;
            Java.IO.FileOutputStream outStream = null;

            try
            {
                inStream = new Java.IO.FileInputStream(src);
                outStream = new Java.IO.FileOutputStream(dst);
                inChannel = inStream.Channel;
                outChannel = outStream.Channel;

                long i = 0;
                long size = inChannel.Size();
                long written = 0;
                // TransferFrom may move fewer bytes than requested, so the loop resumes at the new
                // offset. For a 100-byte file, a first transfer of 60 bytes sets i to 60, the next
                // call asks for the remaining 40, and the loop ends when written reaches 100.
                do
                {
                    written = i + outChannel.TransferFrom(inChannel, i, size - i);
                    i = written;
                } while (written < size);


            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (inChannel != null)
                {
                    inChannel.Close();
                }
                if (inStream != null)
                {
                    inStream.Close();
                }
                if (outChannel != null)
                {
                    outChannel.Close();
                }
                if (outStream != null)
                {
                    outStream.Close();
                }
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Moves srcDbPath over the current path, then reopens the connection. If srcDbPath does
        /// not exist, the current file is kept and reopened; if neither file exists, opening
        /// creates an empty database at _dbPath.
        /// </summary>
        public void ReplaceDatabase(string srcDbPath)
        {
            lock (locker)
            {
                //close current connection if exists
                _db?.Close();
                // Without nulling, CreateConnection below would keep the closed connection instead
                // of opening the moved file.
                _db = null;

                //delete database if exists and a new one is there to take its place
                if (File.Exists(_dbPath) && File.Exists(srcDbPath))
                {
                    // File.Move throws when the destination exists, so the old file is removed
                    // first, but only when a replacement is present.
                    File.Delete(_dbPath);
                }

                //move database
                if (File.Exists(srcDbPath))
                {
                    File.Move(srcDbPath, _dbPath);
                }

                //recreate connection
                CreateConnection();

            }
        }

        /// <summary>
        /// Leaves _db null, so the next query reopens the path on a new empty file. GetSysSettings
        /// and HasIdentificers then fall back to their defaults.
        /// </summary>
        public void DeleteDatabase()
        {
            lock (locker)
            {
                _db?.Close();
                _db = null;
                //delete current database if exists
                if (File.Exists(_dbPath))
                {
                    File.Delete(_dbPath);
                }
            }
        }

        /// <summary>
        /// this function is used to retrieve generic information from the database, the first string is used to demarkate field names and is returned as the <see cref="LookUpResult"/> value, the second field is for the displayed value
        /// </summary>
        public List<LookUpResult> GetLookUpResults(string query)
        {
            // Runs the caller's SQL unchanged and maps its result columns onto LookUpResult by
            // name. Errors are logged, with a missing file reported separately, and then rethrown,
            // so callers never mistake a failure for an empty result.
            lock (locker)
            {
                try
                {
                    CreateConnection();
                    return _db.Query<LookUpResult>(query);
                }
                catch (Exception ex)
                {
                    //need to see if the file is there to work out the problem
                    if (!File.Exists(_dbPath))
                        Logger.Error("Database does not exist");
                    else
                        Logger.Error(ex, "Query was " + query);

                    //should not return empty results in this instance...
                    throw;
                }

            }
        }

        /// <summary>
        /// Reads the first sys_settings row. It forces the identification screen off when
        /// sys_IdentificationScreen has no rows, and the timeout off whenever the screen is
        /// disabled. Any error, including an empty table where [0] throws, yields a new SysSettings
        /// with its defaults: screen and timeout disabled, empty caption, timeout 10.
        /// </summary>
        public SysSettings GetSysSettings()
        {
            lock (locker)
            {
                try
                {
                    CreateConnection();
                    var result = _db.Query<SysSettings>("select * from sys_settings")[0];

                    if (!this.HasIdentificers())
                        result.EnableIdentificationScreen = false;

                    if (result.EnableIdentificationScreen == false)
                        result.EnableIdentificationScreenTimeout = false;

                    return result;
                }
                catch
                {
                    return new SysSettings();
                }

            }
        }



        /// <summary>
        /// True only when sys_IdentificationScreen has at least one row; a missing table or any
        /// other error gives false instead of throwing.
        /// </summary>
        public bool HasIdentificers()
        {
            lock (locker)
            {
                try
                {
                    CreateConnection();
                    return this._db.ExecuteScalar<int>("select count(*) from sys_IdentificationScreen") > 0;

                }
                catch
                {
                    return false;
                }

            }

        }

        public IdentificationValue GetIdentification(string identifier)
        {
            lock (locker)
            {
                try
                {
                    CreateConnection();
                    // The identifier is passed as a bound parameter. If no row matches, indexing
                    // the empty list throws and the catch returns null; when several rows match,
                    // the first one returned wins.
                    return _db.Query<IdentificationValue>("select * from sys_IdentificationScreen where Identifier = ?", identifier)[0];

                }
                catch
                {
                    return null;

                }

            }

        }



        #endregion Public Methods
    }

    public class IdentificationValue
    {
        public string Identifier { get; set; }
        public string Description { get; set; }
    }

    public class SysSettings
    {

        public bool EnableIdentificationScreen { get; set; }

        /// <summary>
        /// These initial values are what GetSysSettings returns when the row cannot be read; a
        /// loaded row overwrites them.
        /// </summary>
        public string IdentificationScreenCaption { get; set; } = "";

        public bool EnableIdentificationScreenTimeout { get; set; }

        public int IdentificationScreenTimeout { get; set; } = 10;
    }

    /// <summary>
    /// generic class used for loading contents from the database
    /// </summary>
    public class LookUpResult
    {
        public string Value { get; set; }
        public string DisplayValue { get; set; }
    }
}
