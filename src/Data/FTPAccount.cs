/*
 * Maps a LINQ to SQL entity onto the dbo.FTPAccount table, with change notification and helpers
 * for a user name and password stored encrypted. Each column setter, when the value differs,
 * raises PropertyChanging, stores the value, then raises PropertyChanged naming the column, so a
 * DataContext tracking the entity sees each real change. UsernameDecrypted and PasswordDecrypted
 * read and write through UserName and Password, so values set through them are stored as
 * DataProtectionService output.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.FTPAccount")]
	public class FTPAccount : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One args instance is shared by every PropertyChanging raise, so no object is allocated
		/// per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _FTPAccountID;

		private string _AccountID;

		private string _RemoteURL;

		private string _UserName;

		private string _Password;
		
		/// <summary>
		/// Identity key generated by the database; AutoSync.OnInsert reads it back into the entity
		/// after an insert, and UpdateCheck.Never, as on every column here, keeps it out of
		/// optimistic concurrency checks.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FTPAccountID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true, UpdateCheck=UpdateCheck.Never)]
		public int FTPAccountID
		{
			get
			{
				return this._FTPAccountID;
			}
			set
			{
				if ((this._FTPAccountID != value))
				{
					// Raised before the assignment so a change tracker can still see the old
					// value.
					this.SendPropertyChanging();
					this._FTPAccountID = value;
					this.SendPropertyChanged("FTPAccountID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountID", DbType="VarChar(20)", UpdateCheck=UpdateCheck.Never)]
		public string AccountID
		{
			get
			{
				return this._AccountID;
			}
			set
			{
				if ((this._AccountID != value))
				{
					this.SendPropertyChanging();
					this._AccountID = value;
					this.SendPropertyChanged("AccountID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RemoteURL", DbType="VarChar(255)", UpdateCheck=UpdateCheck.Never)]
		public string RemoteURL
		{
			get
			{
				return this._RemoteURL;
			}
			set
			{
				if ((this._RemoteURL != value))
				{
					this.SendPropertyChanging();
					this._RemoteURL = value;
					this.SendPropertyChanged("RemoteURL");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserName", DbType="VarChar(500)", UpdateCheck=UpdateCheck.Never)]
		public string UserName
		{
			get
			{
				return this._UserName;
			}
			set
			{
				if ((this._UserName != value))
				{
					this.SendPropertyChanging();
					this._UserName = value;
					this.SendPropertyChanged("UserName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Password", DbType="VarChar(500)", UpdateCheck=UpdateCheck.Never)]
		public string Password
		{
			get
			{
				return this._Password;
			}
			set
			{
				if ((this._Password != value))
				{
					this.SendPropertyChanging();
					this._Password = value;
					this.SendPropertyChanged("Password");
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
		/// True when AccountID is null or has no characters.
		/// </summary>
		public bool AccountIDIsNotSet
		{
			get { return String.IsNullOrEmpty(this.AccountID); }
		}

		public string UsernameDecrypted
		{
			get { return Decrypt(this.UserName); }
			set { this.UserName = Encrypt(value); }
		}

		public string PasswordDecrypted
		{
			get { return Decrypt(this.Password); }
			set { this.Password = Encrypt(value); }
		}

		/// <summary>
		/// Null or empty plaintext is stored as String.Empty rather than encrypted, so setting a
		/// decrypted property to null leaves the column as an empty string, not null.
		/// </summary>
		private static string Encrypt(string value)
		{
			return String.IsNullOrEmpty(value) ? String.Empty : new Advent.Security.DataProtectionService().EncryptConnectionString(value);
		}

		/// <summary>
		/// Mirrors Encrypt: a null or empty stored value returns String.Empty without calling the
		/// service, so an unset column reads back as String.Empty, not null.
		/// </summary>
		private static string Decrypt(string value)
		{
			return String.IsNullOrEmpty(value) ? String.Empty : new Advent.Security.DataProtectionService().DecryptConnectionString(value);
		}

		#endregion
	}
}
#pragma warning restore 1591
