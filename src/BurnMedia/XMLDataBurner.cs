/*
 * Reads a burn job from an XML file, turns its settings and item list into a DiscWrite, starts the
 * write, and writes an XML result file. The constructor loads the file and calls GetAttributes,
 * which creates the DiscWrite and sets inited only when every step succeeds. Failures are logged
 * and recorded in EnumCont.Errors instead of being thrown. burn attaches the progress and error
 * callbacks and starts the asynchronous write, returning false when setup failed. WriteXML then
 * records the outcome code and skipped files in path + ".output".
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;
using System.IO;
using GenieLog;

namespace BurnMedia
{
    class XMLDataBurner
    {

        XmlDocument _xmlDoc = new XmlDocument();

        /// <summary>
        /// Each entry pairs a source path with its destination on the disc, built from the item
        /// elements.
        /// </summary>
        List<IMediaItem> _Files;
        /// <summary>
        /// Merged with DiscWrite's skipped files when the result XML is written.
        /// </summary>
        List<string> _skippedFiles = new List<string>();
        
        MediaDrive.UpdateProgress _updateFunction = null;
        MediaDrive.ShowErrorMessage _ShowErrorFunction = null;
        MediaDrive.AfterBurnComplete _AfterComplete  = null;

        public DiscWrite _diskWrite;
        
        /// <summary>
        /// True only once the DiscWrite constructor has returned; burn refuses to start otherwise.
        /// </summary>
        bool inited = false;
        bool _bIsIsoburner = false;

        [DllImport("winmm.dll")]
        public static extern void mciSendStringA(string lpstrCommand, string lpstrReturnString, long uReturnLength, long hwndCallback);
        
        public XMLDataBurner(string fileName, MediaDrive.UpdateProgress updateFunction,
            MediaDrive.AfterBurnComplete afterComplete, MediaDrive.ShowErrorMessage ShowErrorMessage, bool bIsIso = false)
        {
            _AfterComplete  = afterComplete;
            _bIsIsoburner = bIsIso;

            try
            {
                // If loading fails the document stays empty, GetAttributes finds no main element
                // and returns, and inited stays false.
                _xmlDoc.Load(fileName);
            }
            catch (Exception e)
            {
                EnumCont.ologger.LogToFile("XMLDataBurner --- XMLDataBurner Ex.Message :" +
                        e.Message + "\nStack strace" + e.StackTrace + "\n\t---\n", LogActionStatus.Failure, LogActionType.RunningTime);
                EnumCont.Errors.Add(EnumCont.ErrorType.INPUT_XML_FILE_ERROR);
            }

            try
            {
                // A missing required tag yields a null node and a NullReferenceException, and a
                // non-numeric Speed_kbs a FormatException; both land here.
                GetAttributes();
            }
            catch (Exception e)
            {
                EnumCont.ologger.LogToFile("XMLDataBurner --- XMLDataBurner Ex.Message :" +
                    e.Message + "\nStack strace" + e.StackTrace + "\n\t---\n", LogActionStatus.Failure, LogActionType.RunningTime);
                EnumCont.Errors.Add(EnumCont.ErrorType.INVALID_XML_DATA_FILE);
            }
            
            // Stored after GetAttributes has run; burn reads them later, so they need not exist
            // while DiscWrite is built.
            updateMethod(updateFunction);
            ShowErrorMethod(ShowErrorMessage);
           
        }

        public void updateMethod(MediaDrive.UpdateProgress updateFunction)
        {
            this._updateFunction = updateFunction;
        }

        public void ShowErrorMethod(MediaDrive.ShowErrorMessage ShowErrorFunction)
        {
            this._ShowErrorFunction = ShowErrorFunction;
        }
        
        public void GetAttributes()
        {
            // Indexing an empty XmlNodeList returns null instead of throwing, and the check below
            // relies on that.
            XmlNode mainNode = _xmlDoc.GetElementsByTagName("main")[0];
            if (mainNode == null)
                return;
            
            bool bFinalize = false;
            bool bIsImport = false;
            bool bIsUdf = false;
            bool bIsIncludeJoliet = false;
            bool bVerify = false;
            bool bIsEraseEnable = false;
            bool bIsEject = false;
            char driveLetter = ' ';
            int speed = -1;
            string discLabel = string.Empty;

            if (!_bIsIsoburner)
            {
                // Each flag is true only for the text "true" in any letter case; any other text,
                // "1" included, gives false.
                bFinalize = _xmlDoc.GetElementsByTagName("FinalizeDisc")[0].InnerText.ToLower() == "true";
                bIsImport = _xmlDoc.GetElementsByTagName("ImportSessions")[0].InnerText.ToLower() == "true";
                bIsUdf = _xmlDoc.GetElementsByTagName("AlwaysUseUDF")[0].InnerText.ToLower() == "true";
                bIsIncludeJoliet = _xmlDoc.GetElementsByTagName("IncludeJoliet")[0].InnerText.ToLower() == "true";
                string strSpeed = _xmlDoc.GetElementsByTagName("Speed_kbs")[0].InnerText;
                // Only an upper-case X is stripped: "8X" gives 8, whereas "8x" fails in
                // Int32.Parse.
                if (strSpeed.IndexOf('X') > -1)
                    speed = Int32.Parse(strSpeed.Replace("X", "").Trim());
                else
                    speed = Int32.Parse(strSpeed.Trim());

                // 0 is folded into -1, the same value used when no speed is read, as in ISO mode.
                if (speed == 0 || speed == -1)
                    speed = -1;
                EnumCont.ologger.LogToFile("XMLDataBurner --- GetAttributes Current Speed Set : " + speed, LogActionStatus.Failure, LogActionType.RunningTime);

                bIsEraseEnable = _xmlDoc.GetElementsByTagName("Erase")[0].InnerText.ToLower() == "true";
                // Only the first character is kept; empty text throws IndexOutOfRangeException.
                driveLetter = _xmlDoc.GetElementsByTagName("DriveLetter")[0].InnerText.ToCharArray()[0];
                bIsEject = _xmlDoc.GetElementsByTagName("Eject")[0].InnerText.ToLower() == "true";
                discLabel = _xmlDoc.GetElementsByTagName("DiscLabel")[0].InnerText;
                bVerify = _xmlDoc.GetElementsByTagName("Verify")[0].InnerText.ToLower() == "true";
            }
            else
            {
                // ISO mode reads only the drive letter; every option is forced off, speed stays -1
                // and the label stays empty.
                driveLetter = _xmlDoc.GetElementsByTagName("DriveLetter")[0].InnerText.ToCharArray()[0];
                bIsIncludeJoliet = false;
                bVerify = false;
                bIsEject = false;
                bIsEraseEnable = false;
                bIsUdf = false;
                bIsImport = false;
                bFinalize = false;
            }
            
            _Files = new List<IMediaItem>();
            
            XmlNodeList nodes = _xmlDoc.GetElementsByTagName("item");
            foreach (XmlNode node in nodes)
            {
                // Children are read by position, not by name: the first is the source and the
                // second the destination.
                string source = node.ChildNodes[0].InnerText;
                string destination = node.ChildNodes[1].InnerText;

                EnumCont.ologger.LogToFile("XMLDataBurner --- GetAttributes --- Source ::: " + source, LogActionStatus.Failure, LogActionType.Initialization);
                EnumCont.ologger.LogToFile("XMLDataBurner --- GetAttributes --- Destination ::: " + destination, LogActionStatus.Failure, LogActionType.Initialization);
                
                _Files.Add(new FileItem(source, destination));
                
                EnumCont.ologger.LogToFile("XMLDataBurner --- GetAttributes --- Adding ::: " + source, LogActionStatus.Failure, LogActionType.Initialization);
            }
            
            try
            {
                _diskWrite = new DiscWrite(bFinalize, bIsEject, discLabel, _Files, speed, bVerify, bIsEraseEnable, bIsUdf, bIsIncludeJoliet, driveLetter, bIsImport, _bIsIsoburner);
                inited = true;
            }
            catch (Exception e)
            {
                EnumCont.ologger.LogToFile("XMLDataBurner --- GetAttributes Ex.Message :" +
                    e.Message + "\nStack strace" + e.StackTrace + "\n\t---\n", LogActionStatus.Failure, LogActionType.RunningTime);
                EnumCont.Errors.Add(EnumCont.ErrorType.DISC_WRITE_OBJECT_FAILURE);
            }
            // Null-conditional because a failed DiscWrite constructor leaves _diskWrite null. The
            // completion callback is passed through setUpdateFunction here, and burn later passes
            // the progress callback through the same method name.
            _diskWrite?.setUpdateFunction(_AfterComplete);

        }

        

        public bool burn()
        {
            // Returns false without touching the drive when setup failed.
            if (!inited)
                return inited;
            else
            {
                _diskWrite.setUpdateFunction(_updateFunction);
                _diskWrite.setErrorMessageFunction(_ShowErrorFunction);
                _diskWrite.runAsyncWrite();
                return true;
            }
        }
        public void WriteXML(string path, int errorCode)
        {
            // A zero code from the caller is replaced by the first recorded error; for example,
            // Errors holding FORMATING_ERROR gives 13.
            if (errorCode == 0 && EnumCont.Errors.Count > 0)
                errorCode = (int)EnumCont.Errors[0];
            
            XmlDocument outputXmlDoc = new XmlDocument();

            XmlElement mainNode = outputXmlDoc.CreateElement("main");
            XmlElement returnNode = outputXmlDoc.CreateElement("DlgReturn");
            // DlgReturn is 1 for success and 0 for any non-zero code; ExtendedError, nested in
            // Settings, carries the code itself.
            returnNode.InnerText = (errorCode != 0 ? 0 : 1).ToString();
            XmlElement extendedErrorNode = outputXmlDoc.CreateElement("ExtendedError");
            extendedErrorNode.InnerText = errorCode.ToString();
            XmlElement settingsNode = outputXmlDoc.CreateElement("Settings");
            XmlElement ejectAfterNode = outputXmlDoc.CreateElement("EjectAfterErase");
            XmlElement skippedFilesNode = outputXmlDoc.CreateElement("SkippedFiles");
            // _diskWrite is null when its construction failed, which leaves only the files already
            // in _skippedFiles.
            if (_diskWrite != null)
                _skippedFiles.AddRange(_diskWrite.skippedFiles);
            foreach(string file in _skippedFiles)
            {
                XmlElement tempFileNode = outputXmlDoc.CreateElement("File");
                tempFileNode.InnerText = file;
                skippedFilesNode.AppendChild(tempFileNode);
            }

            mainNode.AppendChild(returnNode);
            settingsNode.AppendChild(extendedErrorNode);
            mainNode.AppendChild(settingsNode);
            mainNode.AppendChild(skippedFilesNode);
            outputXmlDoc.AppendChild(mainNode);

            try
            {
                // The suffix is appended to the full path, so "job.xml" produces "job.xml.output".
                // A write failure is recorded after the code was already chosen, so it never
                // appears in this file.
                File.WriteAllText(path + ".output", outputXmlDoc.InnerXml);
            }
            catch (Exception e)
            {
                EnumCont.ologger.LogToFile("XMLDataBurner --- WriteXML Ex.Message :" +
                        e.Message + "\nStack strace" + e.StackTrace + "\n\t---\n", LogActionStatus.Failure, LogActionType.RunningTime);
                EnumCont.Errors.Add(EnumCont.ErrorType.XML_WRITER_ERROR);
            }
        }
    }
}
