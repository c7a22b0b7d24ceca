/*
 * Builds XML reports about optical drives and the disc in a drive from the MediaDrive queries.
 * Each method catches its own exceptions, logs them through EnumCont.ologger and adds a code to
 * EnumCont.Errors instead of throwing. Callers read that list after the call returns. GetDrivers
 * and GetdiscInfo read the first DriveLetter element from an input XML file and write their report
 * next to it with ".output" added to the name, while GetEnumInfo writes to the path it is given.
 */
using System;
using System.Xml;
using System.IO;

namespace BurnMedia
{
    class XMLDriverInformation
    {
        /// <summary>
        /// Lists the speeds reported for the one drive named in the input file.
        /// </summary>
        public static void GetDrivers(string XMLPath)
        {
            XmlDocument input = new XmlDocument();
            XmlDocument output = new XmlDocument();
            try
            {
                // If the input cannot be loaded, the method returns before any output file is
                // written.
                input.Load(XMLPath);
            }
            catch (Exception ex) {
                EnumCont.ologger.LogToFile("XMLDriverInformation --- GetDrivers Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.FAIL, GenieLog.LogActionType.ERROR);
                EnumCont.Errors.Add(EnumCont.ErrorType.INPUT_XML_FILE_ERROR);
                return;
            }
            try
            {
                // Only the first DriveLetter element is used. If there is none, the indexer yields
                // null, and the resulting exception is recorded as INVALID_XML_DATA_FILE.
                string drive = input.GetElementsByTagName("DriveLetter")[0].InnerText;
                XmlElement xmlMain = output.CreateElement("main");

                output.AppendChild(xmlMain);

                string[] availableDrives = MediaDrive.InitGetAvailableDevices();
                foreach (string device in availableDrives)
                {
                    // Exact, case-sensitive string match. If no device matches, main is written
                    // with no Device children.
                    if (device != drive)//send duser selected device
                        continue;
                    XmlElement xmlroot = output.CreateElement("Device");
                    xmlroot.SetAttribute("Path", device);
                    // Each returned speed string becomes one speed child, in the order MediaDrive
                    // returns them, inside <Device Path="...">.
                    string[] devSpeed = MediaDrive.GetSpeed(device);
                    foreach (string speed in devSpeed)
                    {
                        XmlElement xmlchild = output.CreateElement("speed");
                        xmlchild.InnerText = speed;
                        xmlroot.AppendChild(xmlchild);
                    }
                    xmlMain.AppendChild(xmlroot);
                }
            }
            catch (Exception ex)
            {
                EnumCont.ologger.LogToFile("XMLDriverInformation --- GetDrivers Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.FAIL, GenieLog.LogActionType.ERROR);
                EnumCont.Errors.Add(EnumCont.ErrorType.INVALID_XML_DATA_FILE);
            }
            try
            {
                // Also runs after a data error, so whatever part of the document was built before
                // the exception is still written.
                File.WriteAllText(XMLPath + ".output", output.InnerXml);
            }
            catch (Exception ex)
            {
                EnumCont.ologger.LogToFile("XMLDriverInformation --- GetDrivers Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.FAIL, GenieLog.LogActionType.ERROR);
                EnumCont.Errors.Add(EnumCont.ErrorType.XML_WRITER_ERROR);
            }
            return;
        }

        /// <summary>
        /// Lists every device from MediaDrive.InitGetDevicesinfo as an item element, with idrive
        /// set to its zero-based position in that list.
        /// </summary>
        public static void GetEnumInfo(string xmlOutput)
        {
            XmlDocument output = null;
            try
            {
                string[] availableDrives = MediaDrive.InitGetDevicesinfo();

                output = new XmlDocument();
                XmlElement xmlMain = output.CreateElement("main");
                output.AppendChild(xmlMain);
                int count = 0;
                foreach (string device in availableDrives)
                {
                    XmlElement xmlroot = output.CreateElement("item");
                    // Each entry must have at least two '#'-separated parts. For "A#B",
                    // description is "A B", drive and idrivetype are "A", and letter is the first
                    // character of "A". With no '#' the devInfo[1] lookup throws, the loop stops,
                    // and only the earlier items are kept.
                    string[] devInfo = device.Split(new char[] { '#' });

                    XmlElement xmldescription = output.CreateElement("description");
                    xmldescription.InnerText = devInfo[0] + " " + devInfo[1];
                    XmlElement xmldrive = output.CreateElement("drive");
                    xmldrive.InnerText = devInfo[0];
                    XmlElement xmlletter = output.CreateElement("letter");
                    xmlletter.InnerText = devInfo[0].Substring(0, 1);
                    XmlElement xmlidrive = output.CreateElement("idrive");
                    xmlidrive.InnerText = count.ToString();
                    XmlElement xmlidrivetype = output.CreateElement("idrivetype");
                    xmlidrivetype.InnerText = devInfo[0];

                    xmlroot.AppendChild(xmldescription);
                    xmlroot.AppendChild(xmldrive);
                    xmlroot.AppendChild(xmlletter);
                    xmlroot.AppendChild(xmlidrive);
                    xmlroot.AppendChild(xmlidrivetype);
                    
                    xmlMain.AppendChild(xmlroot);
                    count++;
                }
            }
            catch (Exception ex)
            {
                EnumCont.ologger.LogToFile("XMLDriverInformation --- GetEnumInfo Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.FAIL, GenieLog.LogActionType.ERROR);
                EnumCont.Errors.Add(EnumCont.ErrorType.INVALID_XML_DATA_FILE);
            }
            try
            {
                // If InitGetDevicesinfo threw, output is still null here, so this write fails and
                // XML_WRITER_ERROR is recorded as well.
                File.WriteAllText(xmlOutput, output.InnerXml);
            }
            catch (Exception ex)
            {
                EnumCont.ologger.LogToFile("XMLDriverInformation --- GetEnumInfo Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.FAIL, GenieLog.LogActionType.ERROR);
                EnumCont.Errors.Add(EnumCont.ErrorType.XML_WRITER_ERROR);
            }
            return;
        }

        /// <summary>
        /// Reports medium type and sizes for the drive named in the input file, written to xmlPath
        /// + ".output".
        /// </summary>
        public static void GetdiscInfo(string xmlPath)
        {
            XmlDocument output = new XmlDocument();
            XmlDocument input = new XmlDocument();
            try {

                try
                {
                    input.Load(xmlPath);
                }
                catch (Exception ex)
                {
                    EnumCont.ologger.LogToFile("XMLDriverInformation --- GetdiscInfo Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.FAIL, GenieLog.LogActionType.ERROR);
                    EnumCont.Errors.Add(EnumCont.ErrorType.INPUT_XML_FILE_ERROR);
                    // This return is inside the outer try, so a load failure skips the output file
                    // entirely. A later data error still reaches the write below.
                    return;
                }
                // The indexes used below expect at least four entries: 0 free, 1 used, 2 total and
                // 3 medium type. With fewer, an exception is recorded as INVALID_XML_DATA_FILE,
                // and main is written without an item.
                string[] info = MediaDrive.GetDiscinfo(input.GetElementsByTagName("DriveLetter")[0].InnerText);

                XmlElement xmlMain = output.CreateElement("main");
                output.AppendChild(xmlMain);
                XmlElement xmlitem = output.CreateElement("item");

                XmlElement xmlType = output.CreateElement("MediumType");
                xmlType.InnerText = info[3];
                XmlElement xmlUsed = output.CreateElement("UsedSize");
                xmlUsed.InnerText = info[1];
                XmlElement xmlFree = output.CreateElement("FreeSize");
                xmlFree.InnerText = info[0];
                XmlElement xmlSize = output.CreateElement("TotalSize");
                xmlSize.InnerText = info[2];

                // The child order is MediumType, UsedSize, FreeSize, TotalSize, which differs from
                // the order of the info array.
                xmlitem.AppendChild(xmlType);
                xmlitem.AppendChild(xmlUsed);
                xmlitem.AppendChild(xmlFree);
                xmlitem.AppendChild(xmlSize);

                xmlMain.AppendChild(xmlitem);
            }
            catch (Exception ex)
            {
                EnumCont.ologger.LogToFile("XMLDriverInformation --- GetdiscInfo Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.FAIL, GenieLog.LogActionType.ERROR);
                EnumCont.Errors.Add(EnumCont.ErrorType.INVALID_XML_DATA_FILE);
            }
            try
            {
                File.WriteAllText(xmlPath + ".output", output.InnerXml);
            }
            catch (Exception ex)
            {
                EnumCont.ologger.LogToFile("XMLDriverInformation --- GetdiscInfo Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.FAIL, GenieLog.LogActionType.ERROR);
                EnumCont.Errors.Add(EnumCont.ErrorType.XML_WRITER_ERROR);
            }
        }
    }
}
