using System;
using System.Collections.Generic;
using Advent;
using Advent.Common;
using Advent.Common.Data;
using System.Net;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;


namespace VelriRia {
    class FTPTransferService {
        /// <summary>
        /// This holds the transfer in progress so that AbortCurrentRequest can cancel it. It is
        /// static and holds one request, so only one transfer is tracked at a time.
        /// </summary>
        private static FtpWebRequest _currentRequest;


        /// <summary>
        /// Uploads a file to the FTP server.
        /// </summary>
        /// <param name="localFilePath">the FULL path to the local version of the file, with extension in it. Gets zipped before uploading.</param>
        /// <param name="remoteRelativePath">
        /// Relative path on the FTP remote directory. i.e. if the full FTP URL you've configured in the FTPAccount is
        /// ftp://10.1.1.14/myuploads
        /// and you pass in a remoteRelativePath as
        /// "999_you_fr/999_company_you_fr"
        /// your full path will thus be:
        /// ftp://10.1.1.14/myuploads/999_you_fr/999_company_you_fr
        /// </param>
        public static void UploadFile(string localFilePath, string remoteRelativePath) {

            UploadFile(new FTPFileInfo(localFilePath, FTPTransferTypeEnum.Upload), remoteRelativePath);

        }

        public static void UploadFile(FTPFileInfo file, string remoteRelativePath) {


            Stream requestStream = null;
            FtpWebResponse response = null;

            string zippedFilePath = string.Empty;

            try {

                // The temporary zipped copy is deleted in the finally block whether or not the
                // upload succeeds.
                zippedFilePath = GZipHelper.Zip(file.FilePath);


                // The remote name always gets ".gz" added, for example "a.xml" becomes "a.xml.gz".
                _currentRequest = CreateRequest(string.Format("{0}/{1}/{2}",
                    FTPService.FTPAccount.RemoteURL,
                    remoteRelativePath,
                    file.Name + ".gz"));

                _currentRequest.Method = WebRequestMethods.Ftp.UploadFile;

                _currentRequest.ContentLength = file.Size;

                byte[] bytes = File.ReadAllBytes(zippedFilePath);

                requestStream = _currentRequest.GetRequestStream();

                requestStream.Write(bytes, 0, bytes.Length);

                // Closing the request stream ends the upload's data; GetResponse then gives the
                // server's final status. Closing it again in the finally block has no effect.
                requestStream.Close();


                response = (FtpWebResponse)_currentRequest.GetResponse();


            } catch (Exception exception) {
                AbortCurrentRequest();

                throw;
            } finally {

                if (requestStream != null) {
                    requestStream.Close();
                }

                if (response != null) {
                    response.Close();
                }

                if (File.Exists(zippedFilePath)) {
                    File.Delete(zippedFilePath);
                }

                _currentRequest = null;
            }
        }

        public static void DownloadFile(string remoteRelativePath, ref string localPath) {
            DownloadFile(new FTPFileInfo(remoteRelativePath, FTPTransferTypeEnum.Download), ref localPath);

        }

        public static void DownloadFile(FTPFileInfo file, ref string localPath) {
            FileStream fileStream = null;
            BinaryWriter binaryWriter = null;
            Stream stream = null;
            FtpWebResponse response = null;
            BinaryReader binaryReader = null;

            try {

                // The size must be known first, because ReadBytes below reads at most file.Size
                // bytes.
                file.RefreshFTPFileSize();

                _currentRequest = CreateRequest(file.FilePath);
                _currentRequest.Method = WebRequestMethods.Ftp.DownloadFile;

                _currentRequest.UseBinary = true;

                string downloadPath = localPath;
                // FileMode.Create overwrites an existing local file of the same name.
                fileStream = new FileStream(downloadPath, FileMode.Create);

                binaryWriter = new BinaryWriter(fileStream);

                response = (FtpWebResponse)_currentRequest.GetResponse();
                stream = response.GetResponseStream();
                binaryReader = new BinaryReader(stream);



                byte[] bytesInStream = binaryReader.ReadBytes(file.Size);

                binaryWriter.Write(bytesInStream);




                // Close the filestream
                binaryWriter.Close();
                binaryWriter = null;

                // Unzipping depends only on the local name. ".zip" and ".gz" files are unpacked,
                // and localPath is updated so the caller gets the unpacked file. Other names are
                // left as they are.
                if (!downloadPath.Contains("dallara_upgrade")) {
                    if (downloadPath.EndsWith(".zip")) {
                        GZipHelper.UnZip(downloadPath);

                        // Unzip wrote the content over the zip file itself: localPath needs to hold the full path
                        // with .xml extension, so the content is moved there
                        localPath = downloadPath.Replace(".zip", ".xml");
                        File.Move(downloadPath, localPath);
                    } else if (downloadPath.EndsWith(".gz")) {
                        // unzipped file will be locaPath minus .gz extension
                        localPath = GZipHelper.UnZip(downloadPath);

                        // delete the .gz file, keep the unzipped copy
                        File.Delete(downloadPath);
                    }
                }

            } catch (Exception exception) {
                AbortCurrentRequest();
                throw;
            } finally {

                if (fileStream != null) {
                    fileStream.Close();
                }

                if (binaryWriter != null) {
                    // flushes it and closes binaryWriter.BaseStream which is the "fileStream"
                    binaryWriter.Close();
                }

                if (stream != null) {
                    stream.Close();
                }

                if (binaryReader != null) {
                    binaryReader.Close();
                }



                if (response != null) {
                    response.Close();
                }


                _currentRequest = null;
            }
        }




        public static FtpWebRequest CreateRequest(string requestURIString) {

            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(requestURIString);

            // Every request carries the account's decrypted user name and password.
            request.Credentials = new NetworkCredential(FTPService.FTPAccount.UsernameDecrypted, FTPService.FTPAccount.PasswordDecrypted);

            return request;

        }

        public static FtpStatusCode ConnectToFTP(string requestURIString) {

            FtpWebResponse response = null;
            try {


                FtpWebRequest request = CreateRequest(requestURIString);

                // Listing the directory serves as a connection test: any failure is thrown to the
                // caller.
                request.Method = WebRequestMethods.Ftp.ListDirectory;

                response = (System.Net.FtpWebResponse)request.GetResponse();

                return response.StatusCode;

            }
            catch (Exception exception) {

                throw;
            } finally {
                if (response != null) {
                    response.Close();
                }
            }
        }



        /// <summary>
        /// This aborts the current request and also sets it to null.  Do not use the _currentRequest variable after this
        /// since it is null.
        /// </summary>
        public static void AbortCurrentRequest() {
            // Errors while aborting are only reported, so this can be called from a catch block
            // without hiding the original exception.
            try {
                if (_currentRequest != null) {
                    _currentRequest.Abort();
                    _currentRequest = null;
                }
            }
            catch (Exception exception) {
                Component.HandleErrorOfLastResort("FTPTransferManager.AbortCurrentRequest", exception);
            }
        }



        /// <summary>
        /// Determines whether a folder already exists within the remote FTP
        /// </summary>
        /// <param name="remoteRelativePath"></param>
        /// <returns></returns>
        public static bool FolderExists(string remoteRelativePath) {
            try {

                // Any failure to list, including a network or login error, is read as "folder does
                // not exist".
                FTPTransferService.GetFileList(remoteRelativePath);

                return true;

            } catch (Exception exception) {
                return false;
            }
        }

        public static FtpStatusCode CreateFolder(string remoteRelativePath) {


            FtpWebResponse response = null;

            try {


                FtpWebRequest request = CreateRequest(string.Format("{0}/{1}", FTPService.FTPAccount.RemoteURL, remoteRelativePath));

                request.Method = "MKD";

                response = (FtpWebResponse)request.GetResponse();

                return response.StatusCode;

            } catch (Exception exception) {
                throw;
            } finally {
                if (response != null) {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// Builds the specified path on the remote folder
        /// </summary>
        /// <param name="remoteRelativePath">path relative to the URL configured for the remote FTP server.
        /// if the configured URL was 
        /// ftp://10.1.1.100/myfiles
        /// and the remoteRelativePath paramter was
        /// 899_you_en/899_company_your_name
        /// The configured URL will be joined to the passed path to form the resulting FTP path:
        /// ftp://10.1.1.100/myfiles/899_you_en/899_company_your_name
        /// </param>
        public static void BuildFolder(string remoteRelativePath) {

            remoteRelativePath = remoteRelativePath.Replace("\\", "/");

            // Each level is checked and created in turn, because a single MKD cannot create nested
            // folders. For "S1/ToShop" it lists "S1", creates it if the listing fails, then does
            // the same for "S1/ToShop".
            string[] paths = remoteRelativePath.Split('/');

            string intermediatePath = string.Empty;

            foreach (string path in paths) {
                intermediatePath = string.IsNullOrEmpty(intermediatePath) ?
                    path :
                    string.Format("{0}/{1}", intermediatePath, path);

                try {

                    FTPTransferService.GetFileList(intermediatePath);

                } catch (Exception exception) {
                    FTPTransferService.CreateFolder(intermediatePath);
                }
            }



        }

        /// <summary>
        /// Queries the ftp server for a list of files for the given path.
        /// </summary>
        /// <param name="remoteRelativePath"></param>
        /// <returns></returns>
        public static List<string> GetFileList(string remoteRelativePath) {

            List<string> list = new List<string>();

            FtpWebResponse response = null;
            Stream responseStream = null;
            StreamReader reader = null;

            try {
                FtpWebRequest request = CreateRequest(string.Format("{0}/{1}", FTPService.FTPAccount.RemoteURL, remoteRelativePath));
                request.Method = WebRequestMethods.Ftp.ListDirectory;

                // Passive mode, binary mode, and a connection that is not kept open after the
                // listing.
                request.UsePassive = true;
                request.UseBinary = true;
                request.KeepAlive = false;


                response = (FtpWebResponse)request.GetResponse();

                responseStream = response.GetResponseStream();

                reader = new StreamReader(responseStream);

                while (!reader.EndOfStream) {
                    string line = reader.ReadLine();
                    // Entries may carry a folder prefix; only the name part is kept so callers can
                    // compare bare file names.
                    line = Path.GetFileName(line);
                    list.Add(line);
                }

                reader.Close();
                responseStream.Close();
                response.Close();



            }
            catch (Exception exception) {
                // Streams are closed on the failure path as well, then the exception is rethrown
                // to the caller.
                if (response != null)
                    response.Close();

                if (responseStream != null)
                    responseStream.Close();

                if (reader != null)
                    reader.Close();

                throw;
            }

            return list;
        }

        public static FtpStatusCode DeleteFile(string remoteRelativePath) {


            FtpWebResponse response = null;

            try {


                FtpWebRequest request = CreateRequest(string.Format("{0}/{1}", FTPService.FTPAccount.RemoteURL, remoteRelativePath));

                request.Method = WebRequestMethods.Ftp.DeleteFile;

                response = (FtpWebResponse)request.GetResponse();

                return response.StatusCode;

            } catch (Exception exception) {
                throw;
            } finally {
                if (response != null) {
                    response.Close();
                }
            }

        }

        public static int GetFileSize(string requestURIString) {


            FtpWebResponse response = null;

            try {


                FtpWebRequest request = CreateRequest(requestURIString);

                request.Method = WebRequestMethods.Ftp.GetFileSize;

                response = (FtpWebResponse)request.GetResponse();

                // This could cause an overflow exception if the file
                // on the remote site is larger than an integer size, so
                // there is a max file size of 2 GB.

                if (response.ContentLength > int.MaxValue) {

                    string message = "Cannot handle files larger than {0} bytes";
                    int maxFileSize = int.MaxValue;

                    // This exception is caught below, so an oversized file also ends with 0 being
                    // returned.
                    throw new Exception(string.Format(message, maxFileSize.ToString("N2")));

                } else {
                    return (int)response.ContentLength;
                }

            } catch (Exception exception) {

                // This method never throws: any failure is reported and 0 is returned.
                Component.HandleErrorOfLastResort("FTPTransferManager.GetFTPFileSize", exception);

                return 0;

            } finally {
                if (response != null) {
                    response.Close();
                }
            }


        }



    }
}
