#region ***** Using Directives *****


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

}

#endregion
