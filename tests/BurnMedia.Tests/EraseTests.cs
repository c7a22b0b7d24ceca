using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace BurnMedia.Tests
{
    /// <summary>Erases as EraseDiskDialog runs them: XMLDiscEraser with its DiscFormat.</summary>
    public class EraseTests : StandInDrives
    {
        private XmlDocument Erase(string drive)
        {
            // The drive letter gains ":\\", so Erase("E") names "E:\\".
            string settings = WriteFile("settings.xml", "<main><settings><DriveLetter>" + drive + ":\\</DriveLetter><QuickFormat>True</QuickFormat><ejectMedia>False</ejectMedia></settings></main>");
            ManualResetEvent done = new ManualResetEvent(false);
            // Declared first so the callback lambda can capture it and call WriteXML once it is
            // assigned.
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
            // A non-empty disc file makes it visible that the erase emptied it.
            File.WriteAllText(DiscE, "old data");

            XmlDocument output = Erase("E");

            Assert.Equal("1", output.SelectSingleNode("main/DlgReturn").InnerText);
            Assert.Equal("0", output.SelectSingleNode("main/Settings/ExtendedError").InnerText);
            Assert.Equal(0, new FileInfo(DiscE).Length);
        }

        /// <summary>
        /// The dialog as the program runs it: after an earlier erase of E the user picks F, which
        /// holds no disc, then presses Cancel once Erase is enabled again.
        /// </summary>
        [Fact]
        public void DialogErasesTheDriveChosenLast()
        {
            File.WriteAllText(DiscE, "old data");
            string settings = WriteFile("settings.xml", "<main><settings><DriveLetter>E:\\</DriveLetter><QuickFormat>True</QuickFormat><ejectMedia>False</ejectMedia></settings></main>");
            // A WinForms dialog needs an STA thread with its own message loop; Application.Run
            // provides the loop, so the timer's ticks run on the dialog's thread.
            Thread program = new Thread(() =>
            {
                EraseDiskDialog dialog = new EraseDiskDialog(settings);
                System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 200 };
                // Tag marks the first click: the first tick with Erase enabled picks F and presses
                // Erase, and the next tick with Erase enabled again presses Cancel. Ticks while
                // Erase is disabled do nothing.
                user.Tick += (sender, e) =>
                {
                    Button erase = (Button)dialog.Controls["btnErase"];
                    if (erase.Enabled && erase.Tag != null)
                        ((Button)dialog.Controls["btnCancel"]).PerformClick();
                    else if (erase.Enabled)
                    {
                        erase.Tag = "pressed";
                        ((ComboBox)dialog.Controls["comboDrives"]).SelectedIndex = 1;
                        erase.PerformClick();
                    }
                };
                user.Start();
                Application.Run(dialog);
            }) { IsBackground = true };
            program.SetApartmentState(ApartmentState.STA);
            program.Start();

            // Cancel closes the dialog, which ends Application.Run and the thread; the 30-second
            // Join keeps a stuck dialog from hanging the run.
            Assert.True(program.Join(30000));
            XmlDocument output = new XmlDocument();
            output.Load(settings + ".output");
            // F holds no disc, so the erase there fails with -99. E keeps its data, and the
            // settings file is rewritten to name F alone.
            Assert.Equal("-99", output.SelectSingleNode("main/Settings/ExtendedError").InnerText);
            Assert.Equal("old data", File.ReadAllText(DiscE));
            XmlNodeList letters = new XmlDocument { InnerXml = File.ReadAllText(settings) }.GetElementsByTagName("DriveLetter");
            Assert.Equal("F:\\", Assert.Single(letters.Cast<XmlNode>()).InnerText);
        }

        [Fact]
        public void EraseWithoutDiscReportsMinus99()
        {
            XmlDocument output = Erase("F");

            // DlgReturn 0 with -99 is the failed erase, and the error list gains exactly one
            // FORMATING_ERROR.
            Assert.Equal("0", output.SelectSingleNode("main/DlgReturn").InnerText);
            Assert.Equal("-99", output.SelectSingleNode("main/Settings/ExtendedError").InnerText);
            Assert.Equal(new[] { EnumCont.ErrorType.FORMATING_ERROR }, EnumCont.Errors.ToArray());

            // Settings that name no drive start no erase, and Format says so.
            XMLDiscEraser unreadable = new XMLDiscEraser(WriteFile("nodrive.xml", "<main><settings/></main>"), (percent, text) => { }, code => { });
            Assert.False(unreadable.Format());
        }
    }
}
