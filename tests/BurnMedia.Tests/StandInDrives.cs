using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BurnMedia.Tests
{
    /// <summary>
    /// A drives file of the test's own in a new folder: E holds a blank DVD+RW, F holds no disc.
    /// Each test starts with an empty error list, as a new run of the program does.
    /// </summary>
    public abstract class StandInDrives : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "burnmedia-" + Guid.NewGuid().ToString("N"));

        protected StandInDrives()
        {
            Directory.CreateDirectory(Folder);
            WriteDrives("DVDPLUSRW", "none");
            Environment.SetEnvironmentVariable("BURNMEDIA_DRIVES", Path.Combine(Folder, "drives.xml"));
            EnumCont.Errors.Clear();
        }

        protected string DiscE { get { return Path.Combine(Folder, "discE.img"); } }
        protected string DiscF { get { return Path.Combine(Folder, "discF.img"); } }

        protected void WriteDrives(string mediaE, string mediaF)
        {
            File.WriteAllText(Path.Combine(Folder, "drives.xml"),
                "<drives><drive letter=\"E\" vendor=\"V\" product=\"Writer E\" media=\"" + mediaE + "\" speeds=\"5400 10800\" disc=\"discE.img\"/>"
                + "<drive letter=\"F\" vendor=\"V\" product=\"Writer F\" media=\"" + mediaF + "\" speeds=\"5400\" disc=\"discF.img\"/></drives>");
        }

        protected string WriteFile(string name, string text)
        {
            string path = Path.Combine(Folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("BURNMEDIA_DRIVES", null);
            Directory.Delete(Folder, true);
        }
    }
}
