using System.IO;
using Toolkit;
using Xunit;

namespace Tests.Toolkit
{
    [Collection("Logger")]
    public class LoggerTests
    {
        [Fact]
        public void FileGetsTheLinesAfterShutdownAndTaggedTracesOnlyWhileErrorEnabled()
        {
            string path = Path.GetTempFileName();
            Logger.FilePath = path;
            Logger.SaveToFile = true;
            Logger.Enabled = true;
            Logger.ErrorEnabled = false;
            Logger.Start();

            Logger.LogErrorTagged("byte trace");
            Logger.LogMessage("first line");
            Logger.Shutdown();

            string text = File.ReadAllText(path);
            Assert.Contains("first line", text);
            Assert.DoesNotContain("byte trace", text);
        }
    }
}
