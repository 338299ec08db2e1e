/*
 * Builds and holds the list of jurisdiction rule sets. Construction fills the list in a fixed
 * order: first the built-in default records, then the default XML set, then an optional custom
 * file, which is either a versioned text file that may be upgraded first or an XML file. Last, it
 * sets each entry's active flag from the sticky disabled list. While loading it tracks the largest
 * MinFullRestSize seen. Lookups resolve a name to the version in effect at a timestamp, and
 * SaveToFile writes back only which names are disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using PrireTo.Audit;

namespace PrireTo.Audit
{
    public class TJurisdictions : TObjectList, IDisposable
    {
        #region "class vars and protected method definitions"

        /// <summary>
        /// Path given to the constructor; an empty string means no custom file is read.
        /// </summary>
        protected string FFilename;
        /// <summary>
        /// Largest MinFullRestSize among entries added through AddRecord or either
        /// LoadJurisdictionsFromXml overload; it starts at 0 and is not recomputed when SetItem
        /// replaces an entry.
        /// </summary>
        protected int FLargestMinFullRestSize;

        /// <summary>
        /// Shared by both constructors. The order matters: the built-in and default XML entries
        /// must be present before the custom file loads, because AddRecord renames file records
        /// that clash with them and UpgradeJurisFile passes this list as the master set. Hidden
        /// flags are applied last so that custom entries receive them too.
        /// </summary>
        protected void DoCreate(string aFilename)
        {
            OwnsObjects = true;
            this.FFilename = aFilename;
            this.FLargestMinFullRestSize = 0;
            int i, fLargestMinFullRestSize, n;
            string Result;
            #region DefaultJurisdictions
            // Walks the 25 default records (indexes 0 to 24); IsValidRecord drops blank ones and
            // those starting with '!'.
            for (n = 24, i = 0; i <= n; ++i)
            {
                if (IsValidRecord(__Global.cDefaultJurisdictions[i]))
                    AddRecord(__Global.cDefaultJurisdictions[i], false);
            }
            LoadJurisdictionsFromXml();
            #endregion
            #region  if exists
            // A missing file is not an error; the list then holds only the built-in and default
            // XML entries.
            if (FFilename != "" && __Global.FileExists(FFilename))
            {
                string s = FFilename;
                int FVersion;
                var tempItem = s;
                if (tempItem != null)
                    FVersion = tempItem.Length;
                else
                {
                    FVersion = 0;
                }
                // FVersion briefly holds the length of the file name; below it is replaced by the
                // version read from the file.
                n = FVersion;
                // Requires at least five characters with a dot fourth from the end. For example,
                // 'juris.txt' has length 9 and '.' at index 5, which gives '.txt'. UpperCase makes
                // the extension test case-insensitive.
                if (n >= 5 && FFilename[n - 4] == '.')
                {
                    Result = new string(FFilename[n - 4], 1) + new string(FFilename[n - 3], 1) + new string(FFilename[n - 2], 1) + new string(FFilename[n - 1], 1);
                    if (__Global.UpperCase(Result) == ".TXT")
                    {
                        // The CSV loader accepts only version 20061025. A higher version is
                        // refused, and a lower one is upgraded and then read again from the same
                        // path. If the version still differs, loading stops with an error that
                        // reports the version first read.
                        FVersion = FileVersion(FFilename);
                        if (FVersion > 20061025)
                            throw new EJurisError("juris.txt is for a newer version of the application. Please update your software.");
                        else if (FVersion < 20061025)
                            UpgradeJurisFile(FFilename, FVersion);
                        if (FileVersion(FFilename) == 20061025)
                            LoadCustomJurisdictionFromCSV(FFilename);
                        else throw new EJurisError("Unable to upgrade juris.txt from " + __Global.IntToStr(FVersion) + " to " + __Global.IntToStr(20061025));
                    }
                    else if (__Global.UpperCase(Result) == ".XML")
                        LoadJurisdictionsFromXml(FFilename);
                }
            }
            #endregion

            // Runs after every source is loaded, so entries from the custom file also get their
            // Active flag.
            DisableHiddenJurisdictions();
        }

        /// <summary>
        /// Loads the default XML set through the DAO's FindAll with no arguments.
        /// </summary>
        void LoadJurisdictionsFromXml()
        {
            LoadJurisdictionsFromXml("");
        }

        /// <summary>
        /// With an empty name, every DAO entry is added unchanged. With a file name, each entry
        /// gets revision 'Custom' and is added only if its name, in any revision and compared
        /// case-insensitively, is not in customJurisdictions. That list comes from the
        /// parameterless constructor and so holds the built-in and default XML entries, which means
        /// custom XML entries never duplicate those names.
        /// </summary>
        void LoadJurisdictionsFromXml(string aFilename)
        {
            int i;
            TJurisdictionDao Dao = new TJurisdictionDaoXml();
            if (aFilename == "")
            {
                TObjectList jurisList = Dao.FindAll();
                for (i = 0; i <= jurisList.Count - 1; ++i)
                {
                    TJurisdiction juris = jurisList[i] as TJurisdiction;
                    juris.Jurisdictions = this;
                    Add(juris);
                    if (juris.MinFullRestSize > FLargestMinFullRestSize)
                        FLargestMinFullRestSize = juris.MinFullRestSize;
                }
            }
            else
            {
                TObjectList jurisList = Dao.FindAll(aFilename);
                // Used only for the name check, and released in the finally block even if reading
                // an entry throws.
                TJurisdictions customJurisdictions = new TJurisdictions();
                try
                {
                    for (i = 0; i <= jurisList.Count - 1; ++i)
                    {
                        TJurisdiction juris = jurisList[i] as TJurisdiction;
                        if (!customJurisdictions.DuplicateExists(juris.Name))
                        {
                            juris.RevisionName = "Custom";
                            juris.Jurisdictions = this;
                            Add(juris);
                            if (juris.MinFullRestSize > FLargestMinFullRestSize)
                                FLargestMinFullRestSize = juris.MinFullRestSize;
                        }
                    }
                }
                finally
                {
                    customJurisdictions.Free();
                }
            }
        }

        /// <summary>
        /// Parses one CSV record through the ConfigString setter. A record from a file whose name
        /// and revision already exist gets 'My' prepended: a custom 'BC' next to a built-in 'BC' of
        /// the same revision becomes 'MyBC'. Built-in records are added unchanged.
        /// </summary>
        protected void AddRecord(string stringRecord, bool isFromFile)
        {
            TJurisdiction _jurisdiction = new TJurisdiction();
            _jurisdiction.ConfigString = stringRecord;
            _jurisdiction.Jurisdictions = this;
            if (isFromFile && DuplicateExists(_jurisdiction.Name, _jurisdiction.RevisionName))
                _jurisdiction.Name = "My" + _jurisdiction.Name;
            Add(_jurisdiction);
            if (_jurisdiction.MinFullRestSize > FLargestMinFullRestSize)
                FLargestMinFullRestSize = _jurisdiction.MinFullRestSize;
        }

        /// <summary>
        /// Sets Active on every entry, so all versions of a name on the sticky disabled list become
        /// inactive.
        /// </summary>
        protected void DisableHiddenJurisdictions()
        {
            int i;
            TStickyDisabledJurisdictionList DisabledList = new TStickyDisabledJurisdictionList();
            for (i = 0; i <= this.Count - 1; ++i)
            {
                this[i].Active = DisabledList.IsActive(this[i].Name);
            }
        }

        /// <summary>
        /// Replaces the contents of sl with every line of the file, in order.
        /// </summary>
        protected void FileToStringList(string aFilename, ref TStringList sl)
        {
            TextFile f = new TextFile();
            DelphiString s = null;
            __Global.AssignFile(ref f, aFilename);
            __Global.Reset(ref f, FileAccess.Read);
            sl.Clear();
            while (!__Global.EOF(ref f))
            {
                __Global.ReadLn(ref f, ref s);
                sl.Add(s);
            }
            __Global.CloseFile(ref f);
        }

        /// <summary>
        /// Returns the 8 characters after the first line that begins with '!VER'; for example,
        /// '!VER20061025' gives 20061025. A file without such a line, or with a non-numeric value,
        /// counts as version 20031101. That is below the current version, so such a file goes
        /// through the upgrade.
        /// </summary>
        protected int FileVersion(string aFilename)
        {
            int i, fileVersion;
            string vers;
            TStringList sl = new TStringList();
            FileToStringList(aFilename, ref sl);
            i = 0;
            vers = "";
            while (vers == "" && i < sl.Count)
            {
                if (__Global.Copy(sl[i], 1, 4) == "!VER")
                    vers = __Global.Copy(sl[i], 5, 8);
                ++i;
            }
            if (vers != "")
            {
                if (!__Global.TryStrToInt(vers, out fileVersion))
                    fileVersion = 20031101;
            }
            else fileVersion = 20031101;
            return fileVersion;
        }

        /// <summary>
        /// Blank lines and lines starting with '!', such as the version line, are not records.
        /// </summary>
        protected bool IsValidRecord(string rec)
        {
            return __Global.Trim(rec) != "" && __Global.Copy(rec, 1, 1) != "!";
        }

        /// <summary>
        ///*
        ///juris.txt is a CSV file
        /// </summary>
        /// <param name="aFilename"></param>
        protected void LoadCustomJurisdictionFromCSV(string aFilename)
        {
            // Any failure while reading or parsing is rethrown as EJurisError carrying the file
            // name and the original message; the original exception object is not attached.
            if (__Global.FileExists(Filename))
            {
                try
                {
                    int i;
                    TStringList sl = new TStringList();
                    FileToStringList(aFilename, ref sl);
                    for (i = 0; i <= sl.Count - 1; ++i)
                    {
                        if (IsValidRecord(sl[i]))
                            AddRecord(sl[i], true);
                    }
                }
                catch (Exception e)
                {
                    throw new EJurisError("Error in jurisdiction file: " + Filename + " " + e.Message);
                }
            }
        }

        /// <summary>
        /// Hands this list to the upgrader as the master set, which is why DoCreate loads the
        /// built-in and XML entries first; the version is passed as its decimal string.
        /// </summary>
        protected void UpgradeJurisFile(string aFilename, int fromVersion)
        {
            TJurisdictionUpgrader upgrader = new TJurisdictionUpgrader();
            upgrader.SetMasterJurisdictions(this);
            upgrader.UpgradeFrom(aFilename, __Global.IntToStr(fromVersion));
        }

        #endregion "class vars and protected method definitions"


        #region "dispose methods"
        protected Boolean disposed = false;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposed)
            {
                if (disposing)
                {

                }
            }
        }
        #endregion "dispose methods"


        /// <summary>
        /// Loads only the built-in and default XML entries; the sticky disabled list is still
        /// applied.
        /// </summary>
        public TJurisdictions()
        {
            this.disposed = false;
            DoCreate("");
        }

        public TJurisdictions(string aFilename)
        {
            DoCreate(aFilename);
        }

        /// <summary>
        /// The as-cast yields null rather than throwing when the stored item is not a
        /// TJurisdiction.
        /// </summary>
        public TJurisdiction GetItem(int index)
        {
            return base[index] as TJurisdiction;
        }

        public void SetItem(int index, TJurisdiction value)
        {
            base[index] = value;
        }

        /// <summary>
        /// Matches a name in any revision.
        /// </summary>
        public bool DuplicateExists(string aName)
        {
            return DuplicateExists(aName, "ignore");
        }

        /// <summary>
        /// Names are compared case-insensitively and revisions exactly. Passing the revision string
        /// 'ignore' matches every revision.
        /// </summary>
        public bool DuplicateExists(string aName, string aRevisionName)
        {
            int i;
            bool Result = false;
            for (i = 0; i <= this.Count - 1; ++i)
            {
                if (__Global.UpperCase(this[i].Name) == __Global.UpperCase(aName))
                {
                    if (aRevisionName == "ignore" || this[i].RevisionName == aRevisionName)
                        Result = true;
                }
            }
            return Result;
        }

        /// <summary>
        /// Resolves against the current time, so the result is the version in effect now.
        /// </summary>
        public TJurisdiction FindByName(string aName)
        {
            return FindByNameAndEffectiveDate(aName, __Global.Now());
        }

        public TJurisdiction FindByNameAndEffectiveDate(string aName, DateTime aEffectiveDate)
        {
            return FindByNameAndEffectiveDate(aName, __Global.TimestampSysToEs(aEffectiveDate));
        }

        /// <summary>
        /// An exact FullName match (case-insensitive) ends the search and wins outright. Otherwise,
        /// among entries whose Name matches and whose EffectiveTimestamp is at or before
        /// aEffectiveDate, the latest wins, and a tie keeps the earlier index. Example: versions
        /// effective at 100 and 200 give the first for 150 and the second for 250, while 50 throws
        /// EJurisError. Passing int.MaxValue turns Name matching off, so only full names are found.
        /// </summary>
        public TJurisdiction FindByNameAndEffectiveDate(string aName, int aEffectiveDate)
        {
            int i;
            bool isFullName = false;
            int latestEffectiveInd = -1;
            i = 0;
            while (!isFullName && i < this.Count)
            {
                if (__Global.UpperCase(aName) == __Global.UpperCase(this[i].FullName))
                {
                    isFullName = true;
                    latestEffectiveInd = i;
                }
                else if (aEffectiveDate != int.MaxValue && __Global.UpperCase(aName) == __Global.UpperCase(this[i].Name) && aEffectiveDate >= this[i].EffectiveTimestamp)
                    if (latestEffectiveInd >= 0 && this[latestEffectiveInd].EffectiveTimestamp < this[i].EffectiveTimestamp)
                        latestEffectiveInd = i;
                    else if (latestEffectiveInd == -1)
                        latestEffectiveInd = i;
                ++i;
            }
            if (!isFullName && latestEffectiveInd == -1)
                throw new EJurisError("Jurisdiction \"" + aName + "\" not found.");
            return this[latestEffectiveInd];
        }

        /* Returns a list of the jurisdictions showing the current active jurisdictions
        */
        public void FindUniquePrimaryJurisdictionIndexes(ref TJurisdictions indexList)
        {
            int i;
            indexList.Clear();
            // Turned off because the entries added here are the same objects this list already
            // holds.
            indexList.OwnsObjects = false;
            for (i = 0; i <= Count - 1; ++i)
            {
                // Adds one entry per distinct name (case-insensitive), each resolved by FindByName
                // to the version effective now; a name with no version effective yet makes this
                // throw EJurisError.
                if (!indexList.DuplicateExists(this[i].Name))
                    indexList.Add(FindByName(this[i].Name));
            }
        }

        /// <summary>
        /// Returns true without a lookup when the full names already match. Otherwise it resolves
        /// testJurName at testTimestamp and compares full names, so an unknown name raises
        /// EJurisError instead of returning false.
        /// </summary>
        public bool IsSameJurisdiction(TJurisdiction aJur, string testJurName, int testTimestamp)
        {
            TJurisdiction j;
            bool Result = true;
            if (aJur.FullName != testJurName)
            {
                j = FindByNameAndEffectiveDate(testJurName, testTimestamp);
                Result = j.FullName == aJur.FullName;
            }
            return Result;
        }

        /// <summary>
        /// Writes only the disabled list, not the jurisdictions. For each name, the version in
        /// effect now decides whether the name is removed from or added to the sticky list, and the
        /// list is then saved.
        /// </summary>
        public void SaveToFile()
        {
            int i;
            TStickyDisabledJurisdictionList AList;
            // A freshly built list already holds the default entries;
            // FindUniquePrimaryJurisdictionIndexes clears it before filling it.
            TJurisdictions uniqeList = new TJurisdictions();
            uniqeList.Clear();
            FindUniquePrimaryJurisdictionIndexes(ref uniqeList);

            AList = new TStickyDisabledJurisdictionList();
            for (i = 0; i <= uniqeList.Count - 1; ++i)
            {
                if (uniqeList[i].Active)
                    AList.Remove(uniqeList[i].Name);
                else AList.Add(uniqeList[i].Name);
            }
            AList.SaveDisabledList();
        }

        #region "properties"
        public string Filename
        {
            get
            {
                return FFilename;
            }
        }

        /// <summary>
        /// Exposed as Items to other .NET languages; both accessors go through GetItem and SetItem.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Items")]
        public TJurisdiction this[int index]
        {
            get
            {
                return GetItem(index);
            }
            set
            {
                SetItem(index, value);
            }
        }

        public int LargestMinFullRestSize
        {
            get
            {
                return FLargestMinFullRestSize;
            }
        }
        #endregion "properties"

        #region "metaclass methods"
        /// <summary>
        /// Singleton factory that reports the runtime type and builds instances, with an extra
        /// overload that takes the custom file name.
        /// </summary>
        public new class MetaClass : TObjectList.MetaClass
        {
            internal static readonly MetaClass fInstance = new MetaClass();

            public MetaClass()
            {
            }

            public static MetaClass Instance
            {
                get
                {
                    return fInstance;
                }
            }

            public override Type ActualType
            {
                get
                {
                    return typeof(TJurisdictions);
                }
            }

            public override object @new()
            {
                return new TJurisdictions();
            }
            public object @new(string aFilename)
            {
                return new TJurisdictions(aFilename);
            }
        };

        public override TObjectList.MetaClass GetMetaClass()
        {
            return TJurisdictions.MetaClass.fInstance;
        }
        #endregion "metaclass methods"
    }
}
