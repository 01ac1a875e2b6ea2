/*
 * Prepares and upgrades the ConnectDT database, then either opens the interactive console or runs
 * one unattended job. Main checks the command line. With no arguments it shows the console form.
 * With "/s" it runs in silent mode: it uploads an upgrade log, hands off to the upgrade manager,
 * or passes arguments to SilentModeManager. Both paths first go through ConnectToServer, which
 * tests the connection, publishes it through Component.AppServer and runs every
 * RunVersionUpgrade_vNN step in one transaction. Those steps can set _rs_odbc_overwrite_files,
 * which then decides whether the RS ODBC script files on disk get rewritten. Every version step
 * reads SysInfo.BuildVersion again and only acts on the exact build it expects, so the steps must
 * stay in ascending order.
 */
using Advent.CodeBase;
using Advent.Data.Core;
using Advent.Messages;
using Advent.Security;
using Advent.Windows.Forms;
using System;
using System.IO;
using System.Linq;
using Xceed.Editors;
using Xceed.Grid;
using Xceed.SmartUI;

namespace VelriRia
{
    /// <summary>
    /// All state is static. The connection, the data context and the overwrite flag are shared by
    /// every method here, and each is set by an earlier step and read by a later one.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Silent mode reads it for IsParametersSet, Settings.LogPath and FirstShop.ShopCode, and
        /// the script-file step reads it for Settings.ArchivePath. Each read uses it directly, so
        /// it must already hold a context at those points.
        /// </summary>
        public static Data.DTDataContext gDBContext;
        /// <summary>
        /// A new connection object is created at the start of every ConnectToServer call, retries
        /// included. It is handed to Component.AppServer only after a test Open and Close succeed.
        /// TryServerConnection reads its ConnectionString to prefill the dialog.
        /// </summary>
        public static ServerConnection gAppServer;

        /// <summary>
        /// Starts false, so existing RS ODBC script files are kept. Several version steps set it
        /// true, and v63 sets it false. Its value after the whole chain has run decides whether
        /// RunVersionUpgrade_RSODBC_ScriptFiles rewrites the nine files.
        /// </summary>
        public static bool _rs_odbc_overwrite_files = false;

        /// <summary>
        /// Builds an integer checksum from the characters of tranType. For "ab", the upper form
        /// "AB" gives 65+66=131; adding 2 non-space characters gives 133; adding upper 'A' (65)
        /// gives 198; adding lower 'b' (98) gives 296. A null input throws at ToUpper, and an empty
        /// string throws at tranType[0].
        /// </summary>
        private static int EPoSSpecific_HT_FormatTranType(string tranType)
        {
            // Running sum of code points plus the extra terms added after the loop.
            int total = 0;
            // Spaces still add their code point (32) to total, but they are not counted here.
            int nonSpaceCount = 0;
            // The loop sums the upper-case form, so "ab" and "AB" give the same loop total.
            string upperTranType = tranType.ToUpper();

            foreach (char c in upperTranType)
            {
                // Adds the code point of each upper-cased character.
                total += char.ConvertToUtf32(c.ToString(), 0);

                if (c != ' ')
                    nonSpaceCount++;
            }

            // Adds the non-space length, so "A B" gets 2 here rather than 3.
            total += nonSpaceCount;
            // The first character is weighted again in its upper-case form.
            total += char.ConvertToUtf32(tranType[0].ToString().ToUpper(), 0);
            // The last character is weighted again in its lower-case form, so a one-character
            // input adds both cases of the same letter: "a" gives 65+1+65+97=228.
            total += char.ConvertToUtf32(tranType[tranType.Length - 1].ToString().ToLower(), 0);

            return total;
        }

        /// <summary>
        /// WinForms dialogs and the clipboard need a single-threaded apartment, so the entry thread
        /// is marked STA.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Stays false until the silent branch is chosen, so the catch block below shows a
            // message box only for interactive runs.
            bool isSilentMode = false;

            try
            {
                // Both calls must come before any window is created;
                // SetCompatibleTextRenderingDefault throws if a window already exists.
                System.Windows.Forms.Application.EnableVisualStyles();
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

                // The licence keys are set before any form is built, because ConsoleForm and
                // SqlServerConnectionForm are created later in this method or in ConnectToServer.
                SetXCeedLicense();

                // Element 0 is the executable path, so "VelriRia.exe /s get" gives three elements
                // and a bare start gives one.
                string[] args = System.Environment.GetCommandLineArgs();

                if (args.Length == 1)
                {//no argument. runs in interactive editor mode

                    // An interactive ConnectToServer returns false when the user cancels a
                    // connection dialog or declines to retry. The program then ends with exit code
                    // 0 and no form.
                    if (!ConnectToServer(false)) //server connection does not open
                        return;

                    // InitializeForm runs before Application.Run, so the form is fully built when
                    // the message loop starts.
                    var aForm = new ConsoleForm();
                    aForm.InitializeForm();

                    // Blocks until the console form closes.
                    System.Windows.Forms.Application.Run(aForm);
                }
                else
                {
                    // Set before validation, so even a bad switch is only written to the event log
                    // and never shown in a message box.
                    isSilentMode = true;

                    // Throws unless args[1], trimmed and lower-cased, is "/s"; "/S" and " /s "
                    // both pass.
                    ValidateCommandLineArgument(args);
                    // In silent mode every connection failure throws instead of returning false,
                    // so the bool result can be ignored here.
                    ConnectToServer(true);

                    // Silent runs need stored parameters; without them the exception is logged in
                    // the catch and the exit code becomes 1.
                    if (!gDBContext.IsParametersSet())
                        throw new Exception(Properties.Resources.ErrorMessage_ParameterNotInitialized);

                    string arguments = string.Empty;

                    // A third argument is an explicit command. When only "/s" is given, the
                    // command is fetched online instead.
                    if (args.Length > 2)
                    {
                        arguments = args[2];
                        if (arguments == "upgrade")
                        {// upgrade successful. upload upgrade log file to remote server
                            // With fewer than five arguments nothing is uploaded and the method
                            // ends here with exit code 0, skipping the silent manager and
                            // CleanUpFolders.
                            if (args.Length < 5)
                                return;

                            // Any value other than "true" in any letter case counts as a failed
                            // upgrade, and the log file name is built to match.
                            UploadUpgradeLog(args[3].ToLower() == "true", args[4]);

                            // Cleared after the upload, so the silent manager below runs with an
                            // empty argument string.
                            arguments = string.Empty;
                        }
                    }
                    else //get arguments from ConnectDT keeper
                    {
                        // Returns "", an upgrade command or a "get" command. For "get" the four
                        // characters "get " are cut off below, so "get 2024 all" becomes "2024
                        // all" before it reaches SilentModeManager.
                        arguments = GetOnlineArguments();

                        // The text looks like: upgrade "C:\tmp\pkg".
                        if (arguments.ToLower().StartsWith("upgrade")) // upgrade not successful: call upgrade manager
                        {
                            // The upgrade manager is expected next to this executable, under a
                            // fixed file name.
                            var managerPath = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "VelriRiaUpgradeManager.exe");
                            // Passed to the manager as the folder for its log.
                            var logTargetFolder = gDBContext.Settings.LogPath;

                            // Adds the application folder and the log folder, each quoted so paths
                            // with spaces stay single arguments: upgrade "C:\tmp\pkg" "C:\App"
                            // "C:\Logs".
                            arguments = string.Format("{0} \"{1}\" \"{2}\"", arguments, Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), logTargetFolder);

                            // Process.Start does not wait for the manager to finish. The return
                            // below then ends this process without running the silent manager or
                            // CleanUpFolders.
                            System.Diagnostics.Process.Start(managerPath, arguments);

                            return;
                        }
                        else if (arguments.ToLower().StartsWith("get"))
                            arguments = arguments.Substring(4);
                    }

                    // Every silent command that reaches this point, including the empty one left
                    // after an upgrade-log upload, is handled by SilentModeManager.Run.
                    var silentManager = new SilentModeManager();
                    // A false result only sets exit code 1; CleanUpFolders still runs afterwards.
                    if (!silentManager.Run(arguments))
                        System.Environment.ExitCode = 1;

                    // Reached only when nothing above threw and no early return was taken.
                    Component.CleanUpFolders();
                }
            }
            catch (Exception ex)
            {
                // Every failure is written to the Windows event log, whatever the mode.
                LogService.LogErrorOnWindowsLog("Program.Main", ex, "Application was shut down");

                // Interactive users also see the message; silent runs stay quiet so that no dialog
                // blocks an unattended process.
                if (!isSilentMode)
                    Advent.Windows.Forms.MyMessageBox.ErrorBox(ex.Message);

                // Lets a calling scheduler or script detect the failure.
                System.Environment.ExitCode = 1;
            }
        }

        /// <summary>
        /// Returns "" when no account ID is set or no request is waiting. An available upgrade is
        /// checked first, so it hides any pending "get" request for that run.
        /// </summary>
        private static string GetOnlineArguments()
        {
            //get account ids
            if (FTPService.FTPAccount.AccountIDIsNotSet)
                return string.Empty;

            // A null document means no upgrade is waiting on the remote side.
            var doc = FTPService.DownloadRemoteArguments("upgrade");

            if (doc != null) //upgrade is available
            {
                // If the document has no downloadLink element, the indexer yields null and reading
                // InnerText throws; Main's catch then logs that.
                var dLink = doc.GetElementsByTagName("downloadLink")[0].InnerText.Trim();
                // DownloadUpgradePackage fetches the package, and its result is quoted so Main can
                // pass it on as one argument.
                return string.Format("upgrade \"{0}\"", FTPService.DownloadUpgradePackage(dLink));
            }
            else if (Component.AppEnvironment == ApplicationEnvironmentEnum.Shop)
            {
                // Only the Shop environment checks for "get" requests.
                doc = FTPService.DownloadRemoteArguments("get");

                if (doc != null) //there is PSV import request for this client
                    return string.Format("get {0}", doc.GetElementsByTagName("getArguments")[0].InnerText);
            }

            return string.Empty;
        }

        private static void UploadUpgradeLog(bool success, string logPath)
        {
            var logFileName = Path.GetFileNameWithoutExtension(logPath);

            // Head office has no single shop, so "_HO" stands in for the shop code. Other
            // environments read FirstShop.ShopCode from gDBContext.
            if (Component.AppEnvironment == ApplicationEnvironmentEnum.HeadOffice)
                logFileName = string.Format("{0}_HO", logFileName);
            else
                logFileName = string.Format("{0}_{1}", logFileName, gDBContext.FirstShop.ShopCode);

            // The extension becomes .log whatever the source file's extension was.
            logFileName = string.Format("{0}_{1}.log", logFileName, success ? "SUCCESS" : "FAILURE");

            // Appends the new file name, as text with no line break, to the end of the log file
            // before it is moved.
            File.AppendAllText(logPath, logFileName);

            // The renamed file stays in the log's own folder.
            logFileName = Path.Combine(Path.GetDirectoryName(logPath), logFileName);

            // File.Move throws if a file with the new name already exists, and that exception
            // reaches Main's catch.
            File.Move(logPath, logFileName);

            // Uploads the renamed path, not the original one.
            FTPService.UploadRemoteResponse(logFileName);
        }

        /// <summary>
        /// Sets the licence keys for the three Xceed libraries imported above; Main calls this
        /// before any form is built.
        /// </summary>
        private static void SetXCeedLicense()
        {
            Xceed.Grid.Licenser.LicenseKey = XceedLicencer.GridLicense;
            Xceed.Editors.Licenser.LicenseKey = XceedLicencer.EditorsLicense;
            Xceed.SmartUI.Licenser.LicenseKey = XceedLicencer.SmartUILicense;
        }

        /// <summary>
        /// Makes sure there is a working connection string, tests it by opening and closing the
        /// server, publishes it to Component and then upgrades the schema. In interactive mode a
        /// missing or failing string leads to the connection dialog, and after the user saves a new
        /// string the method calls itself again. This repeats until a connection works or the user
        /// cancels. In silent mode the same failures throw.
        /// </summary>
        private static bool ConnectToServer(bool silentMode)
        {
            // A fresh object on each call, so a retry never reuses a connection string that
            // already failed.
            gAppServer = new ServerConnection();

            // The stored string is encrypted; an empty one means no connection has been set up
            // yet.
            if (String.IsNullOrEmpty(Component.ConnectionString))
            {
                if (silentMode)
                    throw new Exception(Properties.Resources.ErrorMessage_InvalidConnString);
                else
                {
                    // TryServerConnection saves a new encrypted string only when the dialog ends
                    // with OK, so the recursive call then finds a non-empty string. Cancel returns
                    // false, and && skips the recursion.
                    return ((TryServerConnection() && ConnectToServer(silentMode)));
                }
            }

            DataProtectionService service = new DataProtectionService();
            // Decrypted only in memory; Component.ConnectionString keeps the encrypted form.
            gAppServer.ConnectionString = service.DecryptConnectionString(Component.ConnectionString);

            try
            {
                // Opened only to prove the string works; it is closed again right after.
                gAppServer.Open();
            }
            catch (Exception ex)
            {
                // Silent mode rethrows, so Main logs the failure and sets exit code 1.
                if (silentMode)
                    throw ex;
                else if (MyMessageBox.IsConfirmed(new TryNewConnectionOnError(ex).ToString()))
                {
                    // Same retry loop as for an empty string: the dialog is prefilled with the
                    // failing decrypted string, and OK leads to another full attempt.
                    return (TryServerConnection() && ConnectToServer(silentMode));
                }
                else
                    return false;
            }

            // The test connection is closed before it is published; the transaction in
            // RunVersionUpgrades works through Component.AppServer.
            gAppServer.Close();

            // Must come before RunVersionUpgrades, because every upgrade query and transaction
            // call goes through Component.AppServer.
            Component.AppServer = gAppServer;

            // Runs before InitDatabaseColumns and RefreshDataContext, so both see the upgraded
            // schema. It also sets _rs_odbc_overwrite_files, which the script-file step reads.
            RunVersionUpgrades(silentMode);//this method shall be called after each upgrade that add new parameters or tables
            PSV.PsvImportManager.InitDatabaseColumns();
            Component.RefreshDataContext();
            // Runs last, after RunVersionUpgrades has set the overwrite flag. In silent mode its
            // errors throw; in interactive mode they only show a message box and this method still
            // returns true.
            RunVersionUpgrade_RSODBC_ScriptFiles(silentMode);

            return true;
        }
        /// <summary>
        /// Only the first user argument is checked; later ones are read by Main.
        /// </summary>
        private static void ValidateCommandLineArgument(string[] args)
        {
            // The rejected value is put into the message after trimming, but not lower-cased.
            if (args[1].Trim().ToLower() != "/s")
                throw new Exception(string.Format(Properties.Resources.ErrorMessage_InvalidParameter, args[1].Trim()));
        }
        /// <summary>
        /// Shows the SQL Server connection dialog. Returns true only after a new encrypted string
        /// has been saved; Cancel or any exception returns false.
        /// </summary>
        private static bool TryServerConnection()
        {
            try
            {
                // Invoke the connection form
                var connectionForm = new SqlServerConnectionForm();
                // The form is initialised before its ConnectionString is set, so the prefill is
                // not overwritten by initialisation.
                connectionForm.InitializeForm();
                // This is the decrypted string after a failed Open, or the new object's value when
                // no string was stored.
                connectionForm.ConnectionString = gAppServer.ConnectionString;
                if (connectionForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Saves the string in encrypted form; ConnectToServer decrypts it again on the
                    // next attempt.
                    Component.ConnectionString = new DataProtectionService().EncryptConnectionString(connectionForm.ConnectionString);

                    // The confirmation is shown before the retry; the retry still tests the new
                    // string with Open.
                    MyMessageBox.Show(Properties.Resources.Message_ServerConnectionConfigured);

                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Errors are shown in a dialog because this method runs only in interactive mode.
                MyMessageBox.ErrorBox(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Runs every version step inside one transaction. Any exception from any step rolls back
        /// all changes made in this pass and is thrown on to the caller. Each step reads
        /// BuildVersion again, so one pass can move a database through several builds, but only if
        /// each step's scripts change BuildVersion to the value the next step checks.
        /// </summary>
        private static void RunVersionUpgrades(bool silentMode)
        {
            try
            {
                // One transaction covers all steps, including the v11 deletions that can follow
                // user prompts.
                Component.AppServer.BeginTransaction();

                // Runs on every connection, whatever the BuildVersion.
                RunVersionUpgrade_v09();
                // Receives the mode because it may need to ask the user before deleting shop data.
                RunVersionUpgrade_v11(silentMode);
                RunVersionUpgrade_v13();
                RunVersionUpgrade_v18();
                RunVersionUpgrade_v25();
                RunVersionUpgrade_v27();
                RunVersionUpgrade_v34();
                RunVersionUpgrade_v36();
                RunVersionUpgrade_v41();
                RunVersionUpgrade_v42();
                RunVersionUpgrade_v43();
                RunVersionUpgrade_v44();
                RunVersionUpgrade_v45();
                RunVersionUpgrade_v46();
                RunVersionUpgrade_v47();
                RunVersionUpgrade_v48();
                RunVersionUpgrade_v49();
                RunVersionUpgrade_v50();
                RunVersionUpgrade_v51();
                RunVersionUpgrade_v52();
                RunVersionUpgrade_v53();
                RunVersionUpgrade_v54();
                RunVersionUpgrade_v55();
                RunVersionUpgrade_v56();
                RunVersionUpgrade_v57();
                RunVersionUpgrade_v58();
                RunVersionUpgrade_v59();
                RunVersionUpgrade_v60();
                RunVersionUpgrade_v61();
                RunVersionUpgrade_v62();
                RunVersionUpgrade_v63();
                RunVersionUpgrade_v64();
                RunVersionUpgrade_v65();
                // There is no v66 step. RunVersionUpgrade_v67 accepts both 65 and 66, so a
                // database at 66 still moves on.
                RunVersionUpgrade_v67();
                RunVersionUpgrade_v68();
                RunVersionUpgrade_v69();
                RunVersionUpgrade_v70();
                RunVersionUpgrade_v71();
                RunVersionUpgrade_v72();
                RunVersionUpgrade_v73();
                RunVersionUpgrade_v74();
                RunVersionUpgrade_v75();
                RunVersionUpgrade_v76();
                RunVersionUpgrade_v77();
                RunVersionUpgrade_v78();
                RunVersionUpgrade_v79();
                RunVersionUpgrade_v80();
                RunVersionUpgrade_v81();
                RunVersionUpgrade_v82();
                RunVersionUpgrade_v83();
                RunVersionUpgrade_v84();
                RunVersionUpgrade_v85();
                RunVersionUpgrade_v86();
                RunVersionUpgrade_v87();
                RunVersionUpgrade_v88();
                RunVersionUpgrade_v89();
                RunVersionUpgrade_v90();
                RunVersionUpgrade_v91();
                RunVersionUpgrade_v92();
                RunVersionUpgrade_v93();
                RunVersionUpgrade_v94();
                RunVersionUpgrade_v95();
                RunVersionUpgrade_v96();

                // Reached only if every step finished, so a partly applied chain is never
                // committed.
                Component.AppServer.Commit();
            }
            catch (Exception)
            {
                // Undoes every step of this pass, then rethrows with the step's wrapped message.
                Component.AppServer.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Splits a script at "GO" followed by a line break and runs each piece as its own command.
        /// The split is case-sensitive and uses Environment.NewLine, so "go" in lower case or a GO
        /// without a following line break does not split. Any failing piece stops the batch.
        /// </summary>
        private static void RunSQLBatchFile(string sqlBatch)
        {
            // GO is a batch separator for SQL tools and not a T-SQL statement, so it is cut out
            // instead of being sent to the server.
            var separator = new string[] { string.Format("GO{0}", System.Environment.NewLine) };
            // RemoveEmptyEntries drops the empty piece after a trailing separator:
            // "A\r\nGO\r\nB\r\nGO\r\n" gives two pieces, "A\r\n" and "B\r\n".
            var queries = sqlBatch.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);

            foreach (string query in queries)
            {
                try
                {
                    // Each piece is sent on its own; pieces that already ran are not undone here
                    // but by the caller's rollback.
                    Component.PrepareTextCommand(query).ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // Reports the zero-based index of the first piece whose text equals the
                    // failing one, followed by the server's message. The original message text
                    // stays inside the new one, so callers can still search it.
                    throw new Exception(string.Format("ERROR: RunSQLBatchFile: Segment Index {1}:{0}{2}",
                        System.Environment.NewLine, Array.IndexOf(queries, query), ex.Message));
                }
            }
        }

        /// <summary>
        /// Has no version check, so Upgrade_v09 runs at every start and must succeed again on a
        /// database it has already been applied to.
        /// </summary>
        private static void RunVersionUpgrade_v09()
        {
            try
            {
                Component.PrepareTextCommand(Properties.Resources.Upgrade_v09).ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Wraps any failure with a fixed message about the FTPAccount table, keeping the
                // original message.
                throw new Exception(string.Format("Unable to create FTPAccount table!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }

        /// <summary>
        /// Stops startup when the validation query reports the old setup. Silent mode always
        /// throws. Interactive mode needs two confirmations before it deletes three tables' data;
        /// refusing either one throws "Application Aborted!", which rolls back the transaction.
        /// </summary>
        private static void RunVersionUpgrade_v11(bool isSilentMode)
        {
            // The shared opening text for both modes; the interactive branch appends its
            // instructions to it.
            string mismatchMessage = "Version Mismatch!!!\n\n" +
                    "VelriRia has been upgraded to version 1.0.0.11 or higher and the current IsMultiShop setting is turned on, " +
                    "the system needs to be re-configured.";

            // Calls the parameterless overload, which returns true only when the validation query
            // says reconfiguration is needed.
            if (RunVersionUpgrade_v11())
            {
                // A silent run cannot ask the user, so it throws and tells them to start the
                // console.
                if (isSilentMode)
                    throw new Exception(mismatchMessage + "\n\nPlease run the VelriRia console.");
                else
                {
                    mismatchMessage += "\n\nPLEASE COMPLETE THE FOLLOWING TASKS\n" +
                        "   1. Take a note of the records on table DALLARAShop\n" +
                        "   2. Take a back-up of ConnectDT database\n" +
                        "   3. Click 'Yes' to continue\n\n" +
                        "Click 'No' to abort application now.";

                    // First confirmation: No throws and aborts startup.
                    if (MyMessageBox.IsConfirmed(mismatchMessage))
                    {
                        // Second confirmation, because the deletions below cannot be recovered
                        // once the transaction commits.
                        if (MyMessageBox.IsConfirmed("*** IMPORTANT ***\n\n" +
                            "IF YOU CONTINUE THE SHOP SETTINGS WILL BE DELETED, ARE YOU SURE YOU WANT TO PROCEED?"))
                        {
                            // Clears DALLARAShopTable first, then DALLARAShop, then
                            // DALLARAAccount, all inside the open transaction.
                            Component.PrepareTextCommand("delete from DALLARAShopTable").ExecuteNonQuery();
                            Component.PrepareTextCommand("delete from DALLARAShop").ExecuteNonQuery();
                            Component.PrepareTextCommand("delete from DALLARAAccount").ExecuteNonQuery();
                        }
                        else
                            throw new Exception("Application Aborted!");
                    }
                    else
                        throw new Exception("Application Aborted!");
                }
            }
        }
        /// <summary>
        /// Runs the Upgrade_v11_Validate query and turns the scalar result into a bool.
        /// </summary>
        private static bool RunVersionUpgrade_v11()
        {
            try
            {
                return Component.ExecuteScalarToBoolean(Properties.Resources.Upgrade_v11_Validate);
            }
            catch (Exception ex)
            {
                // An "invalid column name" error from the validation query counts as "no
                // reconfiguration needed", not as a failure; any other error is rethrown.
                if (ex.Message.ToLower().Contains("invalid column name"))
                    return false;
                else
                    throw;
            }
        }
        /// <summary>
        /// Covers every build up to 8, not a single build: 8 or lower runs Upgrade_v13.
        /// </summary>
        private static void RunVersionUpgrade_v13()
        {
            try
            {
                // BuildVersion is read from SysInfo afresh at each step, so changes from earlier
                // steps in this pass are seen here.
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") <= 8)
                    RunSQLBatchFile(Properties.Resources.Upgrade_v13);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.13!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs for any build below 10. A database at 8 that leaves v13 still below 10 gets this
        /// step too.
        /// </summary>
        private static void RunVersionUpgrade_v18()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") < 10)
                    RunSQLBatchFile(Properties.Resources.Upgrade_v18);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.10!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs for any build below 11. Later steps from v27 onwards match one exact build.
        /// </summary>
        private static void RunVersionUpgrade_v25()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") < 11)
                    RunSQLBatchFile(Properties.Resources.Upgrade_v25);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.11!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// From here on each step matches exactly one build, so a database whose build falls
        /// between two checks is skipped by every later step.
        /// </summary>
        private static void RunVersionUpgrade_v27()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 11)
                    RunSQLBatchFile(Properties.Resources.Upgrade_v27);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.12!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }

        /// <summary>
        /// Runs only at build 12.
        /// </summary>
        private static void RunVersionUpgrade_v34()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 12)
                    RunSQLBatchFile(Properties.Resources.Upgrade_v34);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.13!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 13.
        /// </summary>
        private static void RunVersionUpgrade_v36()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 13)
                    RunSQLBatchFile(Properties.Resources.Upgrade_v36);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.14!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Two entry points: build 14 first runs EPoSLink_init and then Upgrade_v41, while build 40
        /// runs only Upgrade_v41.
        /// </summary>
        private static void RunVersionUpgrade_v41()
        {
            try
            {
                // Read once and used for both checks below.
                int ver = Component.ExecuteScalarToInteger("select BuildVersion from SysInfo");

                if (ver == 14 || ver == 40) // ver 40 is problematic version that needs to be fixed
                {
                    if (ver == 14)
                        RunSQLBatchFile(Properties.Resources.EPoSLink_init);

                    RunSQLBatchFile(Properties.Resources.Upgrade_v41);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.41!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 41, so both paths through v41 end up here.
        /// </summary>
        private static void RunVersionUpgrade_v42()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 41)
                    RunSQLBatchFile(Properties.Resources.Upgrade_v42);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.42!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 42.
        /// </summary>
        private static void RunVersionUpgrade_v43()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 42)
                    RunSQLBatchFile(Properties.Resources.Upgrade_v43);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.43!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 43.
        /// </summary>
        private static void RunVersionUpgrade_v44()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 43)
                    RunSQLBatchFile(Properties.Resources.Upgrade_v44);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.44!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 44 the EPoSLink script runs before the main upgrade script.
        /// </summary>
        private static void RunVersionUpgrade_v45()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 44)
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_1);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v45);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.45!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 45.
        /// </summary>
        private static void RunVersionUpgrade_v46()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 45)
                    RunSQLBatchFile(Properties.Resources.Upgrade_v46);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.46!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 46.
        /// </summary>
        private static void RunVersionUpgrade_v47()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 46)
                    RunSQLBatchFile(Properties.Resources.Upgrade_v47);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.47!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 47 the EPoSLink script runs before Upgrade_v48.
        /// </summary>
        private static void RunVersionUpgrade_v48()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 47)
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_2);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v48);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.48!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 48 the EPoSLink script runs before Upgrade_v49.
        /// </summary>
        private static void RunVersionUpgrade_v49()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 48)
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_3);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v49);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.49!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 49 the link set-up script runs before Upgrade_v50.
        /// </summary>
        private static void RunVersionUpgrade_v50()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 49)
                {
                    RunSQLBatchFile(Properties.Resources.CALRIRIALink_Init);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v50);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.50!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 50.
        /// </summary>
        private static void RunVersionUpgrade_v51()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 50)
                    RunSQLBatchFile(Properties.Resources.Upgrade_v51);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.51!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 51 Upgrade_v52 runs first, then EPoSLink scripts 4 to 7, RSLink_10_Init and the
        /// four RSLink scripts. A failure in any of them rolls back the whole pass.
        /// </summary>
        private static void RunVersionUpgrade_v52()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 51)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v52);
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_4);
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_5);
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_6);
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_7);
                    RunSQLBatchFile(Properties.Resources.RSLink_10_Init);

                    // The helper runs these four in the order given: retail init, franchise init,
                    // retail get, franchise get.
                    RunVersionUpgrade_RSLink(
                        Properties.Resources.RSLink_20_Retail_Init,
                        Properties.Resources.RSLink_30_Franchise_Init,
                        Properties.Resources.RSLink_40_Retail_get,
                        Properties.Resources.RSLink_50_Franchise_get
                    );
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.52!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 52.
        /// </summary>
        private static void RunVersionUpgrade_v53()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 52)
                    RunSQLBatchFile(Properties.Resources.Upgrade_v53);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.53!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 53 Upgrade_v54 must succeed. The two EPoSLink scripts after it may fail with an
        /// "invalid column name" error without stopping the step.
        /// </summary>
        private static void RunVersionUpgrade_v54()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 53)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v54);

                    // the next 2 scripts are intended to correct a previous error, and may fail
                    try
                    {
                        // If script 8 fails, script 9 is skipped too, because both sit in one try
                        // block.
                        RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_8);
                        RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_9);
                    }
                    catch (Exception ex)
                    {
                        // RunSQLBatchFile keeps the server's message inside its own, so this check
                        // still finds the text. Any other error goes to the outer catch.
                        if (!ex.Message.ToLower().Contains("invalid column name"))
                            throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.54!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 54 EPoSLink scripts 8 and 9 run again, this time with no tolerance for errors,
        /// followed by script 10, a link upgrade and one RSLink script.
        /// </summary>
        private static void RunVersionUpgrade_v55()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 54)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v55);
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_8);
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_9);
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_10);
                    RunSQLBatchFile(Properties.Resources.CALRIRIALink_Upgrade_01);
                    // A single-script call to the RSLink helper.
                    RunVersionUpgrade_RSLink(
                        Properties.Resources.RSLink_60_Upgrade_01
                    );
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.55!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 55.
        /// </summary>
        private static void RunVersionUpgrade_v56()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 55)
                    RunSQLBatchFile(Properties.Resources.Upgrade_v56);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.56!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 56.
        /// </summary>
        private static void RunVersionUpgrade_v57()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 56)
                    RunSQLBatchFile(Properties.Resources.Upgrade_v57);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.57!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }

        /// <summary>
        /// At build 57 the RS ODBC, Captiva init and main scripts run in that order. Then the
        /// overwrite flag is set, so the script files on disk are rewritten after this pass.
        /// </summary>
        private static void RunVersionUpgrade_v58()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 57)
                {
                    RunSQLBatchFile(Properties.Resources.RSODBCLink_Init);
                    RunSQLBatchFile(Properties.Resources.CaptivaLink_Init_00);
                    RunSQLBatchFile(Properties.Resources.CaptivaLink_Init_01);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v58);

                    // Set only after all four scripts succeed; if one throws, the flag is left as
                    // it was.
                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.58!{0}{0}Error Message:{0}{1}",
                    System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 58 it runs Upgrade_v59 and asks for the script files to be rewritten.
        /// </summary>
        private static void RunVersionUpgrade_v59()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 58)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v59);

                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.59!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 59 the RS ODBC upgrade runs before Upgrade_v60, and the files are marked for
        /// rewriting.
        /// </summary>
        private static void RunVersionUpgrade_v60()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 59)
                {
                    RunSQLBatchFile(Properties.Resources.RSODBCLink_Upgrade_v1);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v60);

                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.60!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 60 it runs Upgrade_v61 and sets the overwrite flag.
        /// </summary>
        private static void RunVersionUpgrade_v61()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 60)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v61);

                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.61!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 61 the second RS ODBC upgrade runs before Upgrade_v62, and the files are marked
        /// for rewriting.
        /// </summary>
        private static void RunVersionUpgrade_v62()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 61)
                {
                    RunSQLBatchFile(Properties.Resources.RSODBCLink_Upgrade_v2);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v62);

                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.62!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 62 this step clears the overwrite flag. A later step in the same pass, such as
        /// v64, sets it again, so only the last setter in the pass counts.
        /// </summary>
        private static void RunVersionUpgrade_v63()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 62)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v63);

                    // Clears any true left by steps v58 to v62 in this pass.
                    _rs_odbc_overwrite_files = false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.63!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 63 it sets the overwrite flag again after Upgrade_v64.
        /// </summary>
        private static void RunVersionUpgrade_v64()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 63)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v64);

                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.64!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 64 and sets the overwrite flag.
        /// </summary>
        private static void RunVersionUpgrade_v65()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 64)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v65);

                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.65!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Accepts both 65 and 66; EPoSLink scripts 11 and 12 run before Upgrade_v67.
        /// </summary>
        private static void RunVersionUpgrade_v67()
        {
            try
            {
                int ver = Component.ExecuteScalarToInteger("select BuildVersion from SysInfo");

                // Read once so that the single check covers both builds.
                if (ver == 65 || ver == 66) // ver 66 is a patched version. we can't leave this in versioning as may break pos during upgrade
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_11);
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_12);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v67);

                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.67!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 67 and sets the overwrite flag.
        /// </summary>
        private static void RunVersionUpgrade_v68()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 67)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v68);

                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.68!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 68 EPoSLink script 13 runs before Upgrade_v69; the overwrite flag is left
        /// unchanged.
        /// </summary>
        private static void RunVersionUpgrade_v69()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 68)
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_13);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v69);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.69!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 69 and sets the overwrite flag.
        /// </summary>
        private static void RunVersionUpgrade_v70()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 69)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v70);

                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.70!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 70 and sets the overwrite flag.
        /// </summary>
        private static void RunVersionUpgrade_v71()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 70)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v71);

                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.71!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 71 EPoSLink script 14 runs before Upgrade_v72; the flag is left unchanged.
        /// </summary>
        private static void RunVersionUpgrade_v72()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 71)
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_14);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v72);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.72!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 72 EPoSLink script 15 runs before Upgrade_v73.
        /// </summary>
        private static void RunVersionUpgrade_v73()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 72)
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_15);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v73);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.73!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 73 EPoSLink script 16 runs before Upgrade_v74, and the overwrite flag is set.
        /// </summary>
        private static void RunVersionUpgrade_v74()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 73)
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_16);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v74);

                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.74!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 74 EPoSLink script 17 runs before Upgrade_v75.
        /// </summary>
        private static void RunVersionUpgrade_v75()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 74)
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_17);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v75);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.75!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 75, with one script.
        /// </summary>
        private static void RunVersionUpgrade_v76()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 75)
                    RunSQLBatchFile(Properties.Resources.Upgrade_v76);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.76!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 76 EPoSLink scripts 18 and 19 run, in that order, before Upgrade_v77.
        /// </summary>
        private static void RunVersionUpgrade_v77()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 76)
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_18);
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_19);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v77);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.77!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 77.
        /// </summary>
        private static void RunVersionUpgrade_v78()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 77)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v78);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.78!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 78 EPoSLink script 20 runs before Upgrade_v79.
        /// </summary>
        private static void RunVersionUpgrade_v79()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 78)
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_20);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v79);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.79!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 79 EPoSLink script 21 runs before Upgrade_v80.
        /// </summary>
        private static void RunVersionUpgrade_v80()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 79)
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_21);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v80);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.80!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 80 and sets the overwrite flag.
        /// </summary>
        private static void RunVersionUpgrade_v81()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 80)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v81);
                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.81!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 81 and sets the overwrite flag.
        /// </summary>
        private static void RunVersionUpgrade_v82()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 81)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v82);
                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.82!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 82; the flag is left unchanged.
        /// </summary>
        private static void RunVersionUpgrade_v83()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 82)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v83);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.83!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 83 and sets the overwrite flag.
        /// </summary>
        private static void RunVersionUpgrade_v84()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 83)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v84);

                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.84!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 84 EPoSLink script 22 runs before Upgrade_v85, and the flag is set.
        /// </summary>
        private static void RunVersionUpgrade_v85()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 84)
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_22);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v85);

                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.85!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 85 two EdgePoSLink init scripts run, in order, before Upgrade_v86.
        /// </summary>
        private static void RunVersionUpgrade_v86()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 85)
                {
                    RunSQLBatchFile(Properties.Resources.EdgePoSLink_init_01);
                    RunSQLBatchFile(Properties.Resources.EdgePoSLink_init_02);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v86);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.86!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 86 EPoSLink script 23 runs before Upgrade_v87.
        /// </summary>
        private static void RunVersionUpgrade_v87()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 86)
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_23);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v87);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.87!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 87.
        /// </summary>
        private static void RunVersionUpgrade_v88()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 87)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v88);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.88!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// Runs only at build 88 and sets the overwrite flag.
        /// </summary>
        private static void RunVersionUpgrade_v89()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 88)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v89);
                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.89!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }
        /// <summary>
        /// At build 89 the NISALink init script runs before Upgrade_v90, and the flag is set.
        /// </summary>
        private static void RunVersionUpgrade_v90()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 89)
                {

                    RunSQLBatchFile(Properties.Resources.NISALink_Init);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v90);
                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.90!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }

        /// <summary>
        /// At build 90 the NISALink update runs before Upgrade_v91, and the flag is set.
        /// </summary>
        private static void RunVersionUpgrade_v91()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 90)
                {

                    RunSQLBatchFile(Properties.Resources.NISALink_Update_01);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v91);
                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.91!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }

        /// <summary>
        /// At build 91 EPoSLink script 24 runs before Upgrade_v92, and the flag is set.
        /// </summary>
        private static void RunVersionUpgrade_v92()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 91)
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_24);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v92);
                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.92!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }

        /// <summary>
        /// Runs only at build 92 and sets the overwrite flag.
        /// </summary>
        private static void RunVersionUpgrade_v93()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 92)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v93);
                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.93!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }

        /// <summary>
        /// At build 93 EPoSLink script 24 runs before Upgrade_v94, and the flag is set.
        /// </summary>
        private static void RunVersionUpgrade_v94()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 93)
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_24);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v94);
                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.94!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }

        /// <summary>
        /// At build 94 EPoSLink script 25 runs before Upgrade_v95, and the flag is set.
        /// </summary>
        private static void RunVersionUpgrade_v95()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 94)
                {
                    RunSQLBatchFile(Properties.Resources.EPoSLink_upgrade_25);
                    RunSQLBatchFile(Properties.Resources.Upgrade_v95);
                    _rs_odbc_overwrite_files = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.95!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }

        /// <summary>
        /// The last step in the chain: runs only at build 95 and leaves the overwrite flag
        /// unchanged.
        /// </summary>
        private static void RunVersionUpgrade_v96()
        {
            try
            {
                if (Component.ExecuteScalarToInteger("select BuildVersion from SysInfo") == 95)
                {
                    RunSQLBatchFile(Properties.Resources.Upgrade_v96);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to upgrade ConnectDT database to v2.0.0.96!{0}{0}Error Message:{0}{1}", System.Environment.NewLine, ex.Message));
            }
        }

        /// <summary>
        /// Writes nine RS ODBC SQL scripts, for retail and franchise, into a folder next to the
        /// archive folder. Each file is written only if it is missing or if the version steps set
        /// the overwrite flag. Silent runs rethrow any error. Interactive runs show the error and
        /// carry on.
        /// </summary>
        private static void RunVersionUpgrade_RSODBC_ScriptFiles(bool silentMode)
        {
            try
            {
                // GetDirectoryName gives the parent of ArchivePath: C:\Data\Archive leads to
                // C:\Data\_rs_odbc_scripts, while C:\Data\Archive\ with a trailing separator leads
                // to C:\Data\Archive\_rs_odbc_scripts.
                string targetDir = MyFile.Join(Path.GetDirectoryName(gDBContext.Settings.ArchivePath), "_rs_odbc_scripts");

                // Creating the folder first lets File.WriteAllText below succeed on a first run.
                if (!Directory.Exists(targetDir))
                    Directory.CreateDirectory(targetDir);

                // Retail scripts: init, getDates, get, archive get and finalize, each with a fixed
                // file name and embedded content.
                RunVersionUpgrade_RSODBC_ScriptFile(targetDir, "RS_Retail_init.sql", Properties.Resources.RSODBC_RS_Retail_Init_v15, _rs_odbc_overwrite_files);
                RunVersionUpgrade_RSODBC_ScriptFile(targetDir, "RS_Retail_getDates.sql", Properties.Resources.RSODBC_RS_Retail_GetDates, _rs_odbc_overwrite_files);
                RunVersionUpgrade_RSODBC_ScriptFile(targetDir, "RS_Retail_get.sql", Properties.Resources.RSODBC_RS_Retail_Get_v21, _rs_odbc_overwrite_files);
                RunVersionUpgrade_RSODBC_ScriptFile(targetDir, "RS_Retail_archive_get.sql", Properties.Resources.RSODBC_RS_Retail_Archive_Get_v16, _rs_odbc_overwrite_files);
                RunVersionUpgrade_RSODBC_ScriptFile(targetDir, "RS_Retail_get_finalize.sql", Properties.Resources.RSODBC_RS_Retail_Get_Finalize_v8, _rs_odbc_overwrite_files);

                // Franchise scripts; there is no archive-get file for franchise.
                RunVersionUpgrade_RSODBC_ScriptFile(targetDir, "RS_Franchise_init.sql", Properties.Resources.RSODBC_RS_Franchise_Init_v19, _rs_odbc_overwrite_files);
                RunVersionUpgrade_RSODBC_ScriptFile(targetDir, "RS_Franchise_getDates.sql", Properties.Resources.RSODBC_RS_Franchise_GetDates_v5, _rs_odbc_overwrite_files);
                RunVersionUpgrade_RSODBC_ScriptFile(targetDir, "RS_Franchise_get.sql", Properties.Resources.RSODBC_RS_Franchise_Get_v17, _rs_odbc_overwrite_files);
                RunVersionUpgrade_RSODBC_ScriptFile(targetDir, "RS_Franchise_get_finalize.sql", Properties.Resources.RSODBC_RS_Franchise_Get_Finalize, _rs_odbc_overwrite_files);
            }
            catch (Exception ex)
            {
                // The message starts with a line break and carries only the original text; the
                // original exception is not kept.
                string errorMsg = string.Format("{0}{1}", System.Environment.NewLine, ex.Message);

                // Silent runs fail the whole start, while interactive runs go on with whatever
                // files were written before the error.
                if (silentMode)
                    throw new Exception(errorMsg);
                else
                    MyMessageBox.ErrorBox(errorMsg);
            }
        }
        /// <summary>
        /// Skips an existing file unless overwrite is true. A missing file is always written, so
        /// deleted scripts are restored at the next start.
        /// </summary>
        private static void RunVersionUpgrade_RSODBC_ScriptFile(string targetFolder, string fileName, string content, bool overwrite = false)
        {
            string filePath = MyFile.Join(targetFolder, fileName);

            // An existing file with overwrite false is left untouched, even if its content differs
            // from the embedded version.
            if (File.Exists(filePath) && !overwrite)
                return;

            // Replaces the whole file with the embedded content.
            File.WriteAllText(filePath, content);
        }

        /// <summary>
        /// Runs the given scripts in order through RunSQLBatchFile. The first failure stops the
        /// rest and propagates to the calling version step; an empty call does nothing.
        /// </summary>
        private static void RunVersionUpgrade_RSLink(params string[] scripts)
        {
            foreach (string script in scripts)
                RunSQLBatchFile(script);
        }
    }
}
