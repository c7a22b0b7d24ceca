using System.IO;
using System.Threading;
using System.Xml;
using Xunit;

namespace BurnMedia.Tests
{
    /// <summary>Erases as EraseDiskDialog runs them: XMLDiscEraser with its DiscFormat.</summary>
    public class EraseTests : StandInDrives
    {
        private XmlDocument Erase(string drive)
        {
            string settings = WriteFile("settings.xml", "<main><settings><DriveLetter>" + drive + ":\\</DriveLetter><QuickFormat>True</QuickFormat><ejectMedia>False</ejectMedia></settings></main>");
            ManualResetEvent done = new ManualResetEvent(false);
            XMLDiscEraser eraser = null;
            eraser = new XMLDiscEraser(settings, (percent, text) => { }, code =>
            {
                eraser.WriteXML(settings, code);
                done.Set();
            });
            Assert.True(eraser.Format());
            Assert.True(done.WaitOne(30000));
            XmlDocument output = new XmlDocument();
            output.Load(settings + ".output");
            return output;
        }

        [Fact]
        public void EraseEmptiesTheDisc()
        {
            File.WriteAllText(DiscE, "old data");

            XmlDocument output = Erase("E");

            Assert.Equal("1", output.SelectSingleNode("main/DlgReturn").InnerText);
            Assert.Equal("0", output.SelectSingleNode("main/Settings/ExtendedError").InnerText);
            Assert.Equal(0, new FileInfo(DiscE).Length);
        }

        [Fact]
        public void EraseWithoutDiscReportsMinus99()
        {
            XmlDocument output = Erase("F");

            Assert.Equal("0", output.SelectSingleNode("main/DlgReturn").InnerText);
            Assert.Equal("-99", output.SelectSingleNode("main/Settings/ExtendedError").InnerText);
            Assert.Equal(new[] { EnumCont.ErrorType.FORMATING_ERROR }, EnumCont.Errors.ToArray());
        }
    }
}
