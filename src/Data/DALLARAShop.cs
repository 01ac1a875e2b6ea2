/*
 * LINQ to SQL entity for one row of dbo.DALLARAShop, with config helpers added at the end. Each
 * mapped property raises change notifications around its write, and an EntitySet holds the shop's
 * DALLARAShopTable children. ExportTables and ImportTables build deferred queries against the
 * global Program.gDBContext. Other helpers parse the comma-separated multishop list, cache config
 * objects fetched by ShopCode, and gather validation errors into a caller-supplied collection
 * rather than throwing.
 */
#pragma warning disable 1591

namespace VelriRia.Data
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.DALLARAShop")]
	public class DALLARAShop : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name, passed on every PropertyChanging raise,
		/// so listeners are not told which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _DALLARAShopID;

		private string _ShopCode;

		private string _ShopName;

		private string _InboxPath;

		private string _OutboxPath;

		private System.DateTime _RecordTimeStamp;

		private System.Data.Linq.Binary _RecordID;

		private bool _HasPsvFile;

		private string _PsvFileImportPath;

		private bool _IsMultishop;

		private string _MultishopCodeList;

		private string _EPoSCode;

		/// <summary>
		/// Child rows linked through DALLARAShopID; the attach and detach callbacks wired in the
		/// constructor keep each child's DALLARAShop reference in step with membership of this set.
		/// </summary>
		private EntitySet<DALLARAShopTable> _DALLARAShopTables;
		/// <summary>
		/// Name strings for the shop's properties, including ExportTables and ImportTables, which
		/// are computed queries and not mapped columns.
		/// </summary>
		public const string FIELD_DALLARASHOPID = "DALLARAShopID";
		public const string FIELD_SHOPCODE = "ShopCode";
		public const string FIELD_SHOPNAME = "ShopName";
		public const string FIELD_EPOSCODE = "EPoSCode";
		public const string FIELD_INBOXPATH= "InboxPath";
		public const string FIELD_OUTBOXPATH = "OutboxPath";
		public const string FIELD_RECORDTIMESTAMP = "RecordTimeStamp";
		public const string FIELD_ExportTables = "ExportTables";
		public const string FIELD_ImportTables = "ImportTables";
		public const string FIELD_HasPsvFile = "HasPsvFile";
		public const string FIELD_PsvFileImportPath = "PsvFileImportPath";
		public const string FIELD_IsMultishop = "IsMultishop";
		public const string FIELD_MultishopCodeList = "MultishopCodeList";
		/// <summary>
		/// Cached on first read of CBEConfig or RSConfig and never cleared, so a later ShopCode
		/// change does not refetch them.
		/// </summary>
		private VelriRia.ObjectStore.CBEGetConfig _cbeConfig;
		private VelriRia.ObjectStore.RSGetConfig _rsConfig;
		public DALLARAShop()
		{
			this._DALLARAShopTables = new EntitySet<DALLARAShopTable>(new Action<DALLARAShopTable>(this.attach_DALLARAShopTables), new Action<DALLARAShopTable>(this.detach_DALLARAShopTables));
		}
		
		/// <summary>
		/// Identity primary key produced by the database; AutoSync.OnInsert copies the generated
		/// value back into this property after the insert is submitted, so it reads 0 before then.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DALLARAShopID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true, UpdateCheck=UpdateCheck.Never)]
		public int DALLARAShopID
		{
			get
			{
				return this._DALLARAShopID;
			}
			set
			{
				// Each setter follows this pattern: when the value is unchanged, no events fire.
				// Otherwise Changing is raised before the write and Changed after it, so a change
				// tracker can snapshot the old state first.
				if ((this._DALLARAShopID != value))
				{
					this.SendPropertyChanging();
					this._DALLARAShopID = value;
					this.SendPropertyChanged("DALLARAShopID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShopCode", DbType="VarChar(10) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ShopCode
		{
			get
			{
				return this._ShopCode;
			}
			set
			{
				if ((this._ShopCode != value))
				{
					this.SendPropertyChanging();
					this._ShopCode = value;
					this.SendPropertyChanged("ShopCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShopName", DbType="VarChar(50) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ShopName
		{
			get
			{
				return this._ShopName;
			}
			set
			{
				if ((this._ShopName != value))
				{
					this.SendPropertyChanging();
					this._ShopName = value;
					this.SendPropertyChanged("ShopName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InboxPath", DbType="VarChar(255) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string InboxPath
		{
			get
			{
				return this._InboxPath;
			}
			set
			{
				if ((this._InboxPath != value))
				{
					this.SendPropertyChanging();
					this._InboxPath = value;
					this.SendPropertyChanged("InboxPath");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OutboxPath", DbType="VarChar(255) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string OutboxPath
		{
			get
			{
				return this._OutboxPath;
			}
			set
			{
				if ((this._OutboxPath != value))
				{
					this.SendPropertyChanging();
					this._OutboxPath = value;
					this.SendPropertyChanged("OutboxPath");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RecordTimeStamp", DbType="DateTime NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.DateTime RecordTimeStamp
		{
			get
			{
				return this._RecordTimeStamp;
			}
			set
			{
				if ((this._RecordTimeStamp != value))
				{
					this.SendPropertyChanging();
					this._RecordTimeStamp = value;
					this.SendPropertyChanged("RecordTimeStamp");
				}
			}
		}
		
		/// <summary>
		/// Rowversion column marked IsVersion; with every other column set to UpdateCheck.Never, it
		/// is the only value compared for optimistic concurrency on update. AutoSync.Always
		/// refreshes it after both insert and update.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RecordID", AutoSync=AutoSync.Always, DbType="rowversion NOT NULL", CanBeNull=false, IsDbGenerated=true, IsVersion=true, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary RecordID
		{
			get
			{
				return this._RecordID;
			}
			set
			{
				if ((this._RecordID != value))
				{
					this.SendPropertyChanging();
					this._RecordID = value;
					this.SendPropertyChanged("RecordID");
				}
			}
		}
	
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HasPsvFile", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public bool HasPsvFile
		{
			get
			{
				return this._HasPsvFile;
			}
			set
			{
				if ((this._HasPsvFile != value))
				{
					this.SendPropertyChanging();
					this._HasPsvFile = value;
					this.SendPropertyChanged("HasPsvFile");
				}
			}
		}
		
		/// <summary>
		/// Nullable, unlike the inbox and outbox paths, because it is only checked when HasPsvFile
		/// is true.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PsvFileImportPath", DbType="VarChar(500)", UpdateCheck=UpdateCheck.Never)]
		public string PsvFileImportPath
		{
			get
			{
				return this._PsvFileImportPath;
			}
			set
			{
				if ((this._PsvFileImportPath != value))
				{
					this.SendPropertyChanging();
					this._PsvFileImportPath = value;
					this.SendPropertyChanged("PsvFileImportPath");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsMultishop", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public bool IsMultishop
		{
			get
			{
				return this._IsMultishop;
			}
			set
			{
				if ((this._IsMultishop != value))
				{
					this.SendPropertyChanging();
					this._IsMultishop = value;
					this.SendPropertyChanged("IsMultishop");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MultishopCodeList", DbType="VarChar(500)", UpdateCheck=UpdateCheck.Never)]
		public string MultishopCodeList
		{
			get
			{
				return this._MultishopCodeList;
			}
			set
			{
				if ((this._MultishopCodeList != value))
				{
					this.SendPropertyChanging();
					this._MultishopCodeList = value;
					this.SendPropertyChanged("MultishopCodeList");
				}
			}
		}
	
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EPoSCode", DbType="VarChar(20)", UpdateCheck=UpdateCheck.Never)]
		public string EPoSCode
		{
			get
			{
				return this._EPoSCode;
			}
			set
			{
				if ((this._EPoSCode != value))
				{
					this.SendPropertyChanging();
					this._EPoSCode = value;
					this.SendPropertyChanged("EPoSCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="DALLARAShop_DALLARAShopTable", Storage="_DALLARAShopTables", ThisKey="DALLARAShopID", OtherKey="DALLARAShopID")]
		public EntitySet<DALLARAShopTable> DALLARAShopTables
		{
			get
			{
				return this._DALLARAShopTables;
			}
			set
			{
				// Assign replaces the set's contents rather than the set object, so the detach and
				// attach callbacks still run for the removed and added children.
				this._DALLARAShopTables.Assign(value);
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Uses the shared empty-name args, so one handler covers every property.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Raises Changing on the parent first, then points the child's back-reference at this
		/// shop.
		/// </summary>
		private void attach_DALLARAShopTables(DALLARAShopTable entity)
		{
			this.SendPropertyChanging();
			entity.DALLARAShop = this;
		}
		
		private void detach_DALLARAShopTables(DALLARAShopTable entity)
		{
			this.SendPropertyChanging();
			entity.DALLARAShop = null;
		}
		#region config

		public bool IsNewRecord
        {
			// RecordID is only filled from the database after an insert, so a null value marks an
			// entity that has not yet been saved.
			get { return RecordID == null; }
		}
        public IQueryable<DALLARAShopTable> ExportTables
        {
            // Deferred query over the global context, not the DALLARAShopTables set, so it
            // reflects stored rows only and runs each time it is enumerated; for an unsaved shop
            // it filters on ID 0.
            get { return from t in Program.gDBContext.DALLARAShopTables where t.AllowExport == true && t.DALLARAShopID == this.DALLARAShopID select t; }
        }
        public IQueryable<DALLARAShopTable> ImportTables
        {
            get { return from t in Program.gDBContext.DALLARAShopTables where t.AllowImport == true && t.DALLARAShopID == this.DALLARAShopID select t; }
        }
        public List<string> MultiShopCodes
        {
            get
            {
                if (string.IsNullOrEmpty(this.MultishopCodeList))
                    return new List<string>();
                else
                {
                    // Splits on commas and trims each part, e.g. " A, b ,C" gives ["A","b","C"].
                    // Empty parts are kept, so "A,,B" gives ["A","","B"]. A new list is built on
                    // every read.
                    return this.MultishopCodeList.Trim().Split(',').Select(p => p.Trim()).ToList();
                }
            }
        }
        public string MultiShopCodeSQLList
        {
            get
            {
                // Each MultiShopCodes access reparses the list. Codes are single-quoted with
                // embedded quotes doubled for SQL, e.g. A and O'B give 'A','O''B'.
                if (MultiShopCodes.Count == 0)
                    return string.Empty;

                if (MultiShopCodes.Count == 1)
                    return string.Format("'{0}'", MultiShopCodes[0].Replace("'", "''"));

                string codes = string.Empty;
                foreach(string s in MultiShopCodes)
                {
                    codes = codes + string.Format("'{0}',", s.Replace("'", "''"));
                }
                // Removes the trailing comma left by the loop; the single-code branch above yields
                // the same text as this loop would.
                return codes.Trim(',');
            }
        }
        /// <summary>
        /// Compares case-insensitively against the trimmed argument; list entries are already
        /// trimmed by MultiShopCodes. A null shopCode throws NullReferenceException, and an empty
        /// list returns false.
        /// </summary>
        public bool MultiShopCodeExists(string shopCode)
        {
            foreach (string s in MultiShopCodes)
                if (s.ToLower() == shopCode.Trim().ToLower())
                    return true;

            return false;
        }
        public VelriRia.ObjectStore.CBEGetConfig CBEConfig
		{
			get
			{
				// Fetched only when the cache is null, so a fetch that returns null is repeated on
				// the next read.
				if (this._cbeConfig == null)
					this._cbeConfig = VelriRia.ObjectStore.CBEGetConfigs.Fetch(this.ShopCode);

				return this._cbeConfig;
			}
		}
		public VelriRia.ObjectStore.RSGetConfig RSConfig
		{
			get
			{
				if (this._rsConfig == null)
					this._rsConfig = VelriRia.ObjectStore.RSGetConfigs.Fetch(this.ShopCode);

				return this._rsConfig;
			}
		}
		/// <summary>
		/// Appends each problem found, labeled "Shop: &lt;code&gt;", and never stops early, so one
		/// call can report several errors.
		/// </summary>
		internal void ValidateSettings(ValidationErrorCollection errors)
		{
			if (String.IsNullOrEmpty(this.ShopCode))
				errors.Add(new ValidationError(String.Format("Shop: {0}", this.ShopCode), "Shop Code", VelriRia.Properties.Resources.ErrorMessage_EmptyValue));

			if (String.IsNullOrEmpty(this.ShopName))
				errors.Add(new ValidationError(String.Format("Shop: {0}", this.ShopCode), "Shop Name", VelriRia.Properties.Resources.ErrorMessage_EmptyValue));

			// The code list is required only for multishop shops when the application runs in the
			// HeadOffice environment.
			if (this.IsMultishop && VelriRia.Component.AppEnvironment == ApplicationEnvironmentEnum.HeadOffice && this.MultiShopCodes.Count==0)
				errors.Add(new ValidationError(String.Format("Shop: {0}", this.ShopCode), "Shop Code List", VelriRia.Properties.Resources.ErrorMessage_EmptyValue));

			this.ValidateSettingFolder(errors, "Inbox Path", this.InboxPath);
			this.ValidateSettingFolder(errors, "Outbox Path", this.OutboxPath);

			// Paths count as equal after trimming and lowercasing, e.g. "C:\In " and "c:\in";
			// skipped when either is empty.
			if(!string.IsNullOrEmpty(this.InboxPath) && !string.IsNullOrEmpty(this.OutboxPath)
				&& this.InboxPath.Trim().ToLower()==this.OutboxPath.Trim().ToLower())
				errors.Add(new ValidationError(String.Format("Shop: {0}", this.ShopCode), "Inbox Path and Outbox Path", "The Inbox and Outbox paths CANNOT be the same!!!"));

			// Only this path passes doNotCreate as true; the inbox and outbox go through the
			// overload that passes false.
			if(this.HasPsvFile)
				this.ValidateSettingFolder(errors, "Psv Import Path", this.PsvFileImportPath, true);

		}
		private void ValidateSettingFolder(ValidationErrorCollection errors, string pathName, string path)
		{
			this.ValidateSettingFolder(errors, pathName, path, false);
		}
		private void ValidateSettingFolder(ValidationErrorCollection errors, string pathName, string path, bool doNotCreate)
		{
			try
			{
				// Any exception thrown here becomes a validation error carrying its message, so
				// validation of the remaining settings continues.
				FTPService.ValidateLocalFolder(path, doNotCreate);
			}
			catch (Exception ex)
			{
				errors.Add(new ValidationError(String.Format("Shop: {0}", this.ShopCode), pathName, ex.Message));
			}
		}

		#endregion
	}
}
#pragma warning restore 1591
