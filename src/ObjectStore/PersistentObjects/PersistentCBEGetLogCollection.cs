/*
 * Generic collection bound to the CBEGetLog table that loads rows through stored procedures or a
 * text query and deletes rows by key. Both Load methods pass their reader to the inherited
 * ProcessReader. The by-key Load goes through ProcessDataReader, which raises
 * AvLoadFailedException when nothing is read and _throwNoDataException is set. New items are wired
 * to the same server and marked Added.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Advent.Data.Core;
using Advent.Security.Core;
using Advent.Diagnostics.Core;
using Advent.CodeBase;

namespace VelriRia.ObjectStore.PersistentObjects
{
	/// <summary>
	/// Collection of PersistentCBEGetLog objects
	/// </summary>
	public class PersistentCBEGetLogCollection<T> : BaseDataObjectCollection<T> 
	{

		public PersistentCBEGetLogCollection(ServerConnection serverConnection) : base(serverConnection)
		{
			_tableName = "[CBEGetLog]";
		}

		/// <summary>
		/// Returns default(T), which is null for reference types, when the collection is empty.
		/// </summary>
		public T First
		{
			get
			{
				if (Items.Count == 0)
				{
					return default(T);
				}
				return Items[0];
			}
		}

		public bool Load()
		{
			SqlDataReader rdrSqlDataReader = null;

			// A non-empty _defaultOrderBy is appended verbatim after the table name, so it must be
			// a complete clause such as "ORDER BY GetDate".
			if (_defaultOrderBy == String.Empty)
			{
				rdrSqlDataReader = _server.ExecuteProcAndReturnReader("cbegetlog_SelectAll");
			}
			else
			{
				SqlCommand cmd = (SqlCommand)PrepareTextCommand("Select * From " + _tableName + " " + _defaultOrderBy);
				rdrSqlDataReader = cmd.ExecuteReader();
			}
			return ProcessReader(rdrSqlDataReader);
		}

		private bool ProcessDataReader(SqlDataReader reader)
		{
			if (!ProcessReader(reader))
			{
				if (_throwNoDataException)
					throw new AvLoadFailedException(_tableName);
				return false;
			}
			return true;
		}
		
		public bool Load(System.Int64 cBEGetLogID)
		{
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("cbegetlog_SelectByDbKey");

			cmd.Parameters.Add("CBEGetLogID", SqlDbType.BigInt);
			cmd.Parameters["CBEGetLogID"].Value = cBEGetLogID;

			return ProcessDataReader(cmd.ExecuteReader());
		}
		
		/// <summary>
		/// Runs the delete at once; items already loaded in the collection are left untouched.
		/// </summary>
		public void Delete(System.Int64 cBEGetLogID)
		{
			SqlCommand cmd = (SqlCommand)PrepareSpCommand("cbegetlog_DeleteByDbKey");
			cmd.Parameters.Add("CBEGetLogID", SqlDbType.BigInt);
			cmd.Parameters["CBEGetLogID"].Value = cBEGetLogID;
			cmd.ExecuteNonQuery();
		}
		
		/// <summary>
		/// Marking the new item Added means its Update call will insert it.
		/// </summary>
		protected override object AddNewCore()
		{
			IPersistentObject obj = (IPersistentObject)base.AddNewCore();
			obj.DBServer = _server;
			obj.RowState = DataRowState.Added;
			return obj;
		}
	}
}
