using System.IO;

namespace Advent.CodeBase
{
    public static class MyFile
    {
        /// <summary>
        /// Full path of a file in a folder.
        /// </summary>
        public static string Join(string folder, string file)
        {
            return Path.Combine(folder ?? string.Empty, file ?? string.Empty);
        }
    }
}
