/*
 * Loads one exported XML file into the shop's database tables inside a transaction, then moves the
 * file to the archive or error folder. ImportFile calls ReadFileXML, which refuses a file name
 * already recorded in ImportedFileHistory and may clear existing rows. ReadFileXML then reads the
 * column names and types from the header and builds one INSERT statement for each master row and
 * each child row. The new identity of each master row becomes the link value of its children. The
 * names and types read from the header are kept in fields that the statement builders use, so the
 * header must be read before any row is inserted.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using VelriRia.Data;
using Advent.CodeBase;
using DBCommand = System.Data.SqlClient.SqlCommand;

namespace VelriRia
{
	class DALLARAFileImportXML
	{
		#region Private properties
		
		private DALLARATable _table;
		private DALLARAShop _shop;
		private string _tableFields;
		private string _childTableFields;
		private List<string> _tableFieldDataTypes;
		private List<string> _childTableFieldDataTypes;
		private int _importedLines;
		private int _importedChildLines;
		/// <summary>
		/// Element name, such as "C1", of the shop-code column in each DataRow; empty when the
		/// header has no such column.
		/// </summary>
		private string _shopCodeFieldCode = string.Empty;
		/// <summary>
		/// Lower-cased, trimmed shop codes that have already been warned about. The list is not
		/// cleared between files, so each unknown code is logged once per instance.
		/// </summary>
		private List<string> _otherShopCodes = new List<string>();
		
		#endregion		
		#region Public methods
		
		public DALLARAFileImportXML(DALLARATable table , DALLARAShop shop)
		{
			_table = table;	
			_shop = shop;
		}
		
		public bool ImportFile(string filePath)
		{
			try
			{
				// The counters restart for each file because the same instance can import several
				// files.
				_importedLines = 0;
				_importedChildLines = 0;
				LogService.WriteInfoEntry(string.Format("Opening file [{0}] for Import", Path.GetFileName(filePath)));
				// On a false result the file goes to the error folder; otherwise it goes to the
				// archive.
				if (!ReadFileXML(filePath))
				{
					MoveFile(filePath , Program.gDBContext.Settings.ErrorPath);
					return false;
				}
				LogService.WriteInfoEntry("File successfully Imported!");
				MoveFile(filePath ,  Program.gDBContext.Settings.ArchivePath);
				return true;
			}
			catch (Exception ex)
			{
				if (!string.IsNullOrEmpty(filePath))
				{
					MoveFile(filePath , Program.gDBContext.Settings.ErrorPath);
				}
				LogService.WriteErrorEntry("DALLARAFileImport.ImportFile" , ex);	
				return false;
			}
		}		
		
		#endregion
		#region Private methods
		
		private bool ReadFileXML(string filePath)
		{
			try
			{
				LogService.WriteInfoEntry("Opening Database Transaction...");
				// Only the file name is checked, so a file with the same name from another folder
				// is also refused. The throw lands in the catch below.
				if (IsFileAlreadyImported(filePath))
					throw new Exception("File Has already been imported!");
				// Clearing, all inserts and the history row happen after this call and are
				// committed together at the end. Any exception goes to the catch, which calls
				// Rollback.
				Component.AppServer.BeginTransaction();
				if (IsTableToBeCleared())
					ClearTableData();
				// Element paths are relative to the root element and match the exporter's layout:
				// DataTable holds the header and DataRows is its sibling.
				XElement xmlFile = XElement.Load(filePath);
				_tableFields = GetTableFieldNames(xmlFile.Element("DataTable").Element("ColumnDefs"));
				_shopCodeFieldCode = GetShopCodeFieldCode(xmlFile.Element("DataTable").Element("ColumnDefs"));
				_tableFieldDataTypes = GetTableFieldDataTypes(xmlFile.Element("DataTable").Element("ColumnDataTypes"));
				if (_table.HasChildTable)
				{
					_childTableFields = GetTableFieldNames(xmlFile.Element("DataTable").Element("LinkedTable").Element("ColumnDefs"));
					_childTableFieldDataTypes = GetTableFieldDataTypes(xmlFile.Element("DataTable").Element("LinkedTable").Element("ColumnDataTypes"));
				}
				var tableRows = from dt in xmlFile.Elements("DataRows").Elements("DataRow")
								select dt;
				foreach (var row in tableRows)
				{
					long newRecordID;

					// Rows are filtered only when the run is at head office and the shop is a
					// multishop. A row whose shop code is not in the shop's list is skipped
					// without being counted, and a warning is logged once for each unknown code.
					if (Component.AppEnvironment == ApplicationEnvironmentEnum.HeadOffice && _shop.IsMultishop)
                    {
                        string shopCodeOnRow = row.Element(_shopCodeFieldCode).Value.ToLower().Trim();
						if (!_shop.MultiShopCodeExists(row.Element(_shopCodeFieldCode).Value))
						{
							if (_otherShopCodes.Contains(shopCodeOnRow))
							{
								//no need to repeat this same message
								continue;
							}
							else
							{
								_otherShopCodes.Add(shopCodeOnRow);
								LogService.WriteWarningEntry(string.Format("This file contains data for shop code: [{0}] which is not listed in the setting's multi-shop code list!", shopCodeOnRow.ToUpper()));
								continue;
							}
						}	
					}
					// The returned identity links this row's children in InsertChildRecords.
					newRecordID = InsertMasterRecord(row);
					if (_table.HasChildTable)
                        InsertChildRecords(newRecordID, row);
                    _importedLines++;
				}
				LogService.WriteInfoEntry("Updating File Imported History...");
				// The history row is inserted just before Commit, so a file whose rows threw never
				// reaches this insert.
				InsertFileNameImported(filePath);
				LogService.WriteInfoEntry("Committing Database Transaction...");
				Component.AppServer.Commit();
				return true;	
			}	
			catch (Exception ex)
			{
				LogService.WriteInfoEntry("Rolling Back Database Transaction...");
				Component.AppServer.Rollback();
				// Only the exception message is logged.
				LogService.WriteErrorEntry("DALLARAFileImport.ReadFile" , ex.Message);	
				return false;
			}			
		}
		
        private string GetTableFieldNames(XElement xmlMasterTableFields)
		{
			StringBuilder fields = new StringBuilder();
			// C0 is left out of the list, and C1 must exist. Closing brackets are doubled so each
			// bracketed name stays valid. Example: C0="ID", C1="ShopCode", C2="Total" gives
			// "[ShopCode],[Total]".
			fields.AppendFormat("[{0}]" , xmlMasterTableFields.Attribute("C1").Value.Replace("]" , "]]"));
            // Assumes the attributes are exactly C0 to Cn-1, so Attributes().Count() is one past
            // the last index.
            for (int i = 2; i < xmlMasterTableFields.Attributes().Count(); i++)
            {
				fields.AppendFormat(",[{0}]" , xmlMasterTableFields.Attribute("C" + i.ToString()).Value.Replace("]" , "]]"));
			}
			return fields.ToString();
		}	
		
        private List<string> GetTableFieldDataTypes(XElement xmlMasterTableFields)
		{
			// A missing element gives null. GetFieldDataType then returns an empty type, and every
			// value is quoted as text.
			if (xmlMasterTableFields == null)
			{
				return null;
			}
			List<string> fields = new List<string>();
			// Unlike the field names, this list includes C0, so each list index equals its C
			// number.
			for (int i = 0; i < xmlMasterTableFields.Attributes().Count(); i++)
			{
				fields.Add(xmlMasterTableFields.Attribute("C" + i.ToString()).Value);
			}
			return fields;
		}		
		
        private string GetShopCodeFieldCode(XElement xmlMasterTableFields)
        {
            for (int i = 0; i < xmlMasterTableFields.Attributes().Count(); i++)
            {
                // Matched case-insensitively, as the exporter does.
                if (xmlMasterTableFields.Attribute("C" + i.ToString()).Value.ToLower() == "shopcode")
                {
                    return "C" + i.ToString();
                }
            }
            return string.Empty;
        }

		private Int64 InsertMasterRecord(XElement xmlRecord)
		{
			try
			{
				// The statement ends with select @@IDENTITY, so the scalar is the identity created
				// by this insert; it is read as a decimal and narrowed to Int64.
				return Convert.ToInt64(Component.ExecuteScalarToDecimal(Component.PrepareTextCommand(WriteMasterInsertStatement(xmlRecord))));
			}
			catch (Exception ex)
			{
				throw ex;
			}				
		}			
		
        private void InsertChildRecords(Int64 newRecordID , XElement xmlRecord)
		{
			try
			{
				// Each child is inserted with the new master identity in place of its exported
				// link value.
				var tableRows = from childs in xmlRecord.Element("LinkedRows").Elements("LinkedRow")
								select childs;
				foreach (var child in tableRows)
				{
					DBCommand cmdChild = Component.PrepareTextCommand(WriteChildInsertStatement(newRecordID , child));
					// Counts every inserted child across the whole file.
					cmdChild.ExecuteNonQuery();
					_importedChildLines++;
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}				
		}	
		
        private string WriteMasterInsertStatement(XElement xmlRecord)
		{
			StringBuilder cmd = new StringBuilder();
			// Example: with types C0 to C3 and fields "[A],[B],[C]", the values are the row's C1,
			// C2 and C3, each wrapped by GetSQLConvertString. A missing element becomes NULL, but
			// C1 must be present. Apostrophes are doubled before wrapping so each value stays
			// inside its quoted literal.
			cmd.AppendFormat("Insert into [{0}] ({1}) Values (", _table.TableName , _tableFields);
			cmd.AppendFormat("{0}", GetSQLConvertString(1 , xmlRecord.Element("C1").Value.Replace("'" , "''"), false));

			// The loop bound comes from the type list, which includes C0, so it ends at the same
			// index as the field list.
			for (int i = 2; i < _tableFieldDataTypes.Count; i++)
			{
				if (xmlRecord.Element("C" + i.ToString()) != null)
				{
					string fieldValue = xmlRecord.Element("C" + i.ToString()).Value.Replace("'" , "''");
					fieldValue = GetSQLConvertString(i, fieldValue, false);
					cmd.AppendFormat(",{0}" , fieldValue);
				}
				else
					cmd.Append(",NULL");
			}
			cmd.Append(")");
			// Appended right after the closing parenthesis. The batch then returns the identity
			// value that InsertMasterRecord reads.
			cmd.AppendLine("select @@IDENTITY");
			return cmd.ToString();
		}		
		
        private string WriteChildInsertStatement(Int64 masterID , XElement xmlChild)
		{
			StringBuilder cmd = new StringBuilder();
			cmd.AppendFormat("Insert into [{0}] ({1}) Values (", _table.ChildTableName , _childTableFields);
			// The first child field (C1) receives the new master ID instead of the value in the
			// file, so the children point at the newly inserted master.
			cmd.AppendFormat("Convert(bigint,'{0}')", masterID.ToString());			
			for (int i = 2; i < _childTableFieldDataTypes.Count; i++)
			{
				if (xmlChild.Element("C" + i.ToString()) != null)
				{
					string fieldValue = xmlChild.Element("C" + i.ToString()).Value.Replace("'" , "''");
					fieldValue = GetSQLConvertString(i, fieldValue, true);
					cmd.AppendFormat(",{0}" , fieldValue);
				}
				else
					cmd.Append(",NULL");
			}
			cmd.Append(")");
			return cmd.ToString();			
		}			
		
        private string GetSQLConvertString(int fieldNo , string xmlValue, bool fromChildTable)
		{
			// The type string is the .NET type name written by the exporter. Decimal maps to
			// money, Int32 to int, Int64 to bigint and DateTime to datetime. Boolean becomes bit 1
			// only for "true" in any case, and bit 0 for anything else, including empty text. Any
			// other or empty type is quoted as a string. Example: type System.Int32 with text 42
			// gives Convert(int,'42').
			string fieldDataType = GetFieldDataType(fieldNo, fromChildTable);
			switch(fieldDataType)
			{
				case "System.DateTime":
				return string.Format("Convert(datetime,'{0}')" , xmlValue);
				case "System.Decimal":
				return string.Format("Convert(money,'{0}')" , xmlValue);
				case "System.Boolean":
				if (xmlValue.ToLower() == "true")
					return string.Format("Convert(bit,1)" , xmlValue);
				else
					return string.Format("Convert(bit,0)" , xmlValue);
				case "System.Int32":
				return string.Format("Convert(int,'{0}')" , xmlValue);
				case "System.Int64":
				return string.Format("Convert(bigint,'{0}')" , xmlValue);
				default:
				//auto add apostrophes
				return string.Format("'{0}'" , xmlValue);//this is a string
			}
		}

		private string GetFieldDataType (int fieldNo, bool fromChildTable)
		{
			if (fromChildTable)
			{
				if (_childTableFieldDataTypes == null)
				{
					return string.Empty;
				}
				// Indexed by C number because the lists include C0.
				return _childTableFieldDataTypes[fieldNo];
			}
			else
			{
				if (_tableFieldDataTypes == null)
				{
					return string.Empty;
				}
				return _tableFieldDataTypes[fieldNo];
			}
		}

		private void ValidateImport(string[] footerLine)
		{
			// Totals come from positions 1 and 2 of footerLine, and a mismatch with either counter
			// throws.
			int totalRecord = Convert.ToInt32(footerLine[1]);
			int totalChildRecord = Convert.ToInt32(footerLine[2]);
			if (_importedLines != totalRecord)
			{
				throw new Exception(string.Format("Records to be imported: {0} - Actually imported: {1} - Some error occurred!",totalRecord.ToString(), _importedLines.ToString()));
			}
			if (_importedChildLines != totalChildRecord)
			{
				throw new Exception(string.Format("Child Records to be imported: {0} - Actually imported: {1} - Some error occurred!",totalChildRecord.ToString() , _importedChildLines.ToString()));
			}
		}	
		
		private bool IsFileAlreadyImported (string filePath)
		{
			// Counts history rows with this file name, with apostrophes doubled for the literal.
			int result = Component.ExecuteScalarToInteger(string.Format("select count(*) from ImportedFileHistory where FileName = '{0}'",Path.GetFileName(filePath).Replace("'" , "''")));
			if (result > 0)
				return true;
			return false;
		}		
		
		private void InsertFileNameImported(string filePath)
		{
			DBCommand cmd = Component.PrepareTextCommand(string.Format("insert into ImportedFileHistory (FileName, ImportDate) values ('{0}', getdate())" , Path.GetFileName(filePath).Replace("'" , "''")));
			cmd.ExecuteNonQuery();
		}		
		
        private bool IsTableToBeCleared()
        {
            // Reads the ClearDataBeforeImport flag from this table's row in DALLARATable.
            return Component.ExecuteScalarToBoolean(string.Format("select ClearDataBeforeImport from DALLARATable where TableName = '{0}'" , Path.GetFileName(_table.TableName).Replace("'" , "''")));
        }
		
		private void ClearTableData()
		{
            //delete master table
            string shopCodeToFilter = _shop.ShopCode;
            // The defaults cover a single shop: they delete rows whose ShopCode equals this shop's
            // code.
            string deleteMasterCommandText = "delete from {0} where ShopCode = '{1}' ";
            string deleteChildCommandText = "delete b from {0} a, {1} b where a.{2} = b.{2} and a.ShopCode = '{3}'";
            // A multishop at head office deletes rows for every code in MultiShopCodeSQLList,
            // which becomes the body of an IN list. A multishop elsewhere deletes the whole table,
            // and its format strings then ignore the shop-code argument.
            if (_shop.IsMultishop)
            {
                if (Component.AppEnvironment == ApplicationEnvironmentEnum.HeadOffice)
                {
                    //eyefinder console
                    shopCodeToFilter = _shop.MultiShopCodeSQLList;
                    deleteMasterCommandText = "delete from {0} where ShopCode in ({1}) ";
                    deleteChildCommandText = "delete b from {0} a, {1} b where a.{2} = b.{2} and a.ShopCode in ({3})";
                }
                else
                {
                    //in-store server
                    deleteMasterCommandText = "delete from {0}";
                    deleteChildCommandText = "delete b from {0} a, {1} b where a.{2} = b.{2} ";
                }
            }
            // Children are deleted first because their delete joins the master rows on the primary
            // key to find the shop, and that join needs the masters to still exist. Example for
            // shop S1: delete b from Sales a, SalesLine b where a.ID = b.ID and a.ShopCode = 'S1'.
            if (_table.HasChildTable)
            {
                deleteChildCommandText = string.Format(deleteChildCommandText, _table.TableName, _table.ChildTableName, _table.PrimaryKey, shopCodeToFilter);
                DBCommand cmdDeleteChild = Component.PrepareTextCommand(deleteChildCommandText);
                cmdDeleteChild.ExecuteNonQuery();
            }
            
            deleteMasterCommandText = string.Format(deleteMasterCommandText, _table.TableName , shopCodeToFilter);
            DBCommand cmdDeleteMaster = Component.PrepareTextCommand(deleteMasterCommandText);
            cmdDeleteMaster.ExecuteNonQuery();
		}		
		
		public static void MoveFile(string sourceFilePath, string destFolderPath)
		{
			try
			{
				LogService.WriteInfoEntry(string.Format("Moving file to: [{0}]" , destFolderPath));
				// Keeps the file name; if a file with that name already exists, the name gets a
				// yyyyMMdd_HHmmss prefix.
				string destFileName = Path.GetFileName(sourceFilePath);
				string destFilePath = MyFile.Join(destFolderPath , destFileName);
				if (File.Exists(destFilePath))
				{
					destFileName = string.Format("{0}_{1}",DateTime.Now.ToString("yyyyMMdd_HHmmss"),destFileName);
					destFilePath = MyFile.Join(destFolderPath , destFileName);
				}
				// The source is deleted only after the copy returns, so a failed copy leaves it in
				// place.
				File.Copy(sourceFilePath, destFilePath);
				File.Delete(sourceFilePath);
			}
			catch (Exception ex)
			{
				LogService.WriteErrorEntry("DALLARAFileImport.MoveFile" , ex);
				// Logged and then rethrown, so the caller sees the failure.
				throw ex;
			}
		}
		
		#endregion

	}
}
