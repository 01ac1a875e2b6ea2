// Stand-in for the licensing classes of the commercial Xceed libraries (Grid, Editors, SmartUI), which cannot be
// had here: each only holds the key it is given. See README.md.

namespace Xceed.Grid
{
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }
}

namespace Xceed.Editors
{
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }
}

namespace Xceed.SmartUI
{
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }
}
