using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace BurnMedia.Tests
{
    /// <summary>checkArgs as the program runs it: it ends the process, so BurnMedia.exe runs apart.</summary>
    public class ProgramTests : StandInDrives
    {
        private static readonly string Program = typeof(BurnMediacs).Assembly.Location;
        private static readonly string ProgramFolder = AppDomain.CurrentDomain.BaseDirectory;

        private static void Run(string arguments)
        {
            File.Delete(Path.Combine(ProgramFolder, "Errors.output.xml"));
            using (Process process = Process.Start(new ProcessStartInfo("mono", "\"" + Program + "\" " + arguments) { UseShellExecute = false, RedirectStandardError = true }))
            {
                process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(0, process.ExitCode);
            }
        }

        [Fact]
        public void MissingInputFileEndsWithAnEmptyErrorList()
        {
            string job = Path.Combine(Folder, "missing.xml");

            Run("-b \"" + job + "\"");

            Assert.Equal("<ListOfErrors />", File.ReadAllText(Path.Combine(ProgramFolder, "Errors.output.xml")));
            Assert.False(File.Exists(job + ".output"));
        }

        [Fact]
        public void MissingArgumentIsLogged()
        {
            string log = Path.Combine(ProgramFolder, "ErrorLog.txt");
            File.Delete(log);

            Run("-b");

            Assert.Contains("BurnMediacs --- checkArgs", File.ReadAllText(log));
            Assert.False(File.Exists(Path.Combine(ProgramFolder, "Errors.output.xml")));
        }
    }
}
