using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using VelriRia.Data;

namespace VelriRia {
    /// <summary>
    /// The exchanges of this installation with its FTP account, through FTPTransferService. Folders on the account:
    /// Logs (run logs), Requests (the remote side's "upgrade.xml" and "get.xml"), Responses (upgrade logs), and per shop
    /// [ShopCode]/ToHeadOffice and [ShopCode]/ToShop (the exported files).
    /// </summary>
    static class FTPService {
        private const string LogsFolder = "Logs";
        private const string RequestsFolder = "Requests";
        private const string ResponsesFolder = "Responses";
        private const string ToHeadOfficeFolder = "ToHeadOffice";
        private const string ToShopFolder = "ToShop";

        public static FTPAccount FTPAccount {
            get { return Program.gDBContext.FTPAccount; }
        }

        /// <summary>
        /// Takes the request of the given kind ("upgrade" or "get") that waits on the account.
        /// </summary>
        /// <returns>the request, or null when there is none</returns>
        public static XmlDocument DownloadRemoteArguments(string kind) {
            // The remote side's request is found by its exact file name, for example
            // "upgrade.xml". If the Requests folder is missing, that counts as no request.
            string fileName = kind + ".xml";
            if (!FTPTransferService.FolderExists(RequestsFolder) || !FTPTransferService.GetFileList(RequestsFolder).Contains(fileName))
                return null;

            string remotePath = string.Format("{0}/{1}", RequestsFolder, fileName);
            // The timestamp prefix keeps the temporary copy apart from earlier or concurrent
            // downloads of the same request name.
            string localPath = Path.Combine(Path.GetTempPath(), string.Format("{0}_{1}", DateTime.Now.ToString("yyyyMMddHHmmss"), fileName));
            // The name carries no ".zip" or ".gz" suffix, so DownloadFile leaves the content as it
            // arrived and localPath keeps its value.
            FTPTransferService.DownloadFile(remotePath, ref localPath);

            var doc = new XmlDocument();
            doc.Load(localPath);
            File.Delete(localPath);
            // The request is removed only after it loads, so each request is taken once. If Load
            // throws, both the local copy and the remote request stay.
            FTPTransferService.DeleteFile(remotePath);
            return doc;
        }

        /// <summary>
        /// Downloads the upgrade package named by an upgrade request (a path on the account).
        /// </summary>
        /// <returns>the local path of the package</returns>
        public static string DownloadUpgradePackage(string downloadLink) {
            // DownloadFile skips unzipping for any path containing "dallara_upgrade", so the
            // package is kept exactly as downloaded.
            string folder = Path.Combine(Path.GetTempPath(), "dallara_upgrade");
            Directory.CreateDirectory(folder);

            string remotePath = downloadLink.Replace("\\", "/").TrimStart('/');
            string localPath = Path.Combine(folder, Path.GetFileName(remotePath));
            FTPTransferService.DownloadFile(remotePath, ref localPath);
            return localPath;
        }

        public static void UploadRemoteResponse(string localFilePath) {
            FTPTransferService.BuildFolder(ResponsesFolder);
            FTPTransferService.UploadFile(localFilePath, ResponsesFolder);
        }

        /// <summary>
        /// Uploads the log of this run, if there is one; never throws.
        /// </summary>
        public static void UploadLogFile() {
            try {
                // Having no account or no log file is not an error; the method just returns.
                if (FTPAccount.AccountIDIsNotSet || !File.Exists(LogService.LogFileFullName))
                    return;

                FTPTransferService.BuildFolder(LogsFolder);
                FTPTransferService.UploadFile(LogService.LogFileFullName, LogsFolder);
            } catch (Exception ex) {
                // Failures are only reported, so a failed log upload never changes the outcome of
                // the run.
                Component.HandleErrorOfLastResort("FTPService.UploadLogFile", ex);
            }
        }

        /// <summary>
        /// Uploads the files of the shops' outboxes and moves them to the archive folder.
        /// </summary>
        public static bool UploadFiles() {
            // Having no account counts as success, so callers do not treat it as a failed
            // exchange.
            if (FTPAccount.AccountIDIsNotSet) {
                LogService.WriteInfoEntry("No FTP account set: files were not uploaded.");
                return true;
            }

            bool success = true;
            // Each shop has its own try block: one shop's failure is logged, sets the result to
            // false and does not stop the others.
            foreach (DALLARAShop shop in ExchangingShops()) {
                try {
                    // Direction depends on the environment. A shop uploads to
                    // [ShopCode]/ToHeadOffice; head office uploads to [ShopCode]/ToShop.
                    string remoteFolder = string.Format("{0}/{1}", shop.ShopCode, Component.AppEnvironment == ApplicationEnvironmentEnum.Shop ? ToHeadOfficeFolder : ToShopFolder);
                    string[] files = Directory.GetFiles(shop.OutboxPath, "*.xml");
                    // The remote folder is built only when there is something to send.
                    if (files.Length == 0)
                        continue;

                    FTPTransferService.BuildFolder(remoteFolder);
                    foreach (string file in files) {
                        LogService.WriteInfoEntry(string.Format("Uploading file [{0}] to [{1}]", Path.GetFileName(file), remoteFolder));
                        FTPTransferService.UploadFile(file, remoteFolder);
                        // The file moves to the archive only after its upload returned. A file
                        // whose upload throws stays in the outbox for the next run, and the
                        // remaining files of that shop wait too.
                        DALLARAFileImportXML.MoveFile(file, Program.gDBContext.Settings.ArchivePath);
                    }
                } catch (Exception ex) {
                    LogService.WriteErrorEntry("FTPService.UploadFiles", ex);
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Downloads the files that wait for the shops into their inboxes, and removes them from the account.
        /// </summary>
        public static bool DownloadFiles() {
            if (FTPAccount.AccountIDIsNotSet) {
                LogService.WriteInfoEntry("No FTP account set: files were not downloaded.");
                return true;
            }

            bool success = true;
            foreach (DALLARAShop shop in ExchangingShops()) {
                try {
                    // This is the mirror of UploadFiles: each side downloads from the folder the
                    // other side uploads to.
                    string remoteFolder = string.Format("{0}/{1}", shop.ShopCode, Component.AppEnvironment == ApplicationEnvironmentEnum.Shop ? ToShopFolder : ToHeadOfficeFolder);
                    if (!FTPTransferService.FolderExists(remoteFolder))
                        continue;

                    // Only ".gz" files are taken, which matches the ".gz" suffix that UploadFile
                    // adds to every remote name.
                    foreach (string fileName in FTPTransferService.GetFileList(remoteFolder).Where(f => f.EndsWith(".gz"))) {
                        string remotePath = string.Format("{0}/{1}", remoteFolder, fileName);
                        string localPath = Path.Combine(shop.InboxPath, fileName);
                        LogService.WriteInfoEntry(string.Format("Downloading file [{0}] to [{1}]", fileName, shop.InboxPath));
                        FTPTransferService.DownloadFile(remotePath, ref localPath);
                        // The remote copy is deleted only after the download returned, so a failed
                        // download leaves it for a later run.
                        FTPTransferService.DeleteFile(remotePath);
                    }
                } catch (Exception ex) {
                    LogService.WriteErrorEntry("FTPService.DownloadFiles", ex);
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Deletes the logs on the account that are older than the setting "Delete Logs Older Than".
        /// </summary>
        /// <returns>the number of logs deleted</returns>
        public static int DeleteOldLogs() {
            int olderThanDays = Program.gDBContext.Settings.DeleteLogOlderThan;
            // A setting of 0 turns the clean-up off.
            if (olderThanDays == 0 || !FTPTransferService.FolderExists(LogsFolder))
                return 0;

            int count = 0;
            foreach (string fileName in FTPTransferService.GetFileList(LogsFolder)) {
                DateTime logDate;
                // The log date comes from the first 16 characters of the name. Names that are
                // shorter or that do not parse are left alone.
                if (fileName.Length < 16 || !DateTime.TryParseExact(fileName.Substring(0, 16), "yyyy.MM.dd_HH.mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out logDate))
                    continue;

                // Whole days count, and only ages strictly greater than the setting are deleted.
                // With a setting of 30, a log from 30 days ago is kept and one from 31 days ago is
                // deleted.
                if ((DateTime.Today - logDate.Date).Days > olderThanDays) {
                    FTPTransferService.DeleteFile(string.Format("{0}/{1}", LogsFolder, fileName));
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Checks that a local folder can be used, and creates it unless told not to.
        /// </summary>
        public static void ValidateLocalFolder(string path, bool doNotCreate) {
            if (string.IsNullOrEmpty(path) || path.Trim().Length == 0)
                throw new Exception(Properties.Resources.ErrorMessage_EmptyValue);

            try {
                // Creation errors are ignored here; the existence check below reports any folder
                // that is still missing. With doNotCreate set, only existence is checked.
                if (!Directory.Exists(path) && !doNotCreate)
                    Directory.CreateDirectory(path);
            } catch (Exception) {
            }

            if (!Directory.Exists(path))
                throw new Exception(string.Format(Properties.Resources.ErrorMessage_InvalidPath, path));
        }

        private static IEnumerable<DALLARAShop> ExchangingShops() {
            // A shop exchanges only for its own first shop; head office exchanges for every shop.
            if (Component.AppEnvironment == ApplicationEnvironmentEnum.Shop)
                return new[] { Program.gDBContext.FirstShop };

            return Program.gDBContext.DALLARAShops.ToList();
        }
    }
}
