/*
 * Keeps the logbook's local SQLite store behind one shared connection, held in the static field me
 * and guarded by the static locker. Static helpers load, upsert and delete credentials, duty
 * moments, timeline values, settings, submit receipts, vehicle defects, edit authorizations,
 * supporting documents and vehicles. The static constructor opens the file and creates any missing
 * tables before any member runs; after Close, Open must be called before further use. Most upserts
 * find an existing row by a natural key and copy its Id before updating. GetScoutCommitPacket
 * gathers pending rows as scout records, and ClearCommittedStuff deletes rows of those same kinds
 * up to a cutoff.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ELogbook = Eclipse.Logbook.Types;
using ELUtility = Eclipse.Logbook.Types.Utility;
using EShared = Eclipse.Logbook.Shared.Domain;
using EScout = Eclipse.Logbook.Scout;
using Eclipse.Logbook.Types;
using SQLite;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Scout;
using Eclipse.Logbook.Types.Utility;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Shared.Validation.Types;

namespace Eclipse.Logbook.Data
{
    /// <summary>
    /// This is a version of SQLite optimized for PrireTo.  It mirrors much of 
    /// the interface of the standard framework database.
    /// </summary>
    public class LogbookDatabase : SQLiteConnection, IDisposable
    {
        #region Fields

        /// <summary>
        /// The one shared connection every static helper works through. The static constructor
        /// creates it, Open replaces it and Close sets it to null, after which static calls fail
        /// until Open runs again.
        /// </summary>
        protected static LogbookDatabase me = null;

        /// <summary>
        /// Path of the open database file, read again from DatabaseFilePath each time a connection
        /// is created.
        /// </summary>
        protected static String databaseLocation;
        /// <summary>
        /// Monitor target that serializes the static helpers on the shared connection. C# locks are
        /// reentrant, so a helper that calls another locked helper on the same thread does not
        /// deadlock, as when SaveDutyMoments calls UpsertDutyMoment or SetSetting calls GetSetting.
        /// </summary>
        static Object locker;

        /// <summary>
        /// File name that DatabaseFilePath appends to the Personal folder.
        /// </summary>
        const string databaseFilename = @"PrireToELD.db3";
        /// <summary>
        /// Tag passed to the logger when table creation fails.
        /// </summary>
        const string logTag = "logbook.database";

        /// <summary>
        /// Outer date bounds, with the same values as the two commit markers below.
        /// </summary>
        static readonly DateTime EarliestValidDatabaseDate = DateTime.Parse("1980-01-01");
        static readonly DateTime LatestValidDatabaseDate = new DateTime(2899, 12, 12);

        /// <summary>
        /// Marker dates for commit state. UpsertDutyMoment writes PersistedButNotCommited into
        /// CommittedUtc for every duty moment it saves.
        /// </summary>
        static readonly DateTime NotCommittedDate = new DateTime(1980, 1, 1);
        static readonly DateTime PersistedButNotCommited = new DateTime(2899, 12, 12);

        #endregion /*Fields*/


        #region Constructor
        /// <summary>
        /// The false argument is sqlite-net's storeDateTimeAsTicks flag, so DateTime properties are
        /// stored as text rather than as tick counts. Initialize then creates or updates the tables
        /// before the connection is used.
        /// </summary>
        protected LogbookDatabase(string path)
            : base(path, false)
        {
            Initialize();
        }//---------------------------------------------------------------------
        /// <summary>
        /// Runs once, before the first static member is used, so me is open before any helper
        /// touches it. If Initialize throws here, the type initializer fails and every later use of
        /// the class throws TypeInitializationException.
        /// </summary>
        static LogbookDatabase()
        {
            locker = new object();
            databaseLocation = DatabaseFilePath;
            me = new LogbookDatabase(databaseLocation);
        }//---------------------------------------------------------------------
        /// <summary>
        /// Gets the database file on a per operating environment basis.
        /// </summary>
        /// <value>The database file path.</value>
        public static string DatabaseFilePath
        {
            // Recomputed on every read: it resolves the Personal special folder and combines it
            // with databaseFilename.
            get
            {
                var basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                return Path.Combine(basePath, databaseFilename);
            }
        }//---------------------------------------------------------------------
        #endregion /*Constructor*/


        #region Open/Close

        /// <summary>
        /// Opens a new connection to the database.
        /// </summary>
        public static void Open()
        {

            // Opens a fresh connection on the same path and makes it the shared one. It must run
            // after Close before any other static helper is used.
            databaseLocation = DatabaseFilePath;
            me = new LogbookDatabase(databaseLocation);

            // The constructor has already run Initialize. This second pass finds every table
            // present, because CreateTable only creates missing tables and adds missing columns.
            me.Initialize();
        }//---------------------------------------------------------------------
        /// <summary>
        /// Disposes of the database
        /// </summary>
        public static void Close()
        {
            // The null check lets Close be called twice in a row. Setting me to null makes later
            // static calls fail until Open.
            if (me != null)
            {//dispose of the old record
                me.Dispose();
                me = null;
            }
        }//---------------------------------------------------------------------
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // Creates each mapped table if it is absent and adds any new columns of the model
            // types. An error is logged under logTag and rethrown, so a failed schema step aborts
            // construction of the connection.
            try
            {
                base.CreateTable<LogbookCredential>();
                base.CreateTable<DutyMoment>();
                base.CreateTable<TimelineValueBase>();
                base.CreateTable<NameValueSetting>();
                base.CreateTable<SubmitReceipt>();
                base.CreateTable<VehicleDefect>();
                base.CreateTable<EditAuthorization2>();
                base.CreateTable<SupportingDocument>();
                base.CreateTable<Vehicle>();
            }
            catch (Exception e)
            {
                AppHelperBase.Logger.Debug(logTag, "Error creating table: " + e.Message);
                throw;
            }
        }//---------------------------------------------------------------------
        public static void ClearAll()
        {
            // Empties every table Initialize creates but keeps the schema. Holding the lock keeps
            // other helpers out between the deletes, although each delete is a separate statement.
            lock (locker)
            {
                me.DeleteAll<LogbookCredential>();
                me.DeleteAll<ELogbook.DutyMoment>();
                me.DeleteAll<ELogbook.TimelineValueBase>();
                me.DeleteAll<ELogbook.NameValueSetting>();
                me.DeleteAll<ELogbook.SubmitReceipt>();
                me.DeleteAll<ELogbook.VehicleDefect>();
                me.DeleteAll<ELogbook.EditAuthorization2>();
                me.DeleteAll<SupportingDocument>();
                me.DeleteAll<Vehicle>();
            }
        }//---------------------------------------------------------------------
        #endregion /*Open/Close*/


        #region Generic Methods
        public static List<T> GetAll<T>()
            where T : class, new()
        {
            // TableQuery is lazy, so copying it into a list inside the lock runs the SELECT while
            // the connection is held. Callers get a detached list they can use after the lock is
            // released.
            lock (locker)
            {
                List<T> retVal = new List<T>();

                TableQuery<T> query = me.Table<T>();
                retVal.AddRange(query);

                return retVal;
            }
        }//---------------------------------------------------------------------

        public static IEnumerable<T> TimelineLoadAll<T>()
            where T : TimelineValueBase, IDisposable, new()
        {
            lock (locker)
            {
                // A fresh T is built only to read the SettingType that its type carries. That
                // value selects the subtype's rows from the shared TimelineValueBase table, oldest
                // first by TimestampUtcInt.
                T criteria = new T();
                const string sql = "SELECT * FROM [TimelineValueBase] WHERE SettingType=? ORDER BY TimestampUtcInt";
                return me.Query<T>(sql, criteria.SettingType);
            }
        }//---------------------------------------------------------------------
        /// <summary>
        /// Returns the given driver's rows of type T plus rows stored with DriverGlobalId 0, which
        /// every driver sees. Example: with rows for drivers 7, 0 and 9, an activeDriverId of 7
        /// returns the rows for 7 and 0.
        /// </summary>
        public static IEnumerable<T> TimelineLoadAll<T>(int activeDriverId)
            where T : TimelineValueBase, IDisposable, new()
        {
            lock (locker)
            {
                T criteria = new T();
                const string sql = "SELECT * FROM [TimelineValueBase] WHERE SettingType=? AND (DriverGlobalId=? OR DriverGlobalId=0) ORDER BY TimestampUtcInt";
                return me.Query<T>(sql, criteria.SettingType, activeDriverId);
            }
        }//---------------------------------------------------------------------
        /// <summary>
        /// Deletes every timeline row of every type and every driver.
        /// </summary>
        public static void TimelineDeleteAll()
        {
            lock (locker)
            {
                const string sql = "DELETE FROM [TimelineValueBase]";
                me.Execute(sql);
            }
        }//-------------------------------------------------------------------
        /// <summary>
        /// Uses the same driver filter without a type filter and reads the rows as plain
        /// TimelineValueBase. Called with 0, the condition becomes DriverGlobalId=0, which returns
        /// only the shared rows; GetScoutCommitPacket relies on this.
        /// </summary>
        public static IEnumerable<ELogbook.TimelineValueBase> TimelineLoadAll(int activeDriverId)
        {
            lock (locker)
            {
                const string sql = "SELECT * FROM [TimelineValueBase] WHERE (DriverGlobalId=? OR DriverGlobalId=0) ORDER BY TimestampUtcInt";
                return me.Query<ELogbook.TimelineValueBase>(sql, activeDriverId);
            }
        }//---------------------------------------------------------------------
        /// <summary>
        /// Upserts one timeline value keyed on SettingType, DriverGlobalId and TimestampUtcInt.
        /// Example: a stored row (type S, driver 12, time T, value 'a') followed by an upsert of
        /// (S, 12, T, 'b') leaves a single row whose value is 'b'.
        /// </summary>
        public static void TimelineUpsert<T>(T setting)
            where T : TimelineValueBase, IDisposable, new()
        {
            lock (locker)
            {
                const string existingQuery = "SELECT * FROM [TimelineValueBase] WHERE SettingType=? AND DriverGlobalId=? AND TimestampUtcInt=? ORDER BY TimestampUtcInt";
                const string insertSql = "INSERT INTO [TimelineValueBase] (SettingType, DriverGlobalId, TractorNumber, TimestampUtcInt, Value) VALUES (?, ?, ?, ?, ?)";
                const string updateSql = "UPDATE [TimelineValueBase] SET TimestampUtcInt=?, Value=? WHERE Id=?";

                if (setting.CommittedUtc.HasValue)
                {
                    var asFluxTime = setting.CommittedUtc.Value.ToFluxTime();
                }

                // The key lookup and the write that follows both run inside the lock, so two
                // threads upserting the same key cannot both miss and insert twice.
                List<T> results = me.Query<T>(existingQuery,
                                              setting.SettingType,
                                              setting.DriverGlobalId,
                                              setting.TimestampUtcInt);

                if (results == null || results.Count == 0)
                {
                    // On a miss only the five listed columns are written, and the row's Id is left
                    // to the table.
                    me.Execute(insertSql,
                               setting.SettingType,
                               setting.DriverGlobalId,
                               setting.TractorNumber,
                               setting.TimestampUtcInt,
                               setting.Value);

                   return;
                }

                // On a hit the first match's Id is copied into setting, and only TimestampUtcInt
                // and Value are rewritten. TractorNumber keeps its stored value.
                setting.Id = results[0].Id;
                me.Execute(updateSql,
                           setting.TimestampUtcInt,
                           setting.Value,
                           setting.Id);
            }
        }//---------------------------------------------------------------------

        /// <summary>
        /// Deletes the driver's type T rows together with the shared rows (DriverGlobalId 0) of
        /// that type, so clearing one driver also clears values that every driver sees.
        /// </summary>
        public static void TimelineDeleteByDriver<T>(int driverGlobalId)
            where T : TimelineValueBase, IDisposable, new()
        {
            var criteria = new T();
            const string sql = "DELETE FROM [TimelineValueBase] WHERE (DriverGlobalId=? OR DriverGlobalId=0) AND SettingType=?";

            lock (locker)
            {
                me.Execute(sql, driverGlobalId, criteria.SettingType);
            }
        }//---------------------------------------------------------------------
        /// <summary>
        /// Deletes the type T rows of the driver and the shared rows stamped at or before
        /// deleteThruUtc. The cutoff is converted with ToFluxTimeInt before it is compared with
        /// TimestampUtcInt.
        /// </summary>
        public static void TimelineDeleteThru<T>(DateTime deleteThruUtc, int driverGlobalId)
            where T : TimelineValueBase, IDisposable, new()
        {
            var criteria = new T();
            const string sql = "DELETE FROM [TimelineValueBase] WHERE TimestampUtcInt <= ? AND (DriverGlobalId=? OR DriverGlobalId=0) AND SettingType=?";

            lock (locker)
            {
                me.Execute(sql, deleteThruUtc.ToFluxTimeInt(), driverGlobalId, criteria.SettingType);
            }
        }//---------------------------------------------------------------------
        /// <summary>
        /// Applies the same inclusive cutoff and driver filter across every setting type.
        /// </summary>
        public static void TimelineDeleteThru(DateTime deleteThruUtc, int driverGlobalId)
        {
            const string sql = "DELETE FROM [TimelineValueBase] WHERE TimestampUtcInt <= ? AND (DriverGlobalId=? OR DriverGlobalId=0)";
            
            lock (locker)
            {
                me.Execute(sql, deleteThruUtc.ToFluxTimeInt(), driverGlobalId);
            }
        }
        /// <summary>
        /// Adds a tractor condition: rows with no tractor (null or empty) are deleted along with
        /// this tractor's rows, which matches the tractor filter GetScoutCommitPacket uses for
        /// timeline rows. A null tractor matches nothing through the equality, so only rows without
        /// a tractor go.
        /// </summary>
        public static void TimelineDeleteThru(DateTime deleteThruUtc, int driverGlobalId, string tractor)
        {
            const string sql = "DELETE FROM [TimelineValueBase] WHERE TimestampUtcInt <= ? AND (DriverGlobalId=? OR DriverGlobalId=0) AND ((TractorNumber is null) OR (TractorNumber is '') OR (TractorNumber = ?))";

            lock (locker)
            {
                me.Execute(sql, deleteThruUtc.ToFluxTimeInt(), driverGlobalId, tractor);
            }
        }//---------------------------------------------------------------------
        private void DoClearDriverRecords(string settingCode, int? globalDriverId)
        {
        }//---------------------------------------------------------------------
        /// <summary>
        /// Event-handler shape for timeline appends. The cast throws InvalidCastException if the
        /// appended setting is not a T.
        /// </summary>
        public static void OnTimelineAppend<T>(object sender, AppendNotifyTimelineEventArgs eventArgs)
            where T : TimelineValueBase, IDisposable, new()
        {
            TimelineUpsert((T)eventArgs.TimelineSetting);
        }//---------------------------------------------------------------------
        /// <summary>
        /// Persists each appended edit authorization through the upsert in SaveEditAuthorization.
        /// </summary>
        public static void OnEditAuthorizationAppend(object sender, AppendNotifyEditAuthorizationEventArgs args)
        {
            SaveEditAuthorization(args.EditAuthorization2);
        }
        void OnTimelineClear(object sender, ClearNotifyEventArgs eventArgs)
        {
        }//---------------------------------------------------------------------

        #endregion /*Generic Methods*/


        #region Credential Methods
        public static LogbookCredential UpsertDriverCredential(LogbookCredential credential)
        {
            lock (locker)
            {
                // LastModified is stamped before the write, so both the insert and the update
                // store the current time.
                credential.LastModified = ELogbook.CurrentTime.UtcNow;

                // Existence is checked on EmploymentId, while Update writes the row whose mapped
                // primary key matches the object passed in.
                if (me.Table<LogbookCredential>().Where(x => x.EmploymentId == credential.EmploymentId).FirstOrDefault() == null)
                {
                    me.Insert(credential);
                }
                else
                {
                    me.Update(credential);
                }

                return credential;
            }
        }//--------------------------------------------------------------------------
        public static List<LogbookCredential> GetAllDriverCredentials()
        {
            List<LogbookCredential> retVal = new List<LogbookCredential>();

            lock (locker)
            {                
                // Sorted by CredentialExpires ascending, so the credential that expires soonest
                // comes first.
                foreach (var result in me.Table<LogbookCredential>().OrderBy(x => x.CredentialExpires))
                {
                    LogbookCredential credential = result;
                    retVal.Add(credential);
                }

                return retVal;
            }  
        }//--------------------------------------------------------------------------

        public static LogbookCredential GetDriverCredentialFromGlobalDriverId(int globalDriverId)
        {
            LogbookCredential retVal = null;

            lock (locker)
            {
                // Returns null when no credential carries that global id.
                retVal = me.Table<LogbookCredential>().Where(x => x.DriverGlobalId == globalDriverId).FirstOrDefault();
            }


            return retVal;
        }//-------------------------------------------------------------------------
        public static LogbookCredential GetDriverCredentialFromEmploymentId(string companyPublicNumber, string employeeNumber)
        {
            LogbookCredential retVal = null;

            lock (locker)
            {
                // Both sides are upper-cased, so company and employee numbers match regardless of
                // case. sqlite-net translates ToUpper into SQL upper().
                retVal = me.Table<LogbookCredential>().Where(x => x.CompanyPublicNumber.ToUpper() == companyPublicNumber.ToUpper() && x.EmployeeNumber.ToUpper() == employeeNumber.ToUpper()).FirstOrDefault();
            }

            return retVal;
        }//------------------------------------------------------------------------
        /// <summary>
        /// The active driver is kept as a setting rather than in the credential table. -1 stands
        /// for no driver, and GetActiveDriver treats any id that is not above 0 as no driver.
        /// </summary>
        public static void SetActiveDriver(LogbookCredential activeDriver)
        {
            if (activeDriver == null)
            {
                SetSetting("State", "ActiveDriver", "-1");
            }
            else
            {
                SetSetting("State", "ActiveDriver", activeDriver.EmploymentId.ToString());
            }
        }//-------------------------------------------------------------------------
        public static int GetActiveDriverEmploymentId()
        {
            // Reads the setting as an int and falls back to -1 when it has never been set.
            return Get<int>("State", "ActiveDriver", -1);
        }//-----------------------------------------------------------------------
        public static LogbookCredential GetActiveDriver()
        {
            lock (locker)
            {
                LogbookCredential retVal = null;

                int activeDriverEmploymentId = GetActiveDriverEmploymentId();

                // An id of 0 or below, including the -1 written for no driver, skips the lookup
                // and returns null. An id with no matching credential also returns null.
                if (activeDriverEmploymentId > 0)
                {//We have an active driver <SURPRISE> get him out of the database
                    retVal = me.Table<LogbookCredential>().Where(x => x.EmploymentId.Equals(activeDriverEmploymentId)).FirstOrDefault();
                }

                return retVal;
            }            
        }//----------------------------------------------------------------------
        public static void PurgeAllDriverCredentials()
        {
            lock (locker)
            {
                me.DeleteAll<LogbookCredential>();
            }
        }//-----------------------------------------------------------------------
        public static void DeleteDriverCredential(int employmentId)
        {
            lock (locker)
            {
                // Passes employmentId to Delete<T> as the primary key value. If no row has that
                // key, nothing is deleted.
                me.Delete<LogbookCredential>(employmentId);
            }
        }//--------------------------------------------------------------------------
        #endregion /*Credential Methods*/


        #region Duty Moment Methods
        public static void SaveDutyMoments(int globalDriverId, List<ELogbook.DutyMoment> newDutySettings)
        {
            // Every moment is forced onto globalDriverId and upserted one by one under a single
            // lock hold, so no other helper runs between them. There is no transaction. If
            // globalDriverId is 0, the first upsert throws before anything is saved, but a failure
            // midway leaves the earlier moments written.
            lock(locker)
            {
                foreach (ELogbook.DutyMoment point in newDutySettings)
                {
                    point.DriverId = globalDriverId;
                    UpsertDutyMoment(point);
                }
            }
        }//-------------------------------------------------------------------
        /// <summary>
        /// Save a transition
        /// </summary>
        public static ELogbook.DutyMoment UpsertDutyMoment(ELogbook.DutyMoment moment)
        {
            // A moment must carry a driver. A value of 0 is rejected before the lock is taken.
            if (moment.DriverId == 0)
                throw new Exception("Unable to UpsertDutyMoment because driver = 0");
            
            lock (locker)
            {                
                // Every save overwrites the commit date with the PersistedButNotCommited marker
                // and refreshes LastModified before the lookup runs.
                moment.CommittedUtc = PersistedButNotCommited;
                moment.LastModified = ELogbook.CurrentTime.UtcNow;

                // The lookup keys on driver, timestamp and commit value. A match copies the stored
                // Id so that Update overwrites that row instead of adding a duplicate.
                ELogbook.DutyMoment existing = me.Table<ELogbook.DutyMoment>().Where(x => x.DriverId.Equals(moment.DriverId) &&
                                                                                    x.TimestampUtcInt.Equals(moment.TimestampUtcInt) &&
                                                                                    x.CommittedUtcInt.Equals(moment.CommittedUtcInt)).FirstOrDefault();

                if (existing == null)
                {
                    string logMessage = "Insert [" + moment.TimestampUtc + " DS: " + moment.DutyStatus + "]";
                    AppHelperBase.Logger.Debug("database", logMessage);
                    me.Insert(moment);
                }
                else
                {
                    moment.Id = existing.Id;
                    
                    string logMessage = "Update [" + moment.TimestampUtc + " DS: " + moment.DutyStatus + "]";
                    AppHelperBase.Logger.Debug("database", logMessage);
                    me.Update(moment);
                }
            }
            return moment;
        }//---------------------------------------------------------------------
        public static ELogbook.DutyMomentList GetAllDutyMoments(int globalDriverId)
        {
            lock (locker)
            {
                ELogbook.DutyMomentList retVal = new ELogbook.DutyMomentList();

                // Loads all of one driver's moments, and SortByReplayOrder then puts the list in
                // replay order.
                TableQuery<ELogbook.DutyMoment> everything = me.Table<ELogbook.DutyMoment>().Where(x => x.DriverId.Equals(globalDriverId));
                retVal.AddRange(everything);

                retVal.SortByReplayOrder();
                return retVal;
            }
        }//-----------------------------------------------------------------
        /// <summary>
        /// Only those values that haven't been synced up to the server yet.
        /// </summary>
        public static ELogbook.DutyMomentList GetUnCommittedDutyMoments(int globalDriverId, DateTime priorTo)
        {
            lock (locker)
            {
                ELogbook.DutyMomentList retVal = new ELogbook.DutyMomentList();
                long priorToInt = priorTo.ToFluxTimeInt();

                // Selects the driver's moments stamped strictly before priorTo and does not test
                // their commit value. Example: with priorTo at 12:00:00, a moment at 11:59:59 is
                // included and one at 12:00:00 is not.
                TableQuery<ELogbook.DutyMoment> everything = me.Table<ELogbook.DutyMoment>().Where(x => x.TimestampUtcInt < priorToInt && x.DriverId == globalDriverId);
                retVal.AddRange(everything);

                retVal.SortByReplayOrder();
                return retVal;
            }
        }//------------------------------------------------------------------------
        public static void DeleteUnCommitedDutyMoments(int globalDriverId, DateTime priorTo)
        {
            lock (locker)
            {
                // Uses the same strictly-before filter as GetUnCommittedDutyMoments. Deleting with
                // the same priorTo therefore removes exactly the moments that method returned,
                // unless rows were added in between.
                const string sql = "DELETE FROM [DutyMoment] WHERE TimestampUtcInt < ? AND DriverId = ?";

                me.Execute(sql, priorTo.ToFluxTimeInt(), globalDriverId);
                AppHelperBase.Logger.Info("database", "Deleteing uncommitted points prior to: " + priorTo);
            }
        }//------------------------------------------------------------------------
        public static void DeleteUnCommitedDutyMoment(int globalDriverId, DateTime dutyTimestamp)
        {
            lock (locker)
            {
                // Removes the driver's moment whose timestamp equals dutyTimestamp exactly,
                // whatever its commit value. DeleteDutyMoment runs the same statement.
                const string sql = "DELETE FROM [DutyMoment] WHERE TimestampUtcInt = ? AND DriverId = ?";

                me.Execute(sql, dutyTimestamp.ToFluxTimeInt(), globalDriverId);
            }
        }//------------------------------------------------------------------------
        public static void DeleteDutyMoment(int globalDriverId, DateTime dutyTimestamp)
        {
            lock (locker)
            {
                const string sql = "DELETE FROM [DutyMoment] WHERE TimestampUtcInt = ? AND DriverId = ?";

                me.Execute(sql, dutyTimestamp.ToFluxTimeInt(), globalDriverId);
            }
        }//------------------------------------------------------------------------
        #endregion /*Duty Moment Methods*/


        #region Setting Methods
        public static void ClearSettings()
        {
            lock (locker)
            {
                // Removes every setting, including the stored active driver.
                me.DeleteAll<ELogbook.NameValueSetting>();
            }
        }//---------------------------------------------------------------------
        public static ELogbook.NameValueSetting GetSetting(string category, string name, string defaultValue)
        {
            lock (locker)
            {
                // A null category or name is treated as empty. Both are upper-cased to match the
                // form SetSetting stores, so lookups ignore case: SetSetting("State",
                // "ActiveDriver", "5") is found by GetSetting("state", "activedriver", ...).
                if (category == null)
                    category = "";
                if (name == null)
                    name = "";

                category = category.ToUpper();
                name = name.ToUpper();

                // Returns the matching row or null. The default is applied by GetSettingValue.
                return me.Table<ELogbook.NameValueSetting>().Where(x => x.Category.Equals(category) && x.Name.Equals(name)).FirstOrDefault();
            }
        }//---------------------------------------------------------------------
        public static string GetSettingValue(string category, string name, string defaultValue)
        {
            lock (locker)
            {
                ELogbook.NameValueSetting valueRecord = LogbookDatabase.GetSetting(category, name, defaultValue);
                // Returns defaultValue only when no row exists. Otherwise it returns the stored
                // string, even if that string is empty.
                return (valueRecord == null) ? defaultValue : valueRecord.Value;
            }
        }//---------------------------------------------------------------------
        public static void SetSetting(string category, string name, string value)
        {
            lock (locker)
            {
                // Category and name are upper-cased for storage, so unlike GetSetting this method
                // needs both to be non-null.
                ELogbook.NameValueSetting newRow = new ELogbook.NameValueSetting() { Category = category.ToUpper(), Name = name.ToUpper(), Value = value, LastModified = ELogbook.CurrentTime.UtcNow };
                ELogbook.NameValueSetting old = GetSetting(category, name, "__NONE__");

                // Inserts when there is no row or the stored value is the text __NONE__. Otherwise
                // the old Id is reused so Update replaces the value in place.
                if (old == null || old.Value == "__NONE__")
                {
                    me.Insert(newRow);
                }
                else
                {
                    newRow.Id = old.Id;
                    me.Update(newRow);
                }
            }
        }//---------------------------------------------------------------------
        public static T Get<T>(string category, string name, T defaultValue)
        {
            // When the setting is missing, the text of defaultValue.ToString stands in, so
            // defaultValue must not be null. The string is then converted with To<T>. This method
            // takes no lock itself; the read inside it does.
            string stringValue = GetSettingValue(category, name, defaultValue.ToString());
            return stringValue.To<T>();
        }//---------------------------------------------------------------------
        public static void Set(string category, string name, string value)
        {
            SetSetting(category, name, value);
        }//---------------------------------------------------------------------
        public static void Set(string category, string name, int value)
        {
            // Numbers and dates are written with the invariant culture, so the stored text does
            // not depend on the device locale.
            Set(category, name, value.ToString(CultureInfo.InvariantCulture));
        }//---------------------------------------------------------------------
        public static void Set(string category, string name, float value)
        {
            Set(category, name, value.ToString(CultureInfo.InvariantCulture));
        }//---------------------------------------------------------------------
        public static void Set(string category, string name, bool value)
        {
            // bool.ToString produces True or False.
            Set(category, name, value.ToString());
        }//---------------------------------------------------------------------
        public static void Set(string category, string name, DateTime value)
        {
            Set(category, name, value.ToString(CultureInfo.InvariantCulture));
        }//---------------------------------------------------------------------
        public static void Set(string category, string name, TimeSpan value)
        {
            // TimeSpan.ToString uses its culture-independent constant format.
            Set(category, name, value.ToString());
        }//---------------------------------------------------------------------

        #endregion

        #region Scout Submits


        public static ELogbook.SubmitReceipt SaveSubmitReceipt(ELogbook.SubmitReceipt receipt)
        {
            lock (locker)
            {
                // Upsert keyed on SubmittedUtcInt plus DeviceSerialNumber. A match copies its Id
                // so that Update replaces that receipt.
                ELogbook.SubmitReceipt existing = me.Table<ELogbook.SubmitReceipt>().Where(x => x.SubmittedUtcInt == receipt.SubmittedUtcInt && x.DeviceSerialNumber == receipt.DeviceSerialNumber).FirstOrDefault();

                if (existing == null)
                {
                    me.Insert(receipt);
                }
                else
                {
                    receipt.Id = existing.Id;
                    me.Update(receipt);
                }

                return receipt;
            }
        }

        public static List<ELogbook.SubmitReceipt> GetAllSubmitReceipts()
        {
            lock (locker)
            {
                List<ELogbook.SubmitReceipt> retVal = new List<ELogbook.SubmitReceipt>();

                TableQuery<ELogbook.SubmitReceipt> query = me.Table<SubmitReceipt>();
                retVal.AddRange(query);

                return retVal;
            }
        }

        public static void  SubmitReceiptDeleteThru(DateTime before)
        {
            lock (locker)
            {
                // Deletes receipts submitted strictly before the cutoff, for every tractor.
                const string sql = "DELETE FROM [SubmitReceipt] WHERE SubmittedUtcInt < ?";
                me.Execute(sql, before.ToFluxTimeInt());
            }
        }
        public static void SubmitReceiptDeleteThru(DateTime before, string tractor)
        {
            lock (locker)
            {
                // Limits the delete to one tractor. SQLite reads == as =, and a null tractor
                // matches no row.
                const string sql = "DELETE FROM [SubmitReceipt] WHERE (SubmittedUtcInt < ?) AND (TractorNumber == ?)";
                me.Execute(sql, before.ToFluxTimeInt(), tractor);
            }
        }


        #endregion /*Scout Submits*/

        #region VehicleDefects

        public static ELogbook.VehicleDefect SaveVehicleDefect(ELogbook.VehicleDefect defect)
        {
            lock (locker)
            {
                // Description alone is the key, so two defects with the same description share one
                // row and the later save overwrites the earlier one.
                ELogbook.VehicleDefect existing = me.Table<ELogbook.VehicleDefect>().Where(x => x.Description.Equals(defect.Description)).FirstOrDefault();

                if (existing == null)
                {
                    me.Insert(defect);
                }
                else
                {
                    defect.Id = existing.Id;
                    me.Update(defect);
                }

                return defect;
            }
        }

        public static List<ELogbook.VehicleDefect> GetAllVehicleDefects()
        {
            lock (locker)
            {
                List<ELogbook.VehicleDefect> retVal = new List<ELogbook.VehicleDefect>();

                TableQuery<ELogbook.VehicleDefect> query = me.Table<VehicleDefect>();
                retVal.AddRange(query);

                return retVal;
            }
        }

        public static List<ELogbook.VehicleDefect> GetAllVehicleDefectsForTractor(string tractor)
		{
            lock (locker)
            {
                var retVal = new List<ELogbook.VehicleDefect>();

                // VehicleNumber is filtered inside the query, and the list is filled while the
                // lock is held.
                TableQuery<VehicleDefect> query = me.Table<VehicleDefect>().Where(each => each.VehicleNumber == tractor);
                retVal.AddRange(query);

                return retVal;
            }

        }

        public static void VehicleDefectsDeleteThru(DateTime before)
        {
            lock (locker)
            {
                // Strictly-before cutoff on TimestampUtcInt across all vehicles.
                const string sql = "DELETE FROM [VehicleDefect] WHERE TimestampUtcInt < ?";
                me.Execute(sql, before.ToFluxTimeInt());
            }
        }

        public static void VehicleDefectsDeleteThru(DateTime before, string tractor)
        {
            lock (locker)
            {
                // Same strictly-before cutoff, limited to one VehicleNumber.
                const string sql = "DELETE FROM [VehicleDefect] WHERE (TimestampUtcInt < ?) AND (VehicleNumber = ?)";
                me.Execute(sql, before.ToFluxTimeInt(), tractor);
            }
        }


        public static void DeleteUnCommittedVehicleDefects(DateTime priorTo)
        {
            lock (locker)
            {
                const string notCommittedLead = "19800101000000";
                const string notCommittedTrail = "28991212000000";
                // Deletes defects stamped before priorTo whose CommittedUtcInt is below
                // notCommittedLead or at or above notCommittedTrail. Defects with a commit value
                // between the two literals stay. The literals are spliced into the SQL text, and
                // only priorTo is bound as a parameter.
                string sql = "DELETE FROM [VehicleDefect] WHERE " +
                    "(CommittedUtcInt < " + notCommittedLead + 
                    " OR CommittedUtcInt >= " + notCommittedTrail + 
                    ") AND TimestampUtcInt < ?";

                me.Execute(sql, priorTo.ToFluxTimeInt());
            }
        }

        #endregion /*VehicleDefects*/

        #region Edit Authorization 2


        public static ELogbook.EditAuthorization2 SaveEditAuthorization(ELogbook.EditAuthorization2 authorization2)
        {
            lock (locker)
            {
                // TimeOfEditUtcInt alone is the key, so a second authorization with the same edit
                // time replaces the first.
                ELogbook.EditAuthorization2 existing = me.Table<ELogbook.EditAuthorization2>().Where(x => x.TimeOfEditUtcInt.Equals(authorization2.TimeOfEditUtcInt)).FirstOrDefault();

                if (existing == null)
                {
                    me.Insert(authorization2);
                }
                else
                {
                    authorization2.Id = existing.Id;
                    me.Update(authorization2);
                }

                return authorization2;
            }
        }

        public static List<ELogbook.EditAuthorization2> GetAllEditAuthorizations()
        {
            lock (locker)
            {
                var retVal = new List<ELogbook.EditAuthorization2>();

                TableQuery<ELogbook.EditAuthorization2> query = me.Table<EditAuthorization2>();
                retVal.AddRange(query);

                return retVal;
            }
        }

        public static List<ELogbook.EditAuthorization2> GetAllEditAuthorizationsForDriver(int driverId)
        {
            lock (locker)
            {
                var retVal = new List<ELogbook.EditAuthorization2>();

                // Returns the authorizations whose CreatorDriverId equals driverId.
                TableQuery<ELogbook.EditAuthorization2> query = me.Table<ELogbook.EditAuthorization2>().Where(each => each.CreatorDriverId == driverId);
                retVal.AddRange(query);

                return retVal;
            }

        }


        public static void EditAuthorizationDeleteThru(DateTime before)
        {
            lock (locker)
            {
                // Deletes authorizations whose edit time is strictly before the cutoff.
                const string sql = "DELETE FROM [EditAuthorization2] WHERE TimeOfEditUtcInt < ?";
                me.Execute(sql, before.ToFluxTimeInt());
            }
        }


        public static void DeleteAllEditAuthorizations()
        {
            lock (locker)
            {
                // Removes every authorization regardless of driver or time. ClearCommittedStuff
                // calls this.
                const string sql = "DELETE FROM [EditAuthorization2] ";
                me.Execute(sql);
            }
        }

        #endregion

        #region SupportingDocument

        public static SupportingDocument SaveSupportingDocument(SupportingDocument doc)
        {
            lock (locker)
            {
                // Keyed on the document's own Guid Id: an unseen Id is inserted and a known one is
                // updated in place.
                SupportingDocument existing = me.Table<SupportingDocument>().Where(x => x.Id.Equals(doc.Id)).FirstOrDefault();

                if (existing == null)
                {
                    me.Insert(doc);
                }
                else
                {
                    doc.Id = existing.Id;
                    me.Update(doc);
                }

                return doc;
            }
        }


        public static SupportingDocument GetSupportingDocumentById(Guid id)
        {
            lock (locker)
            {
                return me.Table<SupportingDocument>().Where(each => each.Id == id).FirstOrDefault();
            }
        }


        public static void DeleteSupportingDocumentById(Guid id)
        {
            lock (locker)
            {
                // Runs as a single DELETE, with the predicate translated to SQL.
                me.Table<SupportingDocument>().Delete(each => each.Id == id);
            }
        }


        public static List<SupportingDocument> GetSupportingDocumentsByDay(int globalDriverId, DateTime startOfDay)
        {
            lock (locker)
            {
                var result = new List<SupportingDocument>();

                // The driver filter runs in SQL, and the day window is checked in memory.
                var query = me.Table<SupportingDocument>().Where(each => each.GlobalDriverId == globalDriverId);
                foreach(var each in query.ToList())
                {
                    // The window runs from startOfDay through one second before the next day.
                    // Example: with startOfDay at midnight, a document at 23:59:59 matches and one
                    // at 23:59:59.5 does not.
                    if(each.TimestampUtc >= startOfDay && each.TimestampUtc <= startOfDay.AddDays(1).AddSeconds(-1))
                    {
                        result.Add(each);
                    }
                }

                return result;
            }
        }


        public static List<SupportingDocument> GetSupportingDocumentsNeedingSubmitted()
        {
            lock (locker)
            {
                var retVal = new List<SupportingDocument>();

                var query = me.Table<SupportingDocument>();
                // A SubmittedUtcInt of 0 marks a document that has not been submitted yet.
                var filtered = query.Where(each => each.SubmittedUtcInt == 0).ToList();
                retVal.AddRange(filtered);

                return retVal;                
            }
        }

        public static List<SupportingDocument> GetSupportingDocumentsSubmittedOlderThan(DateTime olderThan)
        {
            lock (locker)
            {
                var retVal = new List<SupportingDocument>();
                var query = me.Table<SupportingDocument>();

                // Keeps submitted documents (SubmittedUtcInt not 0) whose own TimestampUtc, not
                // their submit time, is at or before olderThan. The time test runs in memory after
                // the SQL filter.
                var filtered = query.Where(each => each.SubmittedUtcInt != 0).ToList();

                foreach (var each in filtered)
                {
                    if(each.TimestampUtc <= olderThan)
                    {
                        retVal.Add(each);
                    }
                }

                return retVal;
            }

        }

        #endregion /*SupportingDocument*/


        #region Vehicle

        public static Vehicle SaveVehicle(Vehicle vehicle)
        {
            lock (locker)
            {
                // Keyed on VehicleId. Update writes the row whose key equals the vehicle's
                // VehicleId.
                Vehicle existing = me.Table<Vehicle>().Where(x => x.VehicleId.Equals(vehicle.VehicleId)).FirstOrDefault();

                if (existing == null)
                {
                    me.Insert(vehicle);
                }
                else
                {
                    vehicle.VehicleId = existing.VehicleId;
                    me.Update(vehicle);
                }

                return vehicle;
            }
        }


        public static Vehicle GetVehicleById(int id)
        {
            lock (locker)
            {
                return me.Table<Vehicle>().Where(each => each.VehicleId == id).FirstOrDefault();
            }
        }


        public static void DeleteVehicleById(int id)
        {
            lock (locker)
            {
                me.Table<Vehicle>().Delete(each => each.VehicleId == id);
            }
        }


        public static List<Vehicle> GetVehiclesByDateRangeWithOnePrior(DateTime from, DateTime to)
        {
            lock (locker)
            {
                // Returns vehicles whose LastJoined lies within the inclusive range from through
                // to.
                var result = me.Table<Vehicle>().Where(each =>
                        each.LastJoined >= from && each.LastJoined <= to
                    ).ToList();

                return result;
            }
        }


        #endregion /*Vehicle*/







        /// <summary>
        /// Builds the list of scout records in a fixed order: duty moments, driver timeline rows,
        /// shared timeline rows, submit receipts, vehicle defects, then edit authorizations. Each
        /// step takes its own lock, so the list is not one consistent snapshot if other threads
        /// write meanwhile.
        /// </summary>
        public static List<string> GetScoutCommitPacket(int driverGlobalId, string tractor, DateTime nowUtc)
        {
            // Takes the duty moments stamped before nowUtc and orders them by TimestampUtc and
            // then LastModified, so moments at the same instant keep their save order. Each is
            // tagged with the driver id in invariant-culture text.
            List<string> retVal = GetUnCommittedDutyMoments(driverGlobalId, nowUtc).OrderBy(each => each.TimestampUtc).ThenBy(each => each.LastModified).ToList().Select(dutyMoment => dutyMoment.ToScoutRecord(driverGlobalId.ToString(CultureInfo.InvariantCulture))).ToList();
            AppHelperBase.Logger.Debug("comm", "To commit:\r\n" + retVal);

            IEnumerable<ELogbook.TimelineValueBase> timeline = LogbookDatabase.TimelineLoadAll(driverGlobalId);
            // TimelineLoadAll(driverGlobalId) also returns shared rows (DriverGlobalId 0). They
            // are dropped here and added once by the next query, so each shared row appears only
            // once. A row passes when its tractor is null, empty or equal to tractor.
            retVal.AddRange(timeline.Where(timelineValue => timelineValue.DriverGlobalId != 0 && (timelineValue.TractorNumber == null || timelineValue.TractorNumber == tractor || timelineValue.TractorNumber == string.Empty)).Select(timelineValue => timelineValue.ToScoutRecord()));

            timeline = LogbookDatabase.TimelineLoadAll(0);
            // Shared rows only, with the same tractor filter.
            retVal.AddRange(timeline.Where(timelineValue => timelineValue.TractorNumber == null || timelineValue.TractorNumber == tractor || timelineValue.TractorNumber == string.Empty).Select(timelineValue => timelineValue.ToScoutRecord()));

            // Includes only the receipts whose TractorNumber equals tractor.
            IEnumerable<string> submits = LogbookDatabase.GetAllSubmitReceipts().Where(submitValue => submitValue.TractorNumber == tractor).Select(submitValue => submitValue.ToScoutRecord());
            retVal.AddRange(submits);

            List<VehicleDefect> defect = LogbookDatabase.GetAllVehicleDefectsForTractor(tractor);
            // Defects are already filtered by tractor in SQL, and the Where repeats the same test
            // in memory.
            retVal.AddRange(defect.Where(defectValue => defectValue.VehicleNumber == tractor).Select(defectValue => defectValue.ToScoutRecord()));

            List<EditAuthorization2> authorization2S = LogbookDatabase.GetAllEditAuthorizations();
            // Every stored edit authorization is included regardless of driver or tractor, which
            // matches the unconditional delete in ClearCommittedStuff.
            retVal.AddRange(authorization2S.Select(authorizations => authorizations.ToScoutRecord()));

            return retVal;
        }


        /// <summary>
        /// Deletes rows of the kinds GetScoutCommitPacket gathers, with mixed cutoffs: duty
        /// moments, receipts and defects strictly before commitAsOf, timeline rows at or before it
        /// (shared and tractor-less ones included), and every edit authorization. Passing the same
        /// nowUtc used for the packet makes the duty-moment delete match the packet. Each call
        /// locks separately, so the steps are not atomic, and a failure midway leaves the later
        /// kinds in place.
        /// </summary>
        public static void ClearCommittedStuff(int activeDriverId, string tractor, DateTime commitAsOf)
        {
            LogbookDatabase.DeleteUnCommitedDutyMoments(activeDriverId, commitAsOf);
            LogbookDatabase.TimelineDeleteThru(commitAsOf, activeDriverId, tractor);
            LogbookDatabase.SubmitReceiptDeleteThru(commitAsOf, tractor);
            LogbookDatabase.VehicleDefectsDeleteThru(commitAsOf, tractor);
            LogbookDatabase.DeleteAllEditAuthorizations();
        }
    }
}
