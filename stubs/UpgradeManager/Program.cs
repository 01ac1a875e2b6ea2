// Stand-in for VelriRiaUpgradeManager.exe (see README.md), the program that VelriRia starts when an upgrade is
// requested: VelriRiaUpgradeManager upgrade "<package>" "<program folder>" "<log folder>". It does not install the
// package: it opens it as a zip archive, writes what it was asked to do and what it found into a log in the log
// folder, then calls the program back as the real manager does: VelriRia.exe /s upgrade <true|false> "<log>", true
// only when the package could be read.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 4 || args[0] != "upgrade")
        {
            Console.Error.WriteLine("usage: VelriRiaUpgradeManager upgrade <package> <program folder> <log folder>");
            return 2;
        }

        string package = args[1], programFolder = args[2], logFolder = args[3];
        string content;
        bool success;
        try
        {
            using (var archive = new ZipArchive(File.OpenRead(package)))
                content = string.Format("{0} bytes, {1} files", new FileInfo(package).Length, archive.Entries.Count);
            success = true;
        }
        catch (Exception ex)
        {
            content = "cannot be read: " + ex.Message;
            success = false;
        }
        string log = Path.Combine(logFolder, string.Format("{0}_VelriRiaUpgradeManager.log", DateTime.Now.ToString("yyyy.MM.dd_HH.mm.ss")));
        File.WriteAllText(log, string.Format("Upgrade requested{0}Package: {1} ({2}){0}Program folder: {3}{0}Log folder: {4}{0}",
            Environment.NewLine, package, content, programFolder, logFolder));

        var start = new ProcessStartInfo(Path.Combine(programFolder, "VelriRia.exe"), string.Format("/s upgrade {0} \"{1}\"", success ? "true" : "false", log))
        {
            UseShellExecute = false,
            WorkingDirectory = programFolder,
        };
        using (var process = Process.Start(start))
            process.WaitForExit();
        return 0;
    }
}
