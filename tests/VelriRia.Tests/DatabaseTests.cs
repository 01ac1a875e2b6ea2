/*
 * Checks the database layer against new catalogs: the schema the program builds on its first
 * silent start, saving a stock item with a null supplier code, and ServerConnection reopening on a
 * changed connection string. The Schema helper turns the catalog's columns and procedures into
 * text, so that two runs can be compared.
 */
using System.Data.SqlClient;
using Xunit;

namespace VelriRia.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void SilentStartOnAnEmptyCatalogBuildsTheSchemaAndAsksForTheSettings()
        {
            // A catalog with no schema; the first silent run must build it.
            var connectionString = Run.NewConnectionString();
            var installation = Run.Install(connectionString);

            var first = Run.Program(installation, "/s");

            // The run exits 1 because no settings exist yet, but the schema it built stays: build
            // version 96 and the cbegetlog_Insert procedure.
            Assert.Equal(1, first.ExitCode);
            Assert.Contains(Properties.Resources.ErrorMessage_ParameterNotInitialized, first.EventLog);
            Assert.Equal(96, Run.Scalar(connectionString, "select BuildVersion from SysInfo"));
            var schema = Schema(connectionString);
            Assert.Contains("cbegetlog_Insert", schema);

            // A second run must leave the schema identical and still have exactly one
            // DALLARASetting row.
            var second = Run.Program(installation, "/s");

            Assert.Contains(Properties.Resources.ErrorMessage_ParameterNotInitialized, second.EventLog);
            Assert.Equal(schema, Schema(connectionString));
            Assert.Equal(1, Run.Scalar(connectionString, "select count(*) from DALLARASetting"));
        }

        [Fact]
        public void StockItemWithoutASupplierCodeIsSaved()
        {
            var connectionString = Run.NewCatalog();
            Run.Connect(connectionString);
            var item = new VelriRia.ObjectStore.StockItems().AddNew();
            item.ShopCode = "S1";
            item.ItemCode = "I1";
            // A null supplier code is expected to be stored as null.
            item.SupplierCode = null;
            item.Update();

            Assert.Equal("I1 none", Run.Rows(connectionString, "select ItemCode, isnull(SupplierCode, 'none') from StockItem"));
        }

        [Fact]
        public void ConnectionOpensTheCatalogItWasLastGiven()
        {
            string first = Run.NewConnectionString(), second = Run.NewConnectionString();
            var server = new Advent.Data.Core.ServerConnection { ConnectionString = first };
            server.Open();
            // Changing the string after Open and opening again must move ActiveConnection to the
            // second catalog. The name comparison ignores case.
            server.ConnectionString = second;
            server.Open();

            Assert.Equal(new SqlConnectionStringBuilder(second).InitialCatalog, (string)new SqlCommand("select DATABASE()", server.ActiveConnection).ExecuteScalar(), true);
        }

        /// <summary>
        /// Lists each column with its type, then each procedure with the length of its definition.
        /// A changed procedure body of the same length would not show as a difference.
        /// </summary>
        private static string Schema(string connectionString)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                var text = new System.Text.StringBuilder();
                using (var reader = new SqlCommand("select TABLE_NAME, COLUMN_NAME, DATA_TYPE from INFORMATION_SCHEMA.COLUMNS where TABLE_SCHEMA = DATABASE() order by 1, 2", connection).ExecuteReader())
                    while (reader.Read())
                        text.AppendLine(string.Join(" ", reader.GetString(0), reader.GetString(1), reader.GetString(2)));
                using (var reader = new SqlCommand("select name, definition from __procedures order by name", connection).ExecuteReader())
                    while (reader.Read())
                        text.AppendLine(reader.GetString(0) + " " + reader.GetString(1).Length);
                return text.ToString();
            }
        }
    }
}
