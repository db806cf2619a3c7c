/*
 * Stores message-center messages in a sqlite-net table, message_center, inside messagecenter.db
 * under the personal documents folder. MessageCenterMessageDto maps each message onto that table.
 * MessageCenterRepository opens the connection and ensures the table in its constructor, then
 * offers insert, delete, paging, badge counting and trimming directly on that connection, without
 * taking a lock. MessageCenterDatabaseHelper is a separate Android SQLiteOpenHelper that creates
 * nothing itself and only forwards version upgrades to subscribers of its event.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Database.Sqlite;
using Android.Runtime;
using AndroidX.Preference;
using Cylario.Repositories;
using Cylario.Database;
using NLog;
using SQLite;

namespace Cylario.Repositories
{
    [Table("message_center")]
    public class MessageCenterMessageDto
    {
       #region Fields

        /// <summary>
        /// Set when the object is constructed, so a new message carries the current UTC time; rows
        /// read back from the table overwrite it through the setter.
        /// </summary>
        private DateTime _creationDateTimeUtc = DateTime.UtcNow;

        #endregion Fields

        #region Constructors

        public MessageCenterMessageDto()
        {
            
        }

        public MessageCenterMessageDto(string title, string text, MessageLevel level,bool accepted)
        {
            this.Level = level;
            this.Accepted = accepted;
            this.Text = text;
            this.Title = title;   
        }

        #endregion Constructors

        #region Properties


        /// <summary>
        /// AutoIncrement lets Insert assign Id in increasing order, which GetMessages and
        /// CleanupLogMessages rely on for recency.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("_id")]
        public int Id { get; set; }

        [Column("messagecenter_accepted")]
        public bool Accepted { get; set; }

        [Column("messagecenter_level")]
        public MessageLevel Level { get; set; }

        [Column("messagecenter_creation_datetime")]
        public DateTime CreationDateTimeUtc
        {
            get { return this._creationDateTimeUtc; }
            set { this._creationDateTimeUtc = value; }
        }

        [Column("messagecenter_title")]
        public string Title { get; set; }

        [Column("messagecenter_text")]
        public string Text { get; set; }


        #endregion Properties
    }

    class MessageCenterRepository
    {
        #region Private Fields

        private static NLog.Logger _logger = LogManager.GetCurrentClassLogger();
        private static object locker = new object();
        private SQLiteConnection _db;

        private Android.Content.Context _context;
        private string _dbPath = "";

        #endregion Private Fields

        #region Public Constructors

        public MessageCenterRepository(Context context)
        {
            _context = context;

            _dbPath = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),"messagecenter.db");
            // Opening creates the file if it is missing, and CreateTables then adds the table or
            // any missing columns, so the repository is usable right after construction.
            _db = new SQLiteConnection(_dbPath);

            CreateTables();
        }

        #endregion Public Constructors

        #region Properties

        public SQLiteConnection SqLiteConnection
        {
            get { return this._db; }
        }

        #endregion Properties

        #region Private Methods

        private void CreateTables()
        {
            _db.CreateTable<MessageCenterMessageDto>();
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Closes, deletes and reopens the file, then recreates the empty table, so the same
        /// instance stays usable afterwards.
        /// </summary>
        public void DeleteDatabase()
        {
            //close and delete current database if exists
            _db.Close();
            if (File.Exists(_dbPath))
            {
                File.Delete(_dbPath);
            }

            _db = new SQLiteConnection(_dbPath);
            CreateTables();

        }

        public int AddMessage(MessageCenterMessageDto message)
        {
                _db.Insert(message);
                // Insert writes the auto-increment key back onto the passed object, so this is the
                // new row's Id.
                return message.Id;

        }

        public void ClearBadgeCount()
        {
                // Marks every message accepted, which brings GetBadgeCount to zero; Query only
                // serves to run the UPDATE, and its result is discarded.
                _db.Query<MessageCenterMessageDto>("Update message_center Set messagecenter_accepted = 1");

        }

        public void DeleteMessage(MessageCenterMessageDto message)
        {
                _db.Delete(message);
        }

        public List<MessageCenterMessageDto> GetMessages(int topCount)
        {

                // Newest first by Id, at most topCount rows.
                return _db.Table<MessageCenterMessageDto>().OrderByDescending(y => y.Id).Take(topCount).ToList();
        
        }


        public int GetBadgeCount()
        {
       
               // Counts messages that are not accepted and whose level is not None; None-level
               // messages never raise the badge.
               return _db.Table<MessageCenterMessageDto>().Count(y => y.Level != MessageLevel.None && y.Accepted == false);
       
        }

        public int GetTotalCount()
        {
      
             return _db.Table<MessageCenterMessageDto>().Count();

        }

        /// <summary>
        /// delete all log and keeps the number of logs you like i.e topcount
        /// </summary>
        public void CleanupLogMessages(int maxCount)
        {
                // Keeps the maxCount rows with the highest _id: with ids 1 to 10 and maxCount 3,
                // rows 8, 9 and 10 survive. A maxCount of 0 empties the table, and a negative one
                // deletes nothing, since SQLite treats a negative LIMIT as no limit.
                string sql = "delete from message_center where _id not in (select _id from message_center order by _id desc limit ?)";
                _db.Execute(sql, maxCount);
        }

        public void DeleteAllMessages()
        {

            _db.Execute("delete from message_center");
            
        }

        #endregion Public Methods
    }

    public class MessageCenterDatabaseHelper : SQLiteOpenHelper
    {
        #region Fields

        private const string DbName = "messagecenter.db";
        private const int DbVersion = 1;

        #endregion Fields

        #region Events

        public event EventHandler<UpgradeDatabaseEventArgs> OnUpgradeDatabase;

        #endregion Events

        #region Constructors

        /// <summary>
        /// Android calls OnUpgrade only when an existing file's stored version is below DbVersion,
        /// so raising DbVersion is what triggers upgrade subscribers.
        /// </summary>
        public MessageCenterDatabaseHelper(Context context) : base(context, DbName, null, DbVersion) { }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Creates nothing, so a database first created through this helper stays empty.
        /// </summary>
        public override void OnCreate(SQLiteDatabase db)
        {
        }

        public override void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion)
        {

            // Subscribers receive the open database and both version numbers and migrate the
            // schema themselves; the OnCreate call afterwards adds nothing.
            OnUpgradeDatabase?.Invoke(this, new UpgradeDatabaseEventArgs
            {
                Db = db,
                OldVersion = oldVersion,
                NewVersion = newVersion

            });

            OnCreate(db);

        }

        #endregion Methods
    }


}
