/*
 * Writes one table's export rows for a shop into an indented UTF-8 XML file in the shop's outbox.
 * ExportFile runs a fixed sequence. InitializeFile counts the rows and opens the root element, and
 * WriteFileHeader describes the master columns and any child columns. WriteFileContent then
 * streams each master row with its linked child rows, ValidateExport compares the written counts
 * with the counted totals, and FinalizeFile closes the document. The writer, the counters and the
 * shop-code column index are fields shared by these steps, so the steps must run in that order on
 * one instance. When the counts do not match, the file is deleted instead of being left in the
 * outbox.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Linq;
using System.Data;
using VelriRia.Data;
using Advent.CodeBase;

namespace VelriRia
{
	class DALLARAFileExportXML
	{
		private DALLARAShop _shop;
		private DALLARATable _table;
		private XmlTextWriter _streamWriter;
		private int _totalRecord;
		private int _totalChildRecord;
		private int _processedRecords;
		private int _processedChildRecords;
		/// <summary>
		/// Position of the master column named "shopcode" in any letter case, found while the
		/// header is written. It stays -1 when there is no such column, so WriteRecordLine then
		/// substitutes nothing.
		/// </summary>
		private int _shopCodeColIndex = -1;
		private bool _fileCreated;
		private DateTime _startedTime;
		
		public int TotalRecord
		{
			get { return _totalRecord; }
		}
		
		public string ExportFilePath 
		{ 
			// The name embeds _startedTime, which InitializeFile sets just before the writer opens
			// the file, so later reads return the same path. For shop code S1 and table Sales the
			// pattern is S1_Sales_yyyy.MM.dd_HH.mm.xml. Because the time only goes down to
			// minutes, two exports of the same table in one minute get the same name.
			get { return MyFile.Join(_shop.OutboxPath , string.Format("{0}_{1}_{2}.xml",_shop.ShopCode,_table.TableName,_startedTime.ToString("yyyy.MM.dd_HH.mm"))); }
		}

		#region Public methods
		
		public DALLARAFileExportXML(DALLARAShop shop, DALLARATable table)
		{
			_shop = shop;
			_table = table;			
		}		
		
		public bool ExportFile()
		{	
			try
			{
				LogService.WriteInfoEntry(string.Format("Exporting file from table: {0}" , _table.TableName));
				// InitializeFile returns false both for an empty table and for an error. While
				// _totalRecord is still zero the export reports success and writes no file; any
				// other failure returns false.
				if (!InitializeFile())
				{
					if (_totalRecord == 0)
					{
						return true;
					}					
					return false;
				}	
				// The writer is closed first, which releases the partly written file before it is
				// deleted.
				if (!WriteFileHeader())
				{
					_streamWriter.Close();
					File.Delete(ExportFilePath);
					return false;
				}
				// WriteFileContent and the row writers log and swallow their exceptions. A row
				// that fails is simply not counted, and ValidateExport then sees the shortfall as
				// a count mismatch.
				WriteFileContent();
				ValidateExport();
				// FinalizeFile closes the root element and deletes the file when validation did
				// not set _fileCreated.
				if (!FinalizeFile())
				{
					return false;
				}
				if (_fileCreated)
				{
					LogService.WriteInfoEntry(string.Format("File succesfully created: [{0}]" , ExportFilePath));			
				}
				else
				{
					LogService.WriteErrorEntry("DALLARAFileExport.ExportFile" , "File was not exported!");
				}
				return _fileCreated;					
			}
			catch (Exception ex)
			{
				LogService.WriteErrorEntry("DALLARAFileExport.ExportFile" , ex);
				return false;
			}
		}
		
		#endregion			
		#region Private methods
		
		private bool InitializeFile()
		{
			try
			{
				// Both totals are counted before any data is read. ValidateExport later compares
				// them with the rows actually written, so the count queries and the data queries
				// must agree for the same shop.
				_totalRecord = _table.CountRecordToExport(_shop);		
				if (_totalRecord == 0)
				{
					LogService.WriteInfoEntry("No records found!");	
					return false;
				}
				LogService.WriteInfoEntry(string.Format("{0} Record(s) to be exported!",_totalRecord.ToString()));
				_totalChildRecord = _table.CountChildRecordToExport(_shop);
				LogService.WriteInfoEntry(string.Format("{0} Child Record(s) to be exported!", _totalChildRecord.ToString()));
				// Set before the writer is created because ExportFilePath embeds it.
				_startedTime =  DateTime.Now;
				// The root element opened here stays open until FinalizeFile closes it; the header
				// and the DataRows section are both written inside it.
				_streamWriter = new XmlTextWriter(ExportFilePath, System.Text.Encoding.UTF8);
				_streamWriter.Formatting = Formatting.Indented;
				_streamWriter.Indentation = 3;
				_streamWriter.IndentChar = ' ';
				_streamWriter.WriteStartDocument();
				_streamWriter.WriteStartElement("VelriRia");
				_streamWriter.WriteAttributeString("fileVersion", "1.0.0.0");
				_streamWriter.WriteAttributeString("dtVersion", "1.0.0.0");
				_streamWriter.WriteAttributeString("appVersion", Application.ProductVersion);
				_streamWriter.WriteAttributeString("producerRef", _shop.ShopCode);
				return true;				
			}
			catch (Exception ex)
			{
				LogService.WriteErrorEntry("DALLARAFileExport.InitializeFile" , ex);
				return false;
			}	
		}	
		
		private bool WriteFileHeader()
		{
			try
			{		
				LogService.WriteInfoEntry("Writing File Header Section...");
				// DataTable holds only the column description and is closed at the end of this
				// method; DataRows is written after it as a sibling under the root.
				_streamWriter.WriteStartElement("DataTable");
				_streamWriter.WriteAttributeString("name", _table.TableName);
				_streamWriter.WriteAttributeString("primaryKey", _table.PrimaryKey);
				_streamWriter.WriteAttributeString("recordCount", _totalRecord.ToString());
				LogService.WriteInfoEntry("Writing Master Table Field Names...");
				DataTable emptyTable = _table.GetEmptyMasterTable();
				_streamWriter.WriteStartElement("ColumnDefs");
				// Each column becomes an attribute C0, C1 and so on that holds its name. The same
				// index names the data type attribute and each row's value element, and that index
				// is how the importer pairs them. Example: columns ID, ShopCode and Total give
				// C0="ID", C1="ShopCode", C2="Total" and a _shopCodeColIndex of 1.
				for (int i=0; i<=emptyTable.Columns.Count-1;i++)
				{
					DataColumn col = emptyTable.Columns[i];
					_streamWriter.WriteAttributeString("C" + i.ToString(), col.ColumnName);
					if (col.ColumnName.ToLower() == "shopcode")
					{
						_shopCodeColIndex = i;
					}
				}
				_streamWriter.WriteEndElement();
				// Type names are written as DataType.ToString(), such as System.Decimal, and the
				// importer switches on these exact strings.
				_streamWriter.WriteStartElement("ColumnDataTypes");
				for (int i=0; i<=emptyTable.Columns.Count-1;i++)
				{
					DataColumn col = emptyTable.Columns[i];
					_streamWriter.WriteAttributeString("C" + i.ToString(), col.DataType.ToString());
				}
				_streamWriter.WriteEndElement();
				// The child section is nested inside DataTable and uses the master primary key
				// name as its foreignKey attribute.
				if (_table.HasChildTable)
				{
					LogService.WriteInfoEntry("Writing Child Table Field Names...");
					_streamWriter.WriteStartElement("LinkedTable");
					_streamWriter.WriteAttributeString("name", _table.ChildTableName);
					_streamWriter.WriteAttributeString("foreignKey", _table.PrimaryKey);
					emptyTable = _table.GetEmptyChildTable();
					_streamWriter.WriteStartElement("ColumnDefs");
					for (int i=0; i<=emptyTable.Columns.Count-1;i++)
					{
						DataColumn col = emptyTable.Columns[i];
						_streamWriter.WriteAttributeString("C" + i.ToString(), col.ColumnName);
					}
					_streamWriter.WriteEndElement();
					_streamWriter.WriteStartElement("ColumnDataTypes");
					for (int i=0; i<=emptyTable.Columns.Count-1;i++)
					{
						DataColumn col = emptyTable.Columns[i];
						_streamWriter.WriteAttributeString("C" + i.ToString(), col.DataType.ToString());
					}
					_streamWriter.WriteEndElement();
					// The first call closes ColumnDataTypes and the second closes LinkedTable.
					_streamWriter.WriteEndElement();
				}
				_streamWriter.WriteEndElement();
				return true;
			}
			catch (Exception ex)
			{
				LogService.WriteErrorEntry("DALLARAFileExport.WriteFileHeader" , ex);	
				return false;
			}
		}		
		
		private void WriteFileContent()
		{
			try
			{
				LogService.WriteInfoEntry("Getting Data To Export...");
				// All master rows are loaded at once and then written one at a time.
				DataTable masterTable = _table.GetDataToExport(_shop);
				// The counters restart at zero for this pass.
				_processedRecords = 0;
				_processedChildRecords = 0;
				LogService.WriteInfoEntry("Writing File Content...");
				_streamWriter.WriteStartElement("DataRows");				
				foreach (DataRow row in masterTable.Rows)
				{
					WriteFileLine(row);
				}
				_streamWriter.WriteEndElement();
				LogService.WriteInfoEntry("File Content Completed!");				
			}
			catch (Exception ex)
			{
				LogService.WriteErrorEntry("DALLARAFileExport.WriteFileContent" , ex);	
			}
		}
		
		private void WriteFileLine(DataRow row)
		{
			try
			{
				_streamWriter.WriteStartElement("DataRow");
				// The id attribute is the primary key value. That value is converted to Int64
				// below to fetch the children, so a table with a child table needs a numeric key.
				_streamWriter.WriteAttributeString("id" , row[_table.PrimaryKey].ToString());
				WriteRecordLine(row, true);
				if (_table.HasChildTable)
				{
					WriteFileLineContent(Convert.ToInt64(row[_table.PrimaryKey]));
				}	
				_streamWriter.WriteEndElement();
				// Incremented only after the row element closes without error, so a row that
				// throws is left out of the count.
				_processedRecords++;
			}
			catch (Exception ex)
			{
				LogService.WriteErrorEntry("DALLARAFileExport.WriteFileLine" , ex);
			}
		}	
		
		private void WriteFileLineContent(Int64 id)
		{
			try
			{
				// Children are queried once per master row. The LinkedRows element is written even
				// when the query returns no rows, in which case it is empty.
				DataTable childTable = _table.GetChildDataToExport(id);
				_streamWriter.WriteStartElement("LinkedRows");
				foreach (DataRow childRow in childTable.Rows)
				{
					WriteFileChildLine(childRow);
				}	
				_streamWriter.WriteEndElement();
			}
			catch (Exception ex)
			{
				LogService.WriteErrorEntry("DALLARAFileExport.WriteFileLineContent" , ex);
			}
		}		
		
		private void WriteFileChildLine(DataRow row)
		{
			try
			{
				_streamWriter.WriteStartElement("LinkedRow");
				// The child row's first column is used as its id.
				_streamWriter.WriteAttributeString("id" , row[0].ToString());
				WriteRecordLine(row, false);
				_streamWriter.WriteEndElement();
				// This is a running total across all master rows, which ValidateExport compares
				// with CountChildRecordToExport.
				_processedChildRecords++;
			}
			catch (Exception ex)
			{
				LogService.WriteErrorEntry("DALLARAFileExport.WriteFileChildLine" , ex);
			}
		}
		
		private void WriteRecordLine(DataRow row , bool isMasterTable)
		{
			// Values are written by position as C0, C1 and so on, each inside CDATA, so markup
			// characters in the text are not escaped.
			for (int i=0; i<= row.ItemArray.Length - 1; i++)
			{									
				_streamWriter.WriteStartElement("C" + i.ToString());
				// Only the master shop-code column gets special handling. A multishop keeps the
				// value stored in the row, while any other shop writes its own ShopCode in its
				// place. Child rows are written unchanged.
				if (i == _shopCodeColIndex & isMasterTable)
				{
					if (_shop.IsMultishop)
					{
						_streamWriter.WriteCData(CleanString(row[i]));
					}
					else
					{
						_streamWriter.WriteCData(_shop.ShopCode);
					}
				}
				else
				{
					_streamWriter.WriteCData(CleanString(row[i]));
				}
				_streamWriter.WriteEndElement();
			}	
		}		
		
		private void ValidateExport()
		{
			try
			{
				LogService.WriteInfoEntry("Validating Exported Data...");
				// A mismatch is thrown and caught inside this method, so _fileCreated stays false
				// and FinalizeFile deletes the file.
				if (_totalRecord != _processedRecords)
				{
					throw new Exception(string.Format("Records to be exported: {0} - Actually Exported: {1} - Some error occurred!",_totalRecord.ToString(), _processedRecords.ToString()));
				}
				if (_totalChildRecord != _processedChildRecords)
				{
					throw new Exception(string.Format("Child Records to be exported: {0} - Actually Exported: {1} - Some error occurred!",_totalChildRecord.ToString(), _processedChildRecords.ToString()));
				}				
				_fileCreated = true;
			}
			catch (Exception ex)
			{
				LogService.WriteErrorEntry("DALLARAFileExport.WriteFileFooter" , ex);	
			}
		}
		
		private bool FinalizeFile()
		{
			try
			{
				// Closes the root VelriRia element opened in InitializeFile.
				_streamWriter.WriteEndElement();
				_streamWriter.WriteEndDocument();
				_streamWriter.Flush();
				_streamWriter.Close();
				// The document is completed and closed before this check, so a failed export
				// deletes a closed file.
				if (!_fileCreated)
				{
					File.Delete(ExportFilePath);
					return false;
				}
				return true;
			}
			catch (Exception ex)
			{
				LogService.WriteErrorEntry("DALLARAFileExport.FinalizeFile" , ex);	
				return false;
			}			
		}
		
		private string CleanString(object cell)
		{
			string value = cell.ToString();
			decimal decTest;
			
			// The order of checks matters. A value whose text parses as a decimal in the current
			// culture is only trimmed. A DateTime gets a fixed format that the importer passes to
			// Convert(datetime). All other text loses its control characters. Example: 12.50m
			// gives "12.50", a Boolean true gives "True" (which the importer matches
			// case-insensitively), and DBNull gives an empty string.
			if (decimal.TryParse(value , out decTest))
			{
				return value.Trim();	
			}
			else if (cell is DateTime)
			{	
				return ((DateTime)cell).ToString("yyyy-MM-dd HH:mm:ss");
			}
			else
			{
				return RemoveSpecialChars(value.Trim());
			}
		}
		
		private string RemoveSpecialChars(string value)
		{
			StringBuilder sb = new StringBuilder();
			for(int i=0; i<=value.Length-1; i++)
			{
				// char.IsControl covers tab, carriage return and line feed, so "A\tB" becomes "AB"
				// and text with several lines is joined onto one line.
				if (char.IsControl(value[i]))
				{
					//ignore
				}
				else
				{
					sb.Append(value[i]);
				}
			}
			return sb.ToString();
		}
		
		#endregion		
	}
}
