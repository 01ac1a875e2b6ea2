using System.Configuration;

namespace Advent.CodeBase
{
    /// <summary>
    /// The running program's configuration file, read afresh at every call so that a value saved meanwhile is seen.
    /// </summary>
    public static class MyConfigFile
    {
        public static readonly AppSettingsSection AppSettings = new AppSettingsSection();

        public class AppSettingsSection
        {
            public string GetValue(string key)
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var setting = config.AppSettings.Settings[key];
                return setting == null ? string.Empty : setting.Value;
            }
        }
    }
}
