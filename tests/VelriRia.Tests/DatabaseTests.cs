using System;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Linq;
using VelriRia.Data;
using VelriRia.ObjectStore;
using Xunit;

namespace VelriRia.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void SilentStartOnAnEmptyCatalogBuildsTheSchemaAndAsksForTheSettings()
        {
            var connectionString = Run.NewConnectionString();
            var installation = Run.Install(connectionString);

            var first = Run.Program(installation, "/s");

            Assert.Equal(1, first.ExitCode);
            Assert.Contains(Properties.Resources.ErrorMessage_ParameterNotInitialzied, first.EventLog);
            Assert.Equal(96, Run.Scalar(connectionString, "select BuildVersion from SysInfo"));
            var schema = Schema(connectionString);
            Assert.Contains("cbegetlog_Insert", schema);

            var second = Run.Program(installation, "/s");

            Assert.Contains(Properties.Resources.ErrorMessage_ParameterNotInitialzied, second.EventLog);
            Assert.Equal(schema, Schema(connectionString));
            Assert.Equal(1, Run.Scalar(connectionString, "select count(*) from DALLARASetting"));
        }

        [Fact]
        public void GeneratedClassGoesThroughItsProcedures()
        {
            Run.Connect(Run.NewCatalog());

            CBEGetLogs.SetDateGot(new DateTime(2024, 3, 1), "S1", "Retail", "12 records exported", string.Empty);
            var logs = new CBEGetLogs();
            Assert.True(logs.Load());
            var id = logs.First.CBEGetLogID;
            Assert.True(id > 0);

            var byKey = new CBEGetLogs();
            Assert.True(byKey.Load(id));
            Assert.Equal("12 records exported", byKey.First.GetReference);
            Assert.True(byKey.First.GetSuccess);
            byKey.First.GetResponse = "Checked";
            byKey.First.Update();

            var reloaded = new CBEGetLogs();
            reloaded.Load(id);
            Assert.Equal("Checked", reloaded.First.GetResponse);

            Assert.False(CBEGetLogs.IsDateToGet(new DateTime(2024, 3, 1), "S1", "Retail", "% records exported"));

            reloaded.Delete(id);
            Assert.False(new CBEGetLogs().Load(id));
            Assert.True(CBEGetLogs.IsDateToGet(new DateTime(2024, 3, 1), "S1", "Retail", "% records exported"));
        }

        [Fact]
        public void ShopChangeIsSavedAndAChangeMadeMeanwhileIsRefused()
        {
            var connectionString = Run.NewCatalog();
            Run.Connect(connectionString);
            var context = Program.gDBContext;
            var shop = new DALLARAShop { ShopCode = "S1", ShopName = "Shop one", InboxPath = "/in", OutboxPath = "/out", RecordTimeStamp = DateTime.Now };
            context.DALLARAShops.InsertOnSubmit(shop);
            context.SubmitChanges();

            using (var connection = new SqlConnection(connectionString))
            {
                var other = new DTDataContext(connection);
                other.DALLARAShops.Single(s => s.DALLARAShopID == shop.DALLARAShopID).ShopName = "Changed elsewhere";
                other.SubmitChanges();
            }

            shop.ShopName = "Shop 1";
            Assert.Throws<ChangeConflictException>(() => context.SubmitChanges());
            Assert.Equal("Changed elsewhere", Run.Scalar(connectionString, "select ShopName from DALLARAShop"));
        }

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
