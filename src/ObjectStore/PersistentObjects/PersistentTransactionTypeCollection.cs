/*
 * Holds a typed list of TransactionType rows loaded through stored procedures, or through an
 * ordered text query when a default ORDER BY is set, and leaves the reading of rows to the base
 * ProcessReader. New items get the server and an Added state, so their Update performs an insert.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Advent.Common.Attributes;
using Advent.CodeBase;
using Advent.Data.Core;
namespace VelriRia.ObjectStore.PersistentObjects
{
	public class PersistentTransactionTypeCollection<T> : BaseDataObjectCollection<T>
	{
		public PersistentTransactionTypeCollection(ServerConnection serverConnection) : base(serverConnection)
		{
			_tableName= "[TransactionType]";
		}
		public T First 
		{
			get
			{
				if(base.Items.Count==0) 
					return default(T);
				else
					return(base.Items[0]);
			}
		}

		/// <summary>
		/// Returns the base result directly, so an empty table gives false without raising
		/// AvLoadFailedException.
		/// </summary>
		public bool Load()
		{
			SqlDataReader reader=null;
			if(_defaultOrderBy==string.Empty)
			{
				reader=_server.ExecuteProcAndReturnReader("transactiontype_SelectAll");
			}
			else
			{
				reader=(SqlDataReader)(PrepareTextCommand($"Select * From {_tableName} {_defaultOrderBy}").ExecuteReader());
			}
			return base.ProcessReader(reader);
		}

		private bool ProcessDataReader(SqlDataReader reader)
		{
			if(!base.ProcessReader(reader))
			{
				if(_throwNoDataException)
				{
					throw new AvLoadFailedException(_tableName);
				}
				else
				{
					return false;
				}
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Goes through ProcessDataReader, so a missing key either throws or returns false
		/// depending on _throwNoDataException.
		/// </summary>
		public bool Load(Int64 transactionTypeID)
		{

			SqlCommand cmd = (SqlCommand)PrepareSpCommand("transactiontype_SelectByDbKey");
			cmd.Parameters.Add("TransactionTypeID", SqlDbType.BigInt);
			cmd.Parameters["TransactionTypeID"].Value=transactionTypeID;

			return ProcessDataReader(cmd.ExecuteReader());

		}

		public void Delete(Int64 transactionTypeID)
		{

			SqlCommand cmd = (SqlCommand)PrepareSpCommand("transactiontype_DeleteByDbKey");
			cmd.Parameters.Add("TransactionTypeID", SqlDbType.BigInt);
			cmd.Parameters["TransactionTypeID"].Value=transactionTypeID;

			cmd.ExecuteNonQuery();

		}
		protected override object AddNewCore()
		{

			IPersistentObject obj=(IPersistentObject)base.AddNewCore();
			obj.DBServer=_server;
			obj.RowState=DataRowState.Added;
			return obj;

		}
	}
}
