/*
 * Maps a row of dbo.DALLARASetting for LINQ to SQL. Every mapped setter does nothing when the
 * value is equal. Otherwise it raises PropertyChanging before storing the new value and
 * PropertyChanged after it, which lets a DataContext track the row for saving. The mail password
 * column holds an encrypted string that MailPasswordDecrypted converts both ways. ValidateSettings
 * collects setting errors into a list instead of throwing.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.DALLARASetting")]
	public class DALLARASetting : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name serves every PropertyChanging event, so
		/// no argument object is allocated per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _DALLARASettingID;

		private ApplicationEnvironmentEnum _AppEnvironment;

		private string _HeadOfficeName;

		private string _LogPath;

		private string _ArchivePath;

		private string _ErrorPath;

		private int _DeleteLogOlderThan;

		private int _DeleteArchivesOlderThan;

		private bool _EnableErrorReporting;

		private string _SMTPServer;

		private System.Nullable<int> _SMTPPort;

		private string _MailAddress;

		private string _MailUserName;

		private string _MailPassword;
		/// <summary>
		/// Section label under which ValidateSettings files each of its errors.
		/// </summary>
		public const string SECTION_GENERAL = "General Settings";
		
		/// <summary>
		/// The database assigns this identity value; IsDbGenerated keeps it out of inserts, and
		/// AutoSync.OnInsert reads the new value back into the field after an insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DALLARASettingID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true, UpdateCheck=UpdateCheck.Never)]
		public int DALLARASettingID
		{
			get
			{
				return this._DALLARASettingID;
			}
			set
			{
				if ((this._DALLARASettingID != value))
				{
					this.SendPropertyChanging();
					this._DALLARASettingID = value;
					this.SendPropertyChanged("DALLARASettingID");
				}
			}
		}
		
		/// <summary>
		/// The property is stored as an int in the column named AppEnviornment; the Name must match
		/// the table's column exactly, so changing either one alone breaks loading and saving.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AppEnvironment", Name="AppEnviornment", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public ApplicationEnvironmentEnum AppEnvironment
		{
			get
			{
				return this._AppEnvironment;
			}
			set
			{
				if ((this._AppEnvironment != value))
				{
					this.SendPropertyChanging();
					this._AppEnvironment = value;
					this.SendPropertyChanged("AppEnvironment");
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never on every column means updates are matched on the key only, so a change
		/// saved meanwhile by another user is overwritten without a conflict.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HeadOfficeName", DbType="VarChar(50)", UpdateCheck=UpdateCheck.Never)]
		public string HeadOfficeName
		{
			get
			{
				return this._HeadOfficeName;
			}
			set
			{
				if ((this._HeadOfficeName != value))
				{
					this.SendPropertyChanging();
					this._HeadOfficeName = value;
					this.SendPropertyChanged("HeadOfficeName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LogPath", DbType="VarChar(255)", UpdateCheck=UpdateCheck.Never)]
		public string LogPath
		{
			get
			{
				return this._LogPath;
			}
			set
			{
				if ((this._LogPath != value))
				{
					this.SendPropertyChanging();
					this._LogPath = value;
					this.SendPropertyChanged("LogPath");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchivePath", DbType="VarChar(255)", UpdateCheck=UpdateCheck.Never)]
		public string ArchivePath
		{
			get
			{
				return this._ArchivePath;
			}
			set
			{
				if ((this._ArchivePath != value))
				{
					this.SendPropertyChanging();
					this._ArchivePath = value;
					this.SendPropertyChanged("ArchivePath");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ErrorPath", DbType="VarChar(255)", UpdateCheck=UpdateCheck.Never)]
		public string ErrorPath
		{
			get
			{
				return this._ErrorPath;
			}
			set
			{
				if ((this._ErrorPath != value))
				{
					this.SendPropertyChanging();
					this._ErrorPath = value;
					this.SendPropertyChanged("ErrorPath");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeleteLogOlderThan", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int DeleteLogOlderThan
		{
			get
			{
				return this._DeleteLogOlderThan;
			}
			set
			{
				if ((this._DeleteLogOlderThan != value))
				{
					this.SendPropertyChanging();
					this._DeleteLogOlderThan = value;
					this.SendPropertyChanged("DeleteLogOlderThan");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeleteArchivesOlderThan", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int DeleteArchivesOlderThan
		{
			get
			{
				return this._DeleteArchivesOlderThan;
			}
			set
			{
				if ((this._DeleteArchivesOlderThan != value))
				{
					this.SendPropertyChanging();
					this._DeleteArchivesOlderThan = value;
					this.SendPropertyChanged("DeleteArchivesOlderThan");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EnableErrorReporting", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public bool EnableErrorReporting
		{
			get
			{
				return this._EnableErrorReporting;
			}
			set
			{
				if ((this._EnableErrorReporting != value))
				{
					this.SendPropertyChanging();
					this._EnableErrorReporting = value;
					this.SendPropertyChanged("EnableErrorReporting");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SMTPServer", DbType="VarChar(100)", UpdateCheck=UpdateCheck.Never)]
		public string SMTPServer
		{
			get
			{
				return this._SMTPServer;
			}
			set
			{
				if ((this._SMTPServer != value))
				{
					this.SendPropertyChanging();
					this._SMTPServer = value;
					this.SendPropertyChanged("SMTPServer");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SMTPPort", DbType="Int", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<int> SMTPPort
		{
			get
			{
				return this._SMTPPort;
			}
			set
			{
				// For the nullable port the lifted != treats two nulls as equal, so setting null
				// over null raises no event, while null against a number does.
				if ((this._SMTPPort != value))
				{
					this.SendPropertyChanging();
					this._SMTPPort = value;
					this.SendPropertyChanged("SMTPPort");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MailAddress", DbType="VarChar(100)", UpdateCheck=UpdateCheck.Never)]
		public string MailAddress
		{
			get
			{
				return this._MailAddress;
			}
			set
			{
				if ((this._MailAddress != value))
				{
					this.SendPropertyChanging();
					this._MailAddress = value;
					this.SendPropertyChanged("MailAddress");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MailUserName", DbType="VarChar(100)", UpdateCheck=UpdateCheck.Never)]
		public string MailUserName
		{
			get
			{
				return this._MailUserName;
			}
			set
			{
				if ((this._MailUserName != value))
				{
					this.SendPropertyChanging();
					this._MailUserName = value;
					this.SendPropertyChanged("MailUserName");
				}
			}
		}
		
		/// <summary>
		/// Holds the Base64 text that MailPasswordDecrypted writes, not the password itself; Base64
		/// grows the encrypted bytes by about a third, so VarChar(500) bounds how long a password
		/// fits.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MailPassword", DbType="VarChar(500)", UpdateCheck=UpdateCheck.Never)]
		public string MailPassword
		{
			get
			{
				return this._MailPassword;
			}
			set
			{
				if ((this._MailPassword != value))
				{
					this.SendPropertyChanging();
					this._MailPassword = value;
					this.SendPropertyChanged("MailPassword");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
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
		#region config

		/// <summary>
		/// Converts MailPassword through per-user Windows data protection, so only the same user
		/// account can read back what it saved.
		/// </summary>
		public string MailPasswordDecrypted
		{
			get
			{
				// A null or empty stored value reads as an empty string and is not decrypted; any
				// other text that is not Base64 protected for this user throws from the
				// decryption.
				if (String.IsNullOrEmpty(this.MailPassword))
					return String.Empty;
				return new Advent.Security.DataProtectionService().DecryptConnectionString(this.MailPassword);
			}
			set
			{
				// Clearing stores an empty string rather than null, and going through MailPassword
				// raises the change events so the new value is saved.
				this.MailPassword = String.IsNullOrEmpty(value) ? String.Empty : new Advent.Security.DataProtectionService().EncryptConnectionString(value);
			}
		}

		/// <summary>
		/// Adds one ValidationError per problem instead of stopping at the first, so the caller can
		/// show them all; nothing added means these checks passed.
		/// </summary>
		internal void ValidateSettings(ValidationErrorCollection errors)
		{
			// ApplicationEnvironmentEnum.None counts as no value chosen, and the error names the
			// setting as "Application Environment".
			if (this.AppEnvironment == ApplicationEnvironmentEnum.None)
				errors.Add(new ValidationError(SECTION_GENERAL, "Application Environment", VelriRia.Properties.Resources.ErrorMessage_EmptyValue));

			this.ValidateSettingFolder(errors, "Log Path", this.LogPath);
			this.ValidateSettingFolder(errors, "Archive Path", this.ArchivePath);
			this.ValidateSettingFolder(errors, "Error Path", this.ErrorPath);
		}

		/// <summary>
		/// Turns any exception from FTPService.ValidateLocalFolder into an error carrying its
		/// message, so one bad folder does not stop the next checks; for example, an unusable Log
		/// Path still lets Archive Path and Error Path be checked.
		/// </summary>
		private void ValidateSettingFolder(ValidationErrorCollection errors, string pathName, string path)
		{
			try
			{
				FTPService.ValidateLocalFolder(path, false);
			}
			catch (Exception ex)
			{
				errors.Add(new ValidationError(SECTION_GENERAL, pathName, ex.Message));
			}
		}

		#endregion
	}
}
#pragma warning restore 1591
