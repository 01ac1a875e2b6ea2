using System.IO;
using System.Linq;
using Xunit;

namespace VelriRia.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void WrongArgumentEndsWithExitCode1AndTheMessageInTheEventLog()
        {
            var eventLog = Run.TempFolder();

            var result = Run.Program(new[] { "/x" }, eventLog);

            Assert.Equal(1, result.ExitCode);
            var entries = Directory.GetFiles(eventLog, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText).ToList();
            Assert.Contains(entries, e => e.Contains(string.Format(Properties.Resources.ErrorMessage_InvalidParameter, "/x")));
        }
    }
}
