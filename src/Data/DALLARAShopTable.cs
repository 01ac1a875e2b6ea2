/*
 * Maps dbo.DALLARAShopTable for LINQ to SQL: a row linking one shop to one table, with its export,
 * import and active flags. The two key columns and the two entity references describe the same
 * links. Once a reference has been loaded or assigned, its key can only change through the
 * reference, whose setter copies the key across. The shop side is kept two-way through the shop's
 * DALLARAShopTables list; the table side is one-way.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.DALLARAShopTable")]
	public class DALLARAShopTable : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _DALLARAShopTableID;

		private int _DALLARAShopID;

		private int _DALLARATableID;

		private bool _AllowExport;

		private bool _AllowImport;

		private bool _IsActive;

		private EntityRef<DALLARAShop> _DALLARAShop;

		private EntityRef<DALLARATable> _DALLARATable;
		
		/// <summary>
		/// Both references start empty, neither loaded nor assigned, so the key setters may still
		/// be used on a new row.
		/// </summary>
		public DALLARAShopTable()
		{
			this._DALLARAShop = default(EntityRef<DALLARAShop>);
			this._DALLARATable = default(EntityRef<DALLARATable>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DALLARAShopTableID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true, UpdateCheck=UpdateCheck.Never)]
		public int DALLARAShopTableID
		{
			get
			{
				return this._DALLARAShopTableID;
			}
			set
			{
				if ((this._DALLARAShopTableID != value))
				{
					this.SendPropertyChanging();
					this._DALLARAShopTableID = value;
					this.SendPropertyChanged("DALLARAShopTableID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DALLARAShopID", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int DALLARAShopID
		{
			get
			{
				return this._DALLARAShopID;
			}
			set
			{
				if ((this._DALLARAShopID != value))
				{
					// Once the shop is loaded or assigned, changing the key alone would contradict
					// it, so LINQ to SQL's exception is thrown; set DALLARAShop instead.
					if (this._DALLARAShop.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._DALLARAShopID = value;
					this.SendPropertyChanged("DALLARAShopID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DALLARATableID", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int DALLARATableID
		{
			get
			{
				return this._DALLARATableID;
			}
			set
			{
				if ((this._DALLARATableID != value))
				{
					if (this._DALLARATable.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._DALLARATableID = value;
					this.SendPropertyChanged("DALLARATableID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AllowExport", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public bool AllowExport
		{
			get
			{
				return this._AllowExport;
			}
			set
			{
				if ((this._AllowExport != value))
				{
					this.SendPropertyChanging();
					this._AllowExport = value;
					this.SendPropertyChanged("AllowExport");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AllowImport", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public bool AllowImport
		{
			get
			{
				return this._AllowImport;
			}
			set
			{
				if ((this._AllowImport != value))
				{
					this.SendPropertyChanging();
					this._AllowImport = value;
					this.SendPropertyChanged("AllowImport");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsActive", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public bool IsActive
		{
			get
			{
				return this._IsActive;
			}
			set
			{
				if ((this._IsActive != value))
				{
					this.SendPropertyChanging();
					this._IsActive = value;
					this.SendPropertyChanged("IsActive");
				}
			}
		}
		
		/// <summary>
		/// ThisKey and OtherKey join on DALLARAShopID in both tables, and IsForeignKey marks this
		/// row as the child side of the link.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="DALLARAShop_DALLARAShopTable", Storage="_DALLARAShop", ThisKey="DALLARAShopID", OtherKey="DALLARAShopID", IsForeignKey=true)]
		public DALLARAShop DALLARAShop
		{
			get
			{
				return this._DALLARAShop.Entity;
			}
			set
			{
				DALLARAShop previousValue = this._DALLARAShop.Entity;
				// The second test lets a first assignment through even when it equals the current
				// value; for example, null on a new row makes the reference assigned and sets the
				// key to 0.
				if (((previousValue != value) 
							|| (this._DALLARAShop.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the old shop's list is changed, so if
						// that change calls back into this setter, it finds no previous shop and
						// stops at the guard.
						this._DALLARAShop.Entity = null;
						previousValue.DALLARAShopTables.Remove(this);
					}
					this._DALLARAShop.Entity = value;
					if ((value != null))
					{
						value.DALLARAShopTables.Add(this);
						// The key field is written directly, since the public DALLARAShopID setter
						// would throw now that the reference is assigned.
						this._DALLARAShopID = value.DALLARAShopID;
					}
					else
					{
						// An int key cannot be null, so removing the shop leaves 0.
						this._DALLARAShopID = default(int);
					}
					this.SendPropertyChanged("DALLARAShop");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="DALLARATable_DALLARAShopTable", Storage="_DALLARATable", ThisKey="DALLARATableID", OtherKey="DALLARATableID", IsForeignKey=true)]
		public DALLARATable DALLARATable
		{
			get
			{
				return this._DALLARATable.Entity;
			}
			set
			{
				DALLARATable previousValue = this._DALLARATable.Entity;
				if (((previousValue != value) 
							|| (this._DALLARATable.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// Unlike the shop, the table keeps no list of its shop rows, so only this side
					// of the link is set.
					this._DALLARATable.Entity = value;
					if ((value != null))
					{
						this._DALLARATableID = value.DALLARATableID;
					}
					else
					{
						this._DALLARATableID = default(int);
					}
					this.SendPropertyChanged("DALLARATable");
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
		/// Empty when no table is linked; reading DALLARATable may load the table row on first use
		/// when this row came from a DataContext.
		/// </summary>
		public string TableDescription
		{
			get { return this.DALLARATable == null ? String.Empty : this.DALLARATable.TableDescription; }
		}

		#endregion
	}
}
#pragma warning restore 1591
