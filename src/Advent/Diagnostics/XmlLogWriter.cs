/*
 * Builds a run log as an XML document in memory and writes it to disk at the end. Initialize must
 * be called first: it loads the starting document from the assembly's resources and stamps the
 * root element with the application, version, machine and start time. WriteEntry, WriteSeparator
 * and Close then append elements under the root. Save writes the document, and also writes the
 * stylesheet beside it when that file is not there yet.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml;

namespace Advent.Diagnostics
{
    /// <summary>
    /// A run log kept as an XML document: the application's "logfile" resource is the document it starts from and its
    /// "logstyle" resource the stylesheet that is saved beside it.
    /// </summary>
    public class XmlLogWriter
    {
        public const string StyleSheetFileName = "logstyle.xsl";

        private XmlDocument _document;
        private string _styleSheet;

        public void Initialize(Assembly assembly)
        {
            // Takes the first manifest resource whose name ends in
            // ".Properties.Resources.resources" and strips ".resources" to get the base name that
            // ResourceManager expects, such as "App.Properties.Resources". If there is no such
            // resource, First throws InvalidOperationException.
            var resources = new ResourceManager(assembly.GetManifestResourceNames()
                .Where(n => n.EndsWith(".Properties.Resources.resources"))
                .Select(n => n.Substring(0, n.Length - ".resources".Length))
                .First(), assembly);

            _document = new XmlDocument();
            _document.LoadXml(resources.GetString("logfile"));
            _styleSheet = resources.GetString("logstyle");

            var product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
            var root = _document.DocumentElement;
            // The product attribute is preferred; without it, the assembly's simple name is used.
            root.SetAttribute("application", product == null ? assembly.GetName().Name : product.Product);
            root.SetAttribute("version", assembly.GetName().Version.ToString());
            root.SetAttribute("machine", Environment.MachineName);
            // The "s" format gives a sortable local timestamp with no time-zone offset.
            root.SetAttribute("started", DateTime.Now.ToString("s"));
        }

        public void WriteEntry(string message, EventLogEntryType type)
        {
            var entry = Append("entry");
            entry.SetAttribute("type", type.ToString());
            // The entry time holds only hours, minutes and seconds; the date is on the root's
            // started attribute.
            entry.SetAttribute("time", DateTime.Now.ToString("HH:mm:ss"));
            entry.InnerText = message ?? string.Empty;
        }

        public void WriteSeparator()
        {
            Append("separator");
        }

        public void Close(string status)
        {
            _document.DocumentElement.SetAttribute("finished", DateTime.Now.ToString("s"));
            Append("status").InnerText = status ?? string.Empty;
        }

        /// <summary>
        /// Saves the log as [folder]/[fileName].xml, with the stylesheet beside it.
        /// </summary>
        public void Save(string folder, string fileName, bool overwrite)
        {
            var path = Path.Combine(folder, fileName + ".xml");
            // When overwrite is false, an existing log stops the save before anything is written.
            if (!overwrite && File.Exists(path))
                throw new IOException(string.Format("The log file {0} already exists.", path));

            _document.Save(path);

            var styleSheetPath = Path.Combine(folder, StyleSheetFileName);
            // An existing stylesheet is left as it is, so all logs saved to one folder use
            // whichever stylesheet was written there first.
            if (!File.Exists(styleSheetPath))
                File.WriteAllText(styleSheetPath, _styleSheet);
        }

        private XmlElement Append(string name)
        {
            if (_document == null)
                throw new InvalidOperationException("The log writer is not initialized.");

            // Every element goes directly under the root, in the order of the calls.
            return (XmlElement)_document.DocumentElement.AppendChild(_document.CreateElement(name));
        }
    }
}
