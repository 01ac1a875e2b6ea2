using Xunit;

namespace VelriRia.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void WrongArgumentEndsWithExitCode1AndTheMessageInTheEventLog()
        {
            var result = Run.Program(Run.Install(null), "/x");

            Assert.Equal(1, result.ExitCode);
            Assert.Contains(string.Format(Properties.Resources.ErrorMessage_InvalidParameter, "/x"), result.EventLog);
        }
    }
}
