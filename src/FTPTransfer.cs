#region ***** Using Directives *****

using System.IO;

#endregion ***** Using Directives *****

#region ***** Namespace Declaration *****

namespace VelriRia
{
    #region ***** FTPTransferTypeEnum  *****

    internal enum FTPTransferTypeEnum
    {
        Upload,
        Download
    }
    #endregion

    #region ***** FTPFileInfo  *****

    /// <summary>
    /// A file to transfer: for an upload the local file, for a download the file at a path relative to the FTP account.
    /// </summary>
    internal class FTPFileInfo
    {
        /// <summary>
        /// Name is the last path segment in both cases, since Path.GetFileName also splits on "/".
        /// </summary>
        public FTPFileInfo(string path, FTPTransferTypeEnum transferType)
        {
            Name = Path.GetFileName(path);

            if (transferType == FTPTransferTypeEnum.Upload)
            {
                FilePath = path;
                Size = (int)new FileInfo(path).Length;
            }
            else
                FilePath = string.Format("{0}/{1}", FTPService.FTPAccount.RemoteURL, path);
        }

        public string FilePath { get; private set; }

        public string Name { get; private set; }

        public int Size { get; private set; }

        public void RefreshFTPFileSize()
        {
            // GetFileSize returns 0 when the size cannot be read.
            Size = FTPTransferService.GetFileSize(FilePath);
        }
    }
    #endregion

}

#endregion
