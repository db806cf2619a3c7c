/*
 * Stores registration collections, their registrations and their field values in a SQLite file in
 * the app's files directory. Each level points to its parent by id. SaveRegistrationCollection
 * writes a whole tree in one transaction, and GetAllRegistrationCollectionFinishedAndNotUploaded
 * rebuilds the tree for finished collections that are not yet uploaded. Once uploaded,
 * MarkRegistrationCollectionsUploaded flags them. The cleanup methods delete rows whose menu or
 * parent is gone. Every public method runs under one static lock, so calls from different
 * instances and threads are serialized.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using NLog;
using SQLite;
using TalsaVio.Settings.Menu;

namespace Cylario.Repositories
{
    class RegistrationRepository
    {
        #region Private Fields

        private static NLog.Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The lock is static, so it is shared by every repository instance even though each
        /// instance opens its own connection.
        /// </summary>
        private static object locker = new object();
        private SQLiteConnection _db;

        private Context _context;
        private string _dbPath = "";

        #endregion Private Fields

        #region Public Constructors

        public RegistrationRepository(Context context)
        {
            _context = context;

            _dbPath = Path.Combine(context.FilesDir.AbsolutePath, "registrations.db");
            _db = new SQLiteConnection(_dbPath);

            // The tables are created in the constructor, so every later query can assume they
            // exist.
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
            _db.CreateTable<RegistrationCollectionDto>();
            _db.CreateTable<RegistrationDto>();
            _db.CreateTable<RegistrationFieldValueDto>();
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// finished collections that wait for the upload, with their registrations and field values
        /// </summary>
        public List<RegistrationCollectionDto> GetAllRegistrationCollectionFinishedAndNotUploaded()
        {
            lock (locker)
            {
                // The filter compares with 1 and 0 because the booleans are stored as integers.
                var collections = _db.Query<RegistrationCollectionDto>(
                    $"select * from {RegistrationCollectionDto.InterfaceConsts.TableName} where {RegistrationCollectionDto.InterfaceConsts.Finished} = 1 and {RegistrationCollectionDto.InterfaceConsts.Uploaded} = 0");

                foreach (var collection in collections)
                {
                    // One query runs per collection and one per registration, so a tree with 3
                    // collections of 10 registrations runs 1 + 3 + 30 queries.
                    collection.Registrations = _db.Query<RegistrationDto>(
                        $"select * from {RegistrationDto.InterfaceConsts.TableName} where {RegistrationDto.InterfaceConsts.RegistrationCollectionId} = ?", collection.Id);

                    foreach (var registration in collection.Registrations)
                    {
                        // The back reference lets a registration reach its collection without
                        // another query.
                        registration.RegistrationCollectionDto = collection;
                        registration.FieldValues = _db.Query<RegistrationFieldValueDto>(
                            $"select * from {RegistrationFieldValueDto.InterfaceConsts.TableName} where {RegistrationFieldValueDto.InterfaceConsts.RegistrationId} = ?", registration.Id);
                    }
                }

                return collections;
            }
        }

        /// <summary>
        /// deletes the registrations of menus the configuration no longer holds
        /// </summary>
        public void CleanUpMenues(List<IMenuSetting> menus)
        {
            lock (locker)
            {
                // If the menu list is empty, no guid matches, so every collection and registration
                // is deleted.
                var menuGuids = menus.Select(m => m.MenuGuid).ToList();

                foreach (var collection in _db.Table<RegistrationCollectionDto>().ToList())
                {
                    if (!menuGuids.Contains(collection.MenuGuid))
                    {
                        _logger.Info($"Registrations of removed menu {collection.MenuGuid} deleted");
                        _db.Delete(collection);
                    }
                }

                // Field values of the registrations deleted here stay in the database until
                // CleanupBadReferences removes them.
                foreach (var registration in _db.Table<RegistrationDto>().ToList())
                {
                    if (!menuGuids.Contains(registration.MenuGuid))
                    {
                        _db.Delete(registration);
                    }
                }
            }
        }

        /// <summary>
        /// deletes registrations without their collection and field values without their registration
        /// </summary>
        public void CleanupBadReferences()
        {
            lock (locker)
            {
                // Registrations are deleted first, so the next statement also catches the field
                // values of the registrations just removed.
                _db.Execute($"delete from {RegistrationDto.InterfaceConsts.TableName} where {RegistrationDto.InterfaceConsts.RegistrationCollectionId} not in (select {RegistrationCollectionDto.InterfaceConsts.Id} from {RegistrationCollectionDto.InterfaceConsts.TableName})");
                _db.Execute($"delete from {RegistrationFieldValueDto.InterfaceConsts.TableName} where {RegistrationFieldValueDto.InterfaceConsts.RegistrationId} not in (select {RegistrationDto.InterfaceConsts.Id} from {RegistrationDto.InterfaceConsts.TableName})");
            }
        }

        /// <summary>
        /// marks the collections as uploaded now
        /// </summary>
        public void MarkRegistrationCollectionsUploaded(List<RegistrationCollectionDto> collections)
        {
            lock (locker)
            {
                foreach (var collection in collections)
                {
                    collection.Uploaded = true;
                    // The upload time is local time. The passed objects are changed in place as
                    // well as updated in the database by their key.
                    collection.UploadDateTime = DateTime.Now;
                    _db.Update(collection);
                }
            }
        }

        /// <summary>
        /// stores a registration collection with its registrations and their field values
        /// </summary>
        public void SaveRegistrationCollection(RegistrationCollectionDto collection)
        {
            lock (locker)
            {
                // If any insert throws, the transaction rolls back, so no half-saved tree remains.
                _db.RunInTransaction(() =>
                {
                    _db.Insert(collection);
                    foreach (var registration in collection.Registrations)
                    {
                        // The parent is inserted before its key is copied, so each child takes the
                        // parent's Id as it stands after that insert.
                        registration.RegistrationCollectionId = collection.Id;
                        _db.Insert(registration);
                        foreach (var fieldValue in registration.FieldValues)
                        {
                            fieldValue.RegistrationId = registration.Id;
                            _db.Insert(fieldValue);
                        }
                    }
                });
            }
        }

        #endregion Public Methods
    }
}
