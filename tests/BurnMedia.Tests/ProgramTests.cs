/*
 * Starts the program as its own process under mono, one per check, because checkArgs ends the
 * process. The checks then read Errors.output.xml, ErrorLog.txt and the job's ".output" file from
 * disk. Run deletes the old error file first and expects the process to exit with code 0 within a
 * minute, even when the job fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace BurnMedia.Tests
{
    /// <summary>checkArgs as the program runs it: it ends the process, so BurnMedia.exe runs apart.</summary>
    public class ProgramTests : StandInDrives
    {
        /// <summary>
        /// The burner's assembly is the program itself, so this is the path of the executable the
        /// tests start.
        /// </summary>
        private static readonly string Program = typeof(BurnMediacs).Assembly.Location;
        /// <summary>
        /// The process writes Errors.output.xml and ErrorLog.txt here, in the test's base folder,
        /// not beside the job.
        /// </summary>
        private static readonly string ProgramFolder = AppDomain.CurrentDomain.BaseDirectory;

        private static void Run(string arguments)
        {
            // Removing the file first keeps a stale one from an earlier run from passing the next
            // assert.
            File.Delete(Path.Combine(ProgramFolder, "Errors.output.xml"));
            using (Process process = Process.Start(new ProcessStartInfo("mono", "\"" + Program + "\" " + arguments) { UseShellExecute = false, RedirectStandardError = true }))
            {
                // Draining stderr before waiting keeps the child from blocking on a full pipe,
                // which would stall WaitForExit.
                process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(0, process.ExitCode);
            }
        }

        [Fact]
        public void MissingInputFileEndsWithItsError()
        {
            string job = Path.Combine(Folder, "missing.xml");

            // Every mode that reads an input file reports the same error for a missing one and
            // writes no ".output" beside it.
            foreach (string mode in new[] { "-b", "-iso", "-dinfo", "-gSpeed" })
            {
                Run(mode + " \"" + job + "\"");

                Assert.Equal("<ListOfErrors><Error>INPUT_XML_FILE_ERROR</Error></ListOfErrors>", File.ReadAllText(Path.Combine(ProgramFolder, "Errors.output.xml")));
                Assert.False(File.Exists(job + ".output"));
            }
        }

        [Fact]
        public void IsoJobWithoutItsImageEndsOnceReported()
        {
            string job = WriteFile("iso.xml", "<main><DriveLetter>E</DriveLetter><item><source>" + Path.Combine(Folder, "none.iso") + "</source><destination>x</destination></item></main>");

            // The burn fails at once, often while the program is still starting; each run must
            // then end, not linger after its report.
            for (int run = 0; run < 8; run++)
            {
                Stopwatch watch = Stopwatch.StartNew();
                Run("-iso \"" + job + "\"");
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20));
                Assert.Contains("<DlgReturn>0</DlgReturn>", File.ReadAllText(job + ".output"));
            }
        }

        [Fact]
        public void UnreadableBurnJobEndsWithItsError()
        {
            // Every setting is present, but DriveLetter is empty; that is enough to make the job
            // invalid.
            string job = WriteFile("job.xml", "<main><settings><FinalizeDisc>false</FinalizeDisc><ImportSessions>false</ImportSessions>"
                + "<AlwaysUseUDF>true</AlwaysUseUDF><IncludeJoliet>false</IncludeJoliet><Speed_kbs>8X</Speed_kbs><Erase>false</Erase>"
                + "<DriveLetter></DriveLetter><Eject>false</Eject><DiscLabel>TEST</DiscLabel><Verify>false</Verify></settings><items/></main>");

            Run("-b \"" + job + "\"");

            Assert.Equal("<ListOfErrors><Error>INVALID_XML_DATA_FILE</Error></ListOfErrors>", File.ReadAllText(Path.Combine(ProgramFolder, "Errors.output.xml")));
        }

        [Fact]
        public void MissingArgumentOrUnknownModeIsRecorded()
        {
            string log = Path.Combine(ProgramFolder, "ErrorLog.txt");
            File.Delete(log);

            // "-b" without a job path is rejected: the error file names INVALID_SENT_ARGS, and the
            // log records where the check failed.
            Run("-b");

            Assert.Contains("BurnMediacs --- checkArgs", File.ReadAllText(log));
            Assert.Equal("<ListOfErrors><Error>INVALID_SENT_ARGS</Error></ListOfErrors>", File.ReadAllText(Path.Combine(ProgramFolder, "Errors.output.xml")));

            // An unknown mode is recorded the same way.
            Run("-x \"" + Path.Combine(Folder, "job.xml") + "\"");
            Assert.Equal("<ListOfErrors><Error>INVALID_SENT_ARGS</Error></ListOfErrors>", File.ReadAllText(Path.Combine(ProgramFolder, "Errors.output.xml")));
        }
    }
}
