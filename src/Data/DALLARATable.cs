/*
 * Maps dbo.DALLARATable for LINQ to SQL: a row naming a database table to transfer, its primary
 * key column, an optional child table and a direction. The export methods build SQL text from
 * those names and a shop filter and run it through VelriRia.Component. They give counts, empty
 * tables with the column layout, the master rows of a shop and the child rows of one master key.
 * They also delete all of a shop's rows in a transaction.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.DALLARATable")]
	public class DALLARATable : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _DALLARATableID;

		private string _TableName;

		private string _TableDescription;

		private string _PrimaryKey;

		private string _ChildTableName;

		private TransferDirectionEnum _TransferDirection;
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DALLARATableID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true, UpdateCheck=UpdateCheck.Never)]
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
					this.SendPropertyChanging();
					this._DALLARATableID = value;
					this.SendPropertyChanged("DALLARATableID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TableName", DbType="VarChar(50) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string TableName
		{
			get
			{
				return this._TableName;
			}
			set
			{
				if ((this._TableName != value))
				{
					this.SendPropertyChanging();
					this._TableName = value;
					this.SendPropertyChanged("TableName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TableDescription", DbType="VarChar(100) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string TableDescription
		{
			get
			{
				return this._TableDescription;
			}
			set
			{
				if ((this._TableDescription != value))
				{
					this.SendPropertyChanging();
					this._TableDescription = value;
					this.SendPropertyChanged("TableDescription");
				}
			}
		}
		
		/// <summary>
		/// Name of the master's key column; the child table must hold a column with the same name,
		/// which the joins and GetChildDataToExport match on.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PrimaryKey", DbType="VarChar(50) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string PrimaryKey
		{
			get
			{
				return this._PrimaryKey;
			}
			set
			{
				if ((this._PrimaryKey != value))
				{
					this.SendPropertyChanging();
					this._PrimaryKey = value;
					this.SendPropertyChanged("PrimaryKey");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChildTableName", DbType="VarChar(50)", UpdateCheck=UpdateCheck.Never)]
		public string ChildTableName
		{
			get
			{
				return this._ChildTableName;
			}
			set
			{
				if ((this._ChildTableName != value))
				{
					this.SendPropertyChanging();
					this._ChildTableName = value;
					this.SendPropertyChanged("ChildTableName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TransferDirection", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public TransferDirectionEnum TransferDirection
		{
			get
			{
				return this._TransferDirection;
			}
			set
			{
				if ((this._TransferDirection != value))
				{
					this.SendPropertyChanging();
					this._TransferDirection = value;
					this.SendPropertyChanged("TransferDirection");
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
		#region export

		public bool HasChildTable
		{
			// An empty name counts as no child table, as null does; CountChildRecordToExport then
			// returns 0 without a query.
			get { return !String.IsNullOrEmpty(this.ChildTableName); }
		}

		public int CountRecordToExport(DALLARAShop shop)
		{
			// With no alias and shop code S1, table T gives select count(*) from [T] where
			// ShopCode = 'S1'.
			return VelriRia.Component.ExecuteScalarToInteger(String.Format("select count(*) from [{0}] where {1}", this.TableName, ShopFilter(shop, String.Empty)));
		}

		public int CountChildRecordToExport(DALLARAShop shop)
		{
			if (!this.HasChildTable)
				return 0;

			// The join counts only the child rows of the shop's master rows; the filter is given
			// the alias "a." so that ShopCode is read from the master table.
			return VelriRia.Component.ExecuteScalarToInteger(String.Format("select count(*) from [{0}] a, [{1}] b where a.[{2}] = b.[{2}] and {3}",
				this.TableName, this.ChildTableName, this.PrimaryKey, ShopFilter(shop, "a.")));
		}

		public DataTable GetEmptyMasterTable()
		{
			// "top 0" returns no rows but the full column layout, for use as an empty table with
			// the right columns.
			return GetTable(String.Format("select top 0 * from [{0}]", this.TableName));
		}

		public DataTable GetEmptyChildTable()
		{
			return GetTable(String.Format("select top 0 * from [{0}]", this.ChildTableName));
		}

		public DataTable GetDataToExport(DALLARAShop shop)
		{
			return GetTable(String.Format("select * from [{0}] where {1} order by [{2}]", this.TableName, ShopFilter(shop, String.Empty), this.PrimaryKey));
		}

		public DataTable GetChildDataToExport(long id)
		{
			// The key is formatted into the text as a number, and "order by 1" sorts on the first
			// column of the child table.
			return GetTable(String.Format("select * from [{0}] where [{1}] = {2} order by 1", this.ChildTableName, this.PrimaryKey, id));
		}

		/// <summary>
		/// Deletes the shop's rows that were exported, with their child rows.
		/// </summary>
		public void DeleteExportedData(DALLARAShop shop)
		{
			try
			{
				VelriRia.Component.AppServer.BeginTransaction();

				// Child rows go first: they are found through their master rows, so once those are
				// deleted the join could no longer reach them.
				if (this.HasChildTable)
					VelriRia.Component.PrepareTextCommand(String.Format("delete b from [{0}] a, [{1}] b where a.[{2}] = b.[{2}] and {3}",
						this.TableName, this.ChildTableName, this.PrimaryKey, ShopFilter(shop, "a."))).ExecuteNonQuery();

				VelriRia.Component.PrepareTextCommand(String.Format("delete from [{0}] where {1}", this.TableName, ShopFilter(shop, String.Empty))).ExecuteNonQuery();

				VelriRia.Component.AppServer.Commit();
			}
			catch (Exception)
			{
				// Any failure in the deletes or the commit calls Rollback, then rethrows the same
				// exception with its stack.
				VelriRia.Component.AppServer.Rollback();
				throw;
			}
		}

		/// <summary>
		/// The rows of a shop: its own code, the codes of its list at the head office, or all the rows of a multi-shop
		/// in-store server.
		/// </summary>
		private static string ShopFilter(DALLARAShop shop, string alias)
		{
			// A multi-shop at the head office gives ShopCode in (its code list); a multi-shop
			// anywhere else gives 1 = 1, which keeps every row.
			if (shop.IsMultishop)
			{
				if (VelriRia.Component.AppEnvironment == ApplicationEnvironmentEnum.HeadOffice)
					return String.Format("{0}ShopCode in ({1})", alias, shop.MultiShopCodeSQLList);

				return "1 = 1";
			}

			// A single shop matches its own code; each quote is doubled to stay inside the SQL
			// literal, so code A'B with alias "a." gives a.ShopCode = 'A''B'.
			return String.Format("{0}ShopCode = '{1}'", alias, shop.ShopCode.Replace("'", "''"));
		}

		private static DataTable GetTable(string sql)
		{
			return VelriRia.Component.AppServer.ExecuteCommandAndReturnTable(VelriRia.Component.PrepareTextCommand(sql));
		}

		#endregion
	}
}
#pragma warning restore 1591
