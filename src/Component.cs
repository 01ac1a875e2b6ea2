/*
 * Static data-access and housekeeping helpers shared across the application. A ServerConnection
 * assigned to AppServer is the hub. The command builders bind each SqlCommand to its open
 * connection and any pending transaction, and the typed scalar readers and GetDataTable run text
 * queries through them. EPoSDBConnectionString caches the result of one such query until
 * RefreshDataContext clears it. Settings read from the global data context drive file cleanup and
 * the SMTP error mail, while HandleErrorOfLastResort writes a plain-text crash log into a
 * per-application Errors folder and never throws.
 */
namespace VelriRia
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Net;
    using System.Net.Mail;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Configuration;
    using Advent.Data.Core;
    using Advent.CodeBase;
    using VelriRia.Data;

    class Component
    {
        /// <summary>
        /// Cached result of the settings query; null means it has not been read yet, and
        /// RefreshDataContext resets it so the next read queries again.
        /// </summary>
        private static string _EPoSDBConnectionString;
        /// <summary>
        /// Assigned from outside through AppServer; every command helper needs it set before use.
        /// </summary>
        private static ServerConnection _appServer;

        /// <summary>
        /// Reads the server setting through MyConfigFile but writes it through the executable's own
        /// configuration file. The setter changes the ApplicationServer key and needs that key to
        /// be present already.
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                return MyConfigFile.AppSettings.GetValue("ApplicationServer");
            }
            set
            {
                System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                config.AppSettings.Settings["ApplicationServer"].Value = value;
                // forceSaveAll is true, so the file is written even when the configuration system
                // sees no change.
                config.Save(ConfigurationSaveMode.Modified, true);
            }
        }

        public static string EPoSDBConnectionString
        {
            get
            {
                // ExecuteScalarToString returns an empty string rather than null for a missing or
                // non-text value. An empty result is therefore cached too and is not queried again
                // until RefreshDataContext.
                if (_EPoSDBConnectionString == null)
                {
                    _EPoSDBConnectionString = ExecuteScalarToString("select EPoSDBConnectionString from DALLARASetting");
                }
                return _EPoSDBConnectionString;
            }
        }

        public static ServerConnection AppServer
        {
            get
            {
                // Reading before assignment fails with a specific exception instead of letting
                // command construction receive a null connection.
                if (_appServer == null)
                    throw new AvAppDataServerNotInitializedException();

                return _appServer;
            }
            set
            {
                _appServer = value;
            }
        }

        public static ApplicationEnvironmentEnum AppEnvironment
        {
            get
            {
                // Any failure, such as the global context not existing yet, maps to None, so
                // callers can read this at any time.
                try
                {
                    return Program.gDBContext.Settings.AppEnvironment;
                }
                catch (Exception)
                {
                    return ApplicationEnvironmentEnum.None;
                }
            }
        }

        /// <summary>
        /// Opens a fresh connection from the current server's connection string before closing the
        /// old context's connection, so a failed open leaves the existing context in place. The
        /// static AppServer is not replaced; only the global data context moves to the new
        /// connection.
        /// </summary>
        public static void RefreshDataContext()
        {
            try
            {
                // Cleared first so the cached value is queried again after the refresh.
                _EPoSDBConnectionString = null;
                ServerConnection newAppServer = new ServerConnection() { ConnectionString = VelriRia.Component.AppServer.ConnectionString };
                newAppServer.Open();

                if (Program.gDBContext != null)
                    Program.gDBContext.Connection.Close();
                Program.gDBContext = new DTDataContext(newAppServer.ActiveConnection);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Both builders attach the active transaction when there is one, because SqlClient rejects
        /// a command on a connection with a pending transaction unless the command carries that
        /// transaction. The 300-second timeout replaces the default of 30.
        /// </summary>
        public static SqlCommand PrepareSpCommand(string sql)
        {
            SqlCommand cmd = new SqlCommand(sql, AppServer.ActiveConnection);
            if (AppServer.ActiveTransaction != null)
                cmd.Transaction = AppServer.ActiveTransaction;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 300;
            return cmd;
        }

        public static SqlCommand PrepareTextCommand(string sql)
        {
            SqlCommand cmd = new SqlCommand(sql, AppServer.ActiveConnection);
            if (AppServer.ActiveTransaction != null)
                cmd.Transaction = AppServer.ActiveTransaction;
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = 300;
            return cmd;
        }

        public static DataTable GetDataTable(string sql)
        {
            SqlDataAdapter ad = new SqlDataAdapter(PrepareTextCommand(sql));
            DataTable dt = new DataTable();
            ad.Fill(dt);
            return dt;
        }

        /// <summary>
        /// SQL NULL arrives as DBNull and no rows arrive as null. Both cases, and any type other
        /// than Int32 (for example a bigint or decimal column), yield 0. The other scalar readers
        /// follow the same pattern with their own type and default.
        /// </summary>
        public static int ExecuteScalarToInteger(string sql)
        {
            object retVal = PrepareTextCommand(sql).ExecuteScalar();
            if (retVal == null)
                return 0;
            if (retVal.GetType() == typeof(Int32))
                return Convert.ToInt32(retVal);
            return 0;
        }

        public static long ExecuteScalarToLong(string sql)
        {
            return ExecuteScalarToLong(PrepareTextCommand(sql));
        }

        /// <summary>
        /// The type must match exactly: an int column gives 0 here, so the query must yield bigint.
        /// </summary>
        public static long ExecuteScalarToLong(SqlCommand cmd)
        {
            object retVal = cmd.ExecuteScalar();
            if (retVal == null)
                return 0;
            if (retVal.GetType() == typeof(Int64))
                return Convert.ToInt64(retVal);
            return 0;
        }

        public static decimal ExecuteScalarToDecimal(SqlCommand cmd)
        {
            object retVal = cmd.ExecuteScalar();
            if (retVal == null)
                return 0;
            if (retVal.GetType() == typeof(decimal))
                return Convert.ToDecimal(retVal);
            return 0;
        }

        public static bool ExecuteScalarToBoolean(string sql)
        {
            object retVal = PrepareTextCommand(sql).ExecuteScalar();
            if (retVal == null)
                return false;
            if (retVal.GetType() == typeof(bool))
                return Convert.ToBoolean(retVal);
            return false;
        }

        public static string ExecuteScalarToString(string sql)
        {
            object retVal = PrepareTextCommand(sql).ExecuteScalar();
            if (retVal == null)
                return string.Empty;
            if (retVal.GetType() == typeof(String))
                return retVal.ToString();
            return string.Empty;
        }

        /// <summary>
        /// Returns null rather than a default date when no DateTime came back.
        /// </summary>
        public static DateTime? ExecuteScalarToDateTime(string sql)
        {
            object retVal = PrepareTextCommand(sql).ExecuteScalar();
            if (retVal == null)
                return null;
            if (retVal.GetType() == typeof(DateTime))
                return (DateTime)retVal;
            return null;
        }

        /// <summary>
        /// Returns the combined number of deleted files; both folders are filtered to *.xml. Errors
        /// from a missing folder propagate to the caller.
        /// </summary>
        public static int CleanUpFolders()
        {
            // Cleanup Archive
            int archiveFilesDeleted = CleanUpOldFiles(Program.gDBContext.Settings.ArchivePath, Program.gDBContext.Settings.DeleteArchivesOlderThan, "*.xml");

            // Cleanup Logs
            int logFilesDeleted = CleanUpOldFiles(Program.gDBContext.Settings.LogPath, Program.gDBContext.Settings.DeleteLogOlderThan, "*.xml");

            return archiveFilesDeleted + logFilesDeleted;
        }

        /// <summary>
        /// A value of 0 turns cleanup off. Age is counted in whole calendar days from the creation
        /// date to today: with olderThanDays 7, a file created 8 days ago is deleted and one
        /// created 7 days ago is kept. Files that cannot be deleted are skipped and not counted.
        /// </summary>
        private static int CleanUpOldFiles(string folder, int olderThanDays, string filter)
        {
            int count = 0;
            if (olderThanDays == 0) return 0;

            string[] files = Directory.GetFiles(folder, filter);

            for (int i = 0; i < files.Length; i++)
            {
                FileInfo fi = new FileInfo(files[i]);
                if ((DateTime.Today - fi.CreationTime.Date).Days > olderThanDays)
                {
                    try
                    {
                        File.Delete(files[i]);
                        count++;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Builds an error-report mail to a fixed recipient, taking the sender, server, port and
        /// credentials from the current settings; SSL is always on. A missing attachment file is
        /// noted in the body instead of causing a failure. Send errors propagate to the caller.
        /// </summary>
        public static void SendMail(string senderDescr, string attachFilePath)
        {
            MailMessage message = new MailMessage();
            message.From = new MailAddress(Program.gDBContext.Settings.MailAddress);
            message.To.Add("development@mailhost.example");
            message.Subject = string.Format("VelriRia Error Report - {0}", senderDescr);
            message.Body = string.Format("Error Report Generated on: {0}", DateTime.Now.ToString());

            if (!String.IsNullOrEmpty(attachFilePath))
            {
                //Add attachment                          
                if (File.Exists(attachFilePath))
                {
                    message.Attachments.Add(new Attachment(attachFilePath));
                }
                else
                {
                    message.Body = string.Format("{0}{1}{1}Attachment File does no exists: {2}", message.Body, Environment.NewLine, attachFilePath);
                }
            }

            SmtpClient smtp = new SmtpClient
            {
                Host = Program.gDBContext.Settings.SMTPServer,
                Port = (int)Program.gDBContext.Settings.SMTPPort,
                EnableSsl = true
            };

            NetworkCredential networkCredential = new NetworkCredential();
            networkCredential.UserName = Program.gDBContext.Settings.MailUserName;
            networkCredential.Password = Program.gDBContext.Settings.MailPasswordDecrypted;
          
            smtp.UseDefaultCredentials = false;
            smtp.Credentials = networkCredential;
            try
            {
                smtp.Send(message);
            }
            finally
            {
                // Disposing the attachments releases the handle on the attached file whether or
                // not sending succeeded.
                message.Attachments.Dispose();
            }
        }

        /// <summary>
        /// Formats the message, stack trace and one level of inner exception into a text log and
        /// saves it. Every failure, including a null exception, is swallowed, so this can be called
        /// from any handler.
        /// </summary>
        public static void HandleErrorOfLastResort(string source, Exception ex)
        {
            StringBuilder fileContents = new StringBuilder();
            try
            {
                string msg = ex.Message;

                fileContents.AppendLine(string.Format("Advent FTP Tool ERROR OF LAST RESORT LOG - START"));
                fileContents.AppendLine();
                fileContents.AppendLine(string.Format("Date and Time: {0}", DateTime.Now.ToString()));
                fileContents.AppendLine(string.Format("Throwing Source: {0}", source));
                fileContents.AppendLine();

                fileContents.AppendLine("---------------------------------------------------------------");
                fileContents.AppendLine(string.Format("Error Message:"));
                fileContents.AppendLine(string.Format("{0}", msg));
                fileContents.AppendLine("---------------------------------------------------------------");
                fileContents.AppendLine(string.Format("Error Stack Trace:"));
                fileContents.AppendLine(ex.StackTrace);
                fileContents.AppendLine("---------------------------------------------------------------");

                if (ex.InnerException != null)
                {
                    fileContents.AppendLine(string.Format("Inner Error Message:"));
                    fileContents.AppendLine(ex.InnerException.Message);
                    fileContents.AppendLine("---------------------------------------------------------------");
                    fileContents.AppendLine(string.Format("Inner Error Stack Trace:"));
                    fileContents.AppendLine(ex.InnerException.StackTrace);
                    fileContents.AppendLine("---------------------------------------------------------------");
                }

                fileContents.AppendLine();
                fileContents.AppendLine(string.Format("Advent FTP Tool ERROR OF LAST RESORT LOG - END"));

                SaveErrorLogFile(source, fileContents.ToString());
            }
            catch (Exception)
            {
            }
        }

        private static void SaveErrorLogFile(string baseFileName, string fileContent)
        {
            // The file name is a timestamp to the minute followed by the source, so repeated
            // errors within the same minute depend on GetUniqueFileName.
            File.WriteAllText(GetUniqueFileName(string.Format("{0}_{1}", DateTime.Now.ToString("yyyy.MM.dd_HH.mm"), baseFileName)), fileContent);
        }


        /// <summary>
        /// Tries name.log, then name (2).log, name (3).log and so on. If every candidate up to 9998
        /// exists, the loop ends on name (9998).log, which WriteAllText then overwrites.
        /// </summary>
        private static string GetUniqueFileName(string baseFileName)
        {
            string newFileName = Path.Combine(AppFolderErrors, baseFileName + ".log");
            if (File.Exists(newFileName))
            {
                for (int i = 2; i < 9999; i++)
                {
                    newFileName = Path.Combine(AppFolderErrors, string.Format("{0} ({1}).log", baseFileName, i.ToString()));
                    if (!File.Exists(newFileName))
                        break;
                }
            }
            return newFileName;
        }


        /// <summary>
        /// Creates CommonApplicationData\ProductName\Errors as needed. If the lookup or creation
        /// fails, the user's personal documents folder is returned instead.
        /// </summary>
        public static string AppFolderErrors
        {
            get
            {
                try
                {
                    //Get common appdata folder for this app
                    string folder = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), Application.ProductName);
                    if (!Directory.Exists(folder))
                        Directory.CreateDirectory(folder);

                    //Replace with APPDIR\Errors
                    folder = Path.Combine(folder, "Errors");
                    if (!Directory.Exists(folder))
                        Directory.CreateDirectory(folder);

                    return folder;
                }
                catch (Exception)
                {
                    return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
            }
        }

    }

}
