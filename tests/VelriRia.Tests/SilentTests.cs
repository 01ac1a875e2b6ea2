using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace VelriRia.Tests
{
    public class SilentTests
    {
        [Fact]
        public void CleanRunSucceedsAndItsLogIsUploaded()
        {
            var connectionString = Run.NewCatalog();
            var folder = Run.TempFolder();
            Run.Configure(connectionString, folder, ApplicationEnvironmentEnum.HeadOffice);
            var ftp = Run.ConfigureFtp(connectionString);

            var result = Run.Program(Run.Install(connectionString), "/s");

            // Passing the event log and program output as the message means a nonzero exit shows
            // why the run failed.
            Assert.True(result.ExitCode == 0, result.EventLog + result.Output);
            // Single fails the test unless the run wrote exactly one log file matching the pattern
            // in the log folder.
            var log = Directory.GetFiles(Path.Combine(folder, "log"), "*_VelriRia.xml").Single();
            Assert.Equal("Success", XElement.Load(log).Element("status").Value);
            var uploaded = Path.Combine(ftp, "Logs", Path.GetFileName(log) + ".gz");
            // The upload keeps the log's file name with ".gz" added, and its decompressed text
            // must equal the local log exactly.
            Assert.Equal(File.ReadAllText(log), Gunzip(uploaded));
        }

        [Fact]
        public void FailingRunSendsTheErrorReportWithItsLog()
        {
            var connectionString = Run.NewCatalog();
            var folder = Run.TempFolder();
            Run.Configure(connectionString, folder, ApplicationEnvironmentEnum.Shop);
            var ftp = Run.ConfigureFtp(connectionString);
            // The outbox points at a "missing" subfolder that nothing creates, unlike the inbox
            // made just below; this is what sends the run down its error path.
            Run.Execute(connectionString, string.Format("insert into DALLARAShop (ShopCode, ShopName, InboxPath, OutboxPath) values ('S001', 'Shop', '{0}/in', '{0}/missing')", folder));
            Directory.CreateDirectory(Path.Combine(folder, "in"));
            // Turns on error reporting and aims mail at a local SMTP port; the password column
            // gets the value encrypted by the data protection service, not plain text.
            Run.Execute(connectionString, string.Format("update DALLARASetting set EnableErrorReporting = 1, SMTPServer = 'localhost', SMTPPort = {0}, " +
                "MailAddress = 'shop@example.com', MailUserName = 'velriria', MailPassword = '{1}'", Run.SmtpPort, new Advent.Security.DataProtectionService().EncryptConnectionString("velriria")));
            var mailbox = Path.Combine(Run.StandIns, "mail", "new");
            // Files already in the mailbox are captured first so the one new mail can be picked
            // out afterwards with Except, whatever other runs left there.
            var before = Directory.GetFiles(mailbox);

            var result = Run.Program(Run.Install(connectionString), "/s");

            // A run that completes with errors exits with 1, not 0.
            Assert.Equal(1, result.ExitCode);
            var log = Directory.GetFiles(Path.Combine(folder, "log"), "*_VelriRia.xml").Single();
            Assert.Equal("PROCESS COMPLETED WITH ERRORS", XElement.Load(log).Element("status").Value);
            var mail = File.ReadAllText(Directory.GetFiles(mailbox).Except(before).Single());
            // The subject carries the account ID and the shop code S001 inserted above.
            Assert.Contains("Subject: VelriRia Error Report - Account ID: ACC1 - Shop: S001", mail);
            Assert.Contains(Path.GetFileName(log), mail);
            Assert.Equal(File.ReadAllText(log), Gunzip(Path.Combine(ftp, "Logs", Path.GetFileName(log) + ".gz")));
        }

        [Fact]
        public void RemoteGetRequestChangesWhatTheRunFetches()
        {
            var connectionString = Run.NewCatalog();
            var folder = Run.TempFolder();
            Run.Configure(connectionString, folder, ApplicationEnvironmentEnum.Shop);
            var ftp = Run.ConfigureFtp(connectionString);
            Run.Execute(connectionString, string.Format("insert into DALLARAShop (ShopCode, ShopName, InboxPath, OutboxPath) values ('S001', 'Shop', '{0}/in', '{0}/out')", folder));
            Directory.CreateDirectory(Path.Combine(folder, "in"));
            Directory.CreateDirectory(Path.Combine(folder, "out"));
            Directory.CreateDirectory(Path.Combine(ftp, "Requests"));
            // The request file placed in Requests carries the get arguments that the run uses
            // instead of its usual fetch.
            File.WriteAllText(Path.Combine(ftp, "Requests", "get.xml"), "<request><getArguments>get=20240301;getTo=20240302;mod=rc</getArguments></request>");

            var result = Run.Program(Run.Install(connectionString), "/s");

            Assert.True(result.ExitCode == 0, result.EventLog + result.Output);
            var log = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "log"), "*_VelriRia.xml").Single());
            Assert.Contains("RENOTE DATA GET REQUEST: get=20240301;getTo=20240302;mod=rc", log);
            // The daily fetch message is absent because the request took its place.
            Assert.DoesNotContain("Getting DAILY Data", log);
            // Once handled, the request file is removed from the FTP folder.
            Assert.False(File.Exists(Path.Combine(ftp, "Requests", "get.xml")));
            // In this case a value that itself contains "=" is returned whole, so the pair is
            // split at its first "=" only.
            Assert.Equal("QUI=", new ParameterString("get=20240301;shop=QUI=", false).GetParameterValue("shop"));
        }

        [Fact]
        public void UpgradeRequestGoesThroughTheUpgradeManagerToAnUploadedSuccessLog()
        {
            var connectionString = Run.NewCatalog();
            var folder = Run.TempFolder();
            Run.Configure(connectionString, folder, ApplicationEnvironmentEnum.HeadOffice);
            var ftp = Run.ConfigureFtp(connectionString);
            Directory.CreateDirectory(Path.Combine(ftp, "Requests"));
            Directory.CreateDirectory(Path.Combine(ftp, "Upgrades"));
            // The download link is a path relative to the FTP root and matches the zip created
            // next, which holds a single entry, VelriRia.exe.
            File.WriteAllText(Path.Combine(ftp, "Requests", "upgrade.xml"), "<request><downloadLink>Upgrades/VelriRia_2.0.0.97.zip</downloadLink></request>");
            using (var package = new ZipArchive(File.Create(Path.Combine(ftp, "Upgrades", "VelriRia_2.0.0.97.zip")), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(package.CreateEntry("VelriRia.exe").Open()))
                writer.Write("new version");

            var result = Run.Program(Run.Install(connectionString), "/s");

            Assert.True(result.ExitCode == 0, result.EventLog + result.Output);
            var responses = Path.Combine(ftp, "Responses");
            // The upgrade response can appear after the program has already exited, so the test
            // polls up to 120 times at 500 ms, about 60 seconds, for any file in Responses.
            for (int i = 0; i < 120 && !(Directory.Exists(responses) && Directory.GetFiles(responses).Any()); i++)
                Thread.Sleep(500);
            var response = Directory.GetFiles(responses).Single();
            Assert.EndsWith("_VelriRiaUpgradeManager_HO_SUCCESS.log.gz", response);
            var text = Gunzip(response);
            // The upgrade log reports the downloaded package with its real byte count and one
            // file, the single entry written above.
            Assert.Contains(string.Format("dallara_upgrade/VelriRia_2.0.0.97.zip ({0} bytes, 1 files)", new FileInfo(Path.Combine(ftp, "Upgrades", "VelriRia_2.0.0.97.zip")).Length), text);
            Assert.EndsWith("_VelriRiaUpgradeManager_HO_SUCCESS.log", text);
        }

        [Fact]
        public void RemoteLogCleanUpDeletesTheLogsPastTheLimit()
        {
            var connectionString = Run.NewCatalog();
            Run.Configure(connectionString, Run.TempFolder(), ApplicationEnvironmentEnum.HeadOffice);
            Run.Execute(connectionString, "update DALLARASetting set DeleteLogOlderThan = 10");
            var ftp = Run.ConfigureFtp(connectionString);
            var logs = Path.Combine(ftp, "Logs");
            Directory.CreateDirectory(logs);
            // With DeleteLogOlderThan at 10, a log named for 11 days ago is past the limit while
            // one named for 10 days ago is not; the name starts with the date as yyyy.MM.dd.
            var old = DateTime.Today.AddDays(-11).ToString("yyyy.MM.dd") + "_10.00_VelriRia.xml.gz";
            var recent = DateTime.Today.AddDays(-10).ToString("yyyy.MM.dd") + "_10.00_VelriRia.xml.gz";
            File.WriteAllText(Path.Combine(logs, old), "x");
            File.WriteAllText(Path.Combine(logs, recent), "x");
            Run.Connect(connectionString);

            // The clean-up is run in process through the console form's Utils link, after
            // Run.Connect has opened the catalog.
            using (var form = new ConsoleForm())
            {
                form.InitializeForm();
                form.Show();
                Dialogs.ClickLink(form, "Utils");
                Dialogs.Answer(() => Dialogs.Find<System.Windows.Forms.Button>(form, "runRemoteCleanUpButton").PerformClick());
            }

            // Only the 10-day-old log remains, so the limit deletes logs strictly older than the
            // given number of days.
            Assert.Equal(new[] { recent }, Directory.GetFiles(logs).Select(Path.GetFileName).ToArray());
        }

        /// <summary>
        /// Decompresses a gzip file and reads all of it as text; both streams are disposed once
        /// reading ends.
        /// </summary>
        private static string Gunzip(string path)
        {
            using (var stream = new GZipStream(File.OpenRead(path), CompressionMode.Decompress))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }
    }
}
