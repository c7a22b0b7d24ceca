using System.IO;
using System.IO.Compression;
using System.Xml;
using Xunit;

namespace BurnMedia.Tests
{
    public class DriveInformationTests : StandInDrives
    {
        /// <summary>
        /// report gets the input path and must write its answer to that path plus ".output".
        /// </summary>
        private XmlDocument Run(System.Action<string> report, string drive)
        {
            string input = WriteFile("in.xml", "<main><DriveLetter>" + drive + "</DriveLetter></main>");
            report(input);
            XmlDocument output = new XmlDocument();
            output.Load(input + ".output");
            return output;
        }

        [Fact]
        public void EnumListsEveryDrive()
        {
            string output = Path.Combine(Folder, "enum.xml");
            XMLDriverInformation.GetEnumInfo(output);

            // Drives appear in the drives file's order, and idrive is the index: E is 0 and F is
            // 1.
            Assert.Equal("<main><item><description>E:\\ Writer E</description><drive>E:\\</drive><letter>E</letter><idrive>0</idrive><idrivetype>E:\\</idrivetype></item>"
                + "<item><description>F:\\ Writer F</description><drive>F:\\</drive><letter>F</letter><idrive>1</idrive><idrivetype>F:\\</idrivetype></item></main>",
                File.ReadAllText(output));
            Assert.Empty(EnumCont.Errors);
        }

        [Fact]
        public void DiscInfoOfBlankDvdPlusRw()
        {
            XmlDocument output = Run(XMLDriverInformation.GetdiscInfo, "E:\\");

            Assert.Equal("0x00000209", output.SelectSingleNode("main/item/MediumType").InnerText);
            Assert.Equal("4700372992", output.SelectSingleNode("main/item/FreeSize").InnerText);
            Assert.Equal("0", output.SelectSingleNode("main/item/UsedSize").InnerText);
            Assert.Equal("4700372992", output.SelectSingleNode("main/item/TotalSize").InnerText);
            Assert.Empty(EnumCont.Errors);

            // A disc that holds a file of 5000 bytes: its three blocks count as used.
            using (ZipArchive zip = ZipFile.Open(DiscE, ZipArchiveMode.Create))
            using (StreamWriter file = new StreamWriter(zip.CreateEntry("a.txt").Open()))
                file.Write(new string('a', 5000));
            output = Run(XMLDriverInformation.GetdiscInfo, "E:\\");

            // 5000 bytes take three 2048-byte blocks, i.e. 6144 used, and the free size drops by
            // the same amount: 4700372992 - 6144 = 4700366848.
            Assert.Equal("6144", output.SelectSingleNode("main/item/UsedSize").InnerText);
            Assert.Equal("4700366848", output.SelectSingleNode("main/item/FreeSize").InnerText);
            Assert.Equal("4700372992", output.SelectSingleNode("main/item/TotalSize").InnerText);
        }

        [Fact]
        public void SpeedsInMultiplesOfTheMediaBaseRate()
        {
            XmlDocument output = Run(XMLDriverInformation.GetDrivers, "E:\\");

            Assert.Equal("E:\\", output.SelectSingleNode("main/Device/@Path").Value);
            // The drives file lists speeds of 5400 and 10800 for E; on DVD+RW they read 4 X and 8
            // X (5400 / 1350 = 4).
            Assert.Equal(new[] { "4 X", "8 X" }, Texts(output.SelectNodes("main/Device/speed")));

            WriteDrives("CDR", "none");
            // The same figures on a CD-R give 36 X and 72 X (5400 / 150 = 36), so the divisor
            // depends on the media type.
            Assert.Equal(new[] { "36 X", "72 X" }, MediaDrive.GetSpeed("E:\\"));
        }

        [Fact]
        public void DriveWithoutDiscRecordsErrors()
        {
            // F exists but is empty, while no drive G exists at all; each call records one error.
            Assert.Null(MediaDrive.GetDiscinfo("F:\\"));
            Assert.Empty(MediaDrive.GetSpeed("F:\\"));
            Assert.Null(MediaDrive.GetDiskObject("G:\\"));

            // The order of the errors matches the order of the calls: the disc query on F, then
            // the speed query on F, then the lookup of G.
            Assert.Equal(new[] { EnumCont.ErrorType.MEDIA_DETECTION_ERROR, EnumCont.ErrorType.Media_NOT_SUPPRTED, EnumCont.ErrorType.DEVICE_NOT_FOUND_ERROR }, EnumCont.Errors.ToArray());
        }

        private static string[] Texts(XmlNodeList nodes)
        {
            string[] texts = new string[nodes.Count];
            for (int i = 0; i < nodes.Count; i++)
                texts[i] = nodes[i].InnerText;
            return texts;
        }
    }
}
