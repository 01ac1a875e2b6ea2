namespace VelriRia
{
    /// <summary>
    /// Licence keys of the Xceed libraries. No key is part of this source.
    /// </summary>
    static class XceedLicencer
    {
        public static readonly string GridLicense = string.Empty;

        public static readonly string EditorsLicense = string.Empty;

        public static readonly string SmartUILicense = string.Empty;
    }
}
