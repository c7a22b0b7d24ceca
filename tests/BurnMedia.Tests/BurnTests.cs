using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace BurnMedia.Tests
{
    /// <summary>Burn jobs as BurnMediacs.Burn runs them: XMLDataBurner with its DiscWrite.</summary>
    public class BurnTests : StandInDrives
    {
        /// <summary>
        /// Every message the burner passed to the prompt callback, in order; the count shows how
        /// often the user was asked.
        /// </summary>
        private readonly List<string> questions = new List<string>();
        /// <summary>
        /// Every completion code in the order it arrived; a test that expects one burn to end once
        /// checks for a single entry.
        /// </summary>
        private readonly List<int> codes = new List<int>();

        /// <summary>
        /// Items alternate source and destination, so an odd count fails at items[i + 1]; bools go
        /// in as "True" or "False", e.g. Job(true, false, "a", "b") gives
        /// &lt;ImportSessions&gt;True&lt;/ImportSessions&gt; and one item.
        /// </summary>
        private string Job(bool import, bool erase, params string[] items)
        {
            string xml = "<main><settings><FinalizeDisc>false</FinalizeDisc><ImportSessions>" + import + "</ImportSessions>"
                + "<AlwaysUseUDF>true</AlwaysUseUDF><IncludeJoliet>false</IncludeJoliet><Speed_kbs>8X</Speed_kbs>"
                + "<Erase>" + erase + "</Erase><DriveLetter>E</DriveLetter><Eject>false</Eject><DiscLabel>TEST</DiscLabel>"
                + "<Verify>false</Verify></settings><items>";
            for (int i = 0; i < items.Length; i += 2)
                xml += "<item><source>" + items[i] + "</source><destination>" + items[i + 1] + "</destination></item>";
            return WriteFile("job.xml", xml + "</items></main>");
        }

        /// <summary>
        /// Runs the job; each completion code rewrites its output, as the program's does. Returns
        /// once the first code has come.
        /// </summary>
        private XmlDocument Burn(string job, bool iso = false, DialogResult answer = DialogResult.OK)
        {
            // The completion callback sets this; WaitOne caps the wait at 30 seconds, so a burn
            // that never reports fails the test instead of hanging it.
            ManualResetEvent done = new ManualResetEvent(false);
            // Declared first so the callback lambda can capture the variable and call WriteXML on
            // the burner once it is assigned.
            XMLDataBurner burner = null;
            burner = new XMLDataBurner(job, (percent, text) => { }, code =>
            {
                codes.Add(code);
                burner.WriteXML(job, code);
                done.Set();
            }, message => { questions.Add(message); return answer; }, iso);
            Assert.True(burner.burn());
            Assert.True(done.WaitOne(30000));
            XmlDocument output = new XmlDocument();
            // The output sits beside the job, at the job's path plus ".output".
            output.Load(job + ".output");
            return output;
        }

        /// <summary>
        /// Maps each zip entry's full name to its text; folder entries appear as a name ending in
        /// "/" with empty text, as the import test's "old/" shows.
        /// </summary>
        private Dictionary<string, string> Disc()
        {
            Dictionary<string, string> files = new Dictionary<string, string>();
            using (ZipArchive zip = ZipFile.OpenRead(DiscE))
                foreach (ZipArchiveEntry entry in zip.Entries)
                    using (StreamReader reader = new StreamReader(entry.Open()))
                        files[entry.FullName] = reader.ReadToEnd();
            return files;
        }

        private static void AssertSucceeded(XmlDocument output)
        {
            // DlgReturn 1 with ExtendedError 0 is success; the output nests ExtendedError under
            // "Settings", capitalised, unlike the job's "settings".
            Assert.Equal("1", output.SelectSingleNode("main/DlgReturn").InnerText);
            Assert.Equal("0", output.SelectSingleNode("main/Settings/ExtendedError").InnerText);
        }

        [Fact]
        public void BurnsFilesAndFolderAtTheirDestinations()
        {
            string a = WriteFile("src/a.txt", "first file");
            string b = WriteFile("src/b.txt", new string('b', 100000));
            WriteFile("src/folder/c.txt", "in folder");
            WriteFile("src/folder/sub/d.txt", "in sub folder");

            // Destinations with and without a leading backslash both land as relative zip paths
            // with forward slashes ("\\docs\\a.txt" becomes "docs/a.txt"), and a folder source
            // brings its whole tree under its destination.
            XmlDocument output = Burn(Job(false, false, a, "\\docs\\a.txt", b, "b.txt", Path.Combine(Folder, "src", "folder"), "\\data\\folder"));

            AssertSucceeded(output);
            Assert.Empty(output.SelectNodes("main/SkippedFiles/File"));
            Dictionary<string, string> disc = Disc();
            Assert.Equal("first file", disc["docs/a.txt"]);
            Assert.Equal(new string('b', 100000), disc["b.txt"]);
            Assert.Equal("in folder", disc["data/folder/c.txt"]);
            Assert.Equal("in sub folder", disc["data/folder/sub/d.txt"]);
            // EnumCont.Errors is the program's error list, emptied before each test, so any entry
            // here came from this burn.
            Assert.Empty(EnumCont.Errors);
        }

        [Fact]
        public void MissingSourceIsSkippedAndTheRestBurnt()
        {
            string missing = Path.Combine(Folder, "missing.txt");
            XmlDocument output = Burn(Job(false, false, missing, "missing.txt", WriteFile("here.txt", "here"), "here.txt"));

            AssertSucceeded(output);
            Assert.Equal(missing, output.SelectSingleNode("main/SkippedFiles/File").InnerText);
            // Only the file that exists is on the disc; the missing source left no entry.
            Assert.Equal(new[] { "here.txt" }, Disc().Keys);
        }

        [Fact]
        public void IsoJobWritesTheImageUnchanged()
        {
            byte[] image = new byte[5000];
            // A fixed seed gives the same 5000 bytes each run; 5000 is not a multiple of 2048, so
            // the exact comparison also shows the last part-sector isn't padded.
            new System.Random(1).NextBytes(image);
            File.WriteAllBytes(Path.Combine(Folder, "image.iso"), image);
            string job = WriteFile("iso.xml", "<main><DriveLetter>E</DriveLetter><item><source>" + Path.Combine(Folder, "image.iso") + "</source><destination>x</destination></item></main>");

            AssertSucceeded(Burn(job, true));
            Assert.Equal(image, File.ReadAllBytes(DiscE));

            // An image that can't be opened fails the job, and the disc keeps what it holds.
            string missing = WriteFile("missing.xml", "<main><DriveLetter>E</DriveLetter><item><source>" + Path.Combine(Folder, "none.iso") + "</source><destination>x</destination></item></main>");
            // A DlgReturn of 0 marks the failed job, and the next assert checks that the earlier
            // image is still there byte for byte.
            Assert.Equal("0", Burn(missing, true).SelectSingleNode("main/DlgReturn").InnerText);
            Assert.Equal(image, File.ReadAllBytes(DiscE));
        }

        /// <summary>
        /// The drive is empty when the burn starts: the prompt asks for a disc, the user puts one in
        /// and presses OK, and the burn goes on as if the disc had been there.
        /// </summary>
        [Fact]
        public void DiscInsertedAtThePromptIsBurnt()
        {
            // Both drives start empty, so the burn has to prompt for a disc before it can go on.
            WriteDrives("none", "none");
            new Thread(() =>
            {
                // Polls from a background thread until the prompt form is open; the burn itself
                // blocks inside Burn meanwhile.
                while (Application.OpenForms.Count == 0)
                    Thread.Sleep(100);
                Form prompt = Application.OpenForms[0];
                // The disc goes in by rewriting the drives file before the prompt closes, so the
                // burner finds it when it looks again.
                WriteDrives("DVDPLUSR", "none");
                // The form belongs to the UI thread, so Close runs there through Invoke.
                prompt.Invoke(new MethodInvoker(prompt.Close));
            }) { IsBackground = true }.Start();

            AssertSucceeded(Burn(Job(false, false, WriteFile("a.txt", "a"), "a.txt")));
            Assert.Equal(new Dictionary<string, string> { { "a.txt", "a" } }, Disc());
            // A single 0 means the prompt did not also end the job with a failure code.
            Assert.Equal(new[] { 0 }, codes);
        }

        [Fact]
        public void ImportKeepsTheEarlierSessionAndEraseDropsIt()
        {
            AssertSucceeded(Burn(Job(false, false, WriteFile("one.txt", "one"), "\\old\\one.txt")));

            // With import on, the second session adds two.txt beside one.txt from the first burn,
            // under the same "old" folder.
            AssertSucceeded(Burn(Job(true, false, WriteFile("two.txt", "two"), "\\old\\two.txt")));
            Assert.Equal(new Dictionary<string, string> { { "old/", "" }, { "old/one.txt", "one" }, { "old/two.txt", "two" } }, Disc());

            // Erase together with import leaves only the new file, and none of the three runs
            // asked the user anything.
            AssertSucceeded(Burn(Job(true, true, WriteFile("three.txt", "three"), "three.txt")));
            Assert.Equal(new Dictionary<string, string> { { "three.txt", "three" } }, Disc());
            Assert.Empty(questions);
        }

        [Fact]
        public void ImportFromRawIsoAsksToFormat()
        {
            // 4096 zero bytes is not a zip archive, so the disc holds data the import can't read.
            File.WriteAllBytes(DiscE, new byte[4096]);
            string job = Job(true, false, WriteFile("new.txt", "new"), "new.txt");

            // Declining reports code 9, once: any other code would come at once on the same worker.
            XmlDocument declined = Burn(job, false, DialogResult.Cancel);
            // Gives a second code time to arrive; the assert then proves only 9 came, and the
            // disc's zero bytes were left alone.
            Thread.Sleep(1000);
            Assert.Equal(new[] { 9 }, codes);
            Assert.Equal("9", declined.SelectSingleNode("main/Settings/ExtendedError").InnerText);
            Assert.Equal(new byte[4096], File.ReadAllBytes(DiscE));

            // The declined run left entries in the error list; clearing it keeps them out of the
            // second run.
            EnumCont.Errors.Clear();
            AssertSucceeded(Burn(job));
            Assert.Equal(new Dictionary<string, string> { { "new.txt", "new" } }, Disc());
            // One question per run: the first was declined, and the second was answered OK, so the
            // disc was formatted and burnt.
            Assert.Equal(2, questions.Count);
        }
    }
}
