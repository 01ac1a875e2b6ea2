/*
 * Enumerates console control kinds; values 3 and 4 have no member.
 */
namespace VelriRia
{
    public enum ConsoleControlType
    {
        None,
        SetupSettings,
        ShopSettings,
        ErrorReportingSettings=5,
        Uitlity=6,
    }
}
