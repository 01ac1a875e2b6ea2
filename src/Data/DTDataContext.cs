/*
 * Typed LINQ to SQL context over the configuration tables. On top of the tables it adds cached
 * access to the settings row and the FTP account, a dirty check, and validation before saving.
 * Settings and FTPAccount are loaded once per context and then reused, so edits made through those
 * objects are the ones SubmitChanges saves.
 */
#pragma warning disable 1591

namespace VelriRia.Data
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Linq;
	using System;

	#region DataContext
	
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="ConnectDT")]
	public partial class DTDataContext : System.Data.Linq.DataContext
	{
		/// <summary>
		/// A single static attribute mapping source shared by every instance.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

		private DALLARASetting _settings;

		private FTPAccount _ftpAccount;

		private ValidationErrorCollection _validationErrors = new ValidationErrorCollection();

		#region Constructor
		
		public DTDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		#endregion

		public System.Data.Linq.Table<DALLARASetting> DALLARASettings
		{
			get
			{
				return this.GetTable<DALLARASetting>();
			}
		}
		
		public System.Data.Linq.Table<DALLARAShop> DALLARAShops
		{
			get
			{
				return this.GetTable<DALLARAShop>();
			}
		}
		
		public System.Data.Linq.Table<DALLARAShopTable> DALLARAShopTables
		{
			get
			{
				return this.GetTable<DALLARAShopTable>();
			}
		}
		
		public System.Data.Linq.Table<DALLARATable> DALLARATables
		{
			get
			{
				return this.GetTable<DALLARATable>();
			}
		}
		
		public System.Data.Linq.Table<FTPAccount> FTPAccounts
		{
			get
			{
				return this.GetTable<FTPAccount>();
			}
		}

		#region settings

		/// <summary>
		/// The general settings: the one row of DALLARASetting.
		/// </summary>
		public DALLARASetting Settings
		{
			get
			{
				// First throws when the table is empty; when there are several rows, the ordering
				// picks the one with the lowest ID.
				if (this._settings == null)
					this._settings = this.DALLARASettings.OrderBy(s => s.DALLARASettingID).First();

				return this._settings;
			}
		}

		/// <summary>
		/// The FTP account of this installation: the one row of FTPAccount.
		/// </summary>
		public FTPAccount FTPAccount
		{
			get
			{
				if (this._ftpAccount == null)
					this._ftpAccount = this.FTPAccounts.OrderBy(a => a.FTPAccountID).First();

				return this._ftpAccount;
			}
		}

		public DALLARAShop FirstShop
		{
			get
			{
				// Not cached, and null when no shop exists.
				return this.DALLARAShops.OrderBy(s => s.DALLARAShopID).FirstOrDefault();
			}
		}

		public ValidationErrorCollection ValidationErrors
		{
			get { return this._validationErrors; }
		}

		public bool IsDirty
		{
			get
			{
				// True when any insert, update or delete is pending.
				ChangeSet changes = this.GetChangeSet();
				return changes.Inserts.Count + changes.Updates.Count + changes.Deletes.Count > 0;
			}
		}

		/// <summary>
		/// True once the general settings that every run needs have been saved.
		/// </summary>
		public bool IsParametersSet()
		{
			// Queries the table instead of reading the _settings field.
			DALLARASetting saved = this.DALLARASettings.OrderBy(s => s.DALLARASettingID).First();
			return saved.AppEnvironment != ApplicationEnvironmentEnum.None
				&& !String.IsNullOrEmpty(saved.LogPath)
				&& !String.IsNullOrEmpty(saved.ArchivePath)
				&& !String.IsNullOrEmpty(saved.ErrorPath);
		}

		/// <summary>
		/// Validates the settings and the shops, and saves every change when they are valid.
		/// </summary>
		/// <returns>false when a setting is not valid: see ValidationErrors</returns>
		public bool SaveDataContext()
		{
			// A new collection on each call, so errors from an earlier save are dropped.
			this._validationErrors = new ValidationErrorCollection();

			this.Settings.ValidateSettings(this._validationErrors);

			// The query returns shops already saved in the database; shops pending insertion come
			// from the change set, and Union drops any entry that appears in both.
			foreach (DALLARAShop shop in this.DALLARAShops.ToList().Union(this.GetChangeSet().Inserts.OfType<DALLARAShop>()))
				shop.ValidateSettings(this._validationErrors);

			if (this._validationErrors.Count > 0)
				return false;

			// Reached only when neither the settings nor any shop reported an error.
			this.SubmitChanges();
			return true;
		}

		#endregion
	}
	
	#endregion
}
#pragma warning restore 1591
