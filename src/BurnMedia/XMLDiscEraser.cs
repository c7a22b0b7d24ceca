/*
 * Reads disc-erase settings from an XML file, binds them to the recorder for the drive letter it
 * names, and writes the result back as XML. The constructor loads the file and runs GetAttributes.
 * Failures are not thrown but added to EnumCont.Errors. Format only acts after GetAttributes has
 * built the DiscFormat, and WriteXML reports an error code to a sibling ".output" file.
 */
using IMAPI2.Interop;
using StringsResourccesFile;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using System.Xml;



namespace BurnMedia
{
    class XMLDiscEraser
    {
        #region Private Props

        private XmlDocument _xmlDoc = new XmlDocument();

        public bool _QuickFormat;
        public bool _ejectMedia;
        public MsftDiscRecorder2Class _DiscRecorder;

        MediaDrive.UpdateProgress _updateFunction = null;
        MediaDrive.AfterBurnComplete _AfterComplete;

        private bool inited = false;
        #endregion


        public DiscFormat _diskFormat;

        #region Main Constructor
        public XMLDiscEraser(string fileName, MediaDrive.UpdateProgress updateFunction, MediaDrive.AfterBurnComplete afterComplete)
        {
            _AfterComplete = afterComplete;
            // The callback is stored before GetAttributes runs because it is passed into the
            // DiscFormat built there.
            updateMethod(updateFunction);

            try { _xmlDoc.Load(fileName); }
            catch
            {
                EnumCont.Errors.Add(EnumCont.ErrorType.INPUT_XML_FILE_ERROR);
            }



            /// retrieve xml Neccessity Data from the file
            try
            {
                // A missing DriveLetter element or empty text throws inside GetAttributes, so it
                // is recorded here and inited stays false.
                GetAttributes();
            }
            catch
            {
                EnumCont.Errors.Add(EnumCont.ErrorType.INVALID_XML_DATA_FILE);
            }

            updateMethod(updateFunction);
        }
        #endregion


        public void updateMethod(MediaDrive.UpdateProgress updateFunction)
        {
            _updateFunction = updateFunction;
        }

        public void GetAttributes()
        {

            // The XmlNodeList indexer yields null when no element matches, so a file without
            // "settings" returns early and leaves the eraser uninitialised.
            XmlNode node = _xmlDoc.GetElementsByTagName("settings")[0];

            if (node == null)
                return;

            XmlNodeList temp;




            temp = _xmlDoc.GetElementsByTagName("QuickFormat");
            // Matching is case-insensitive, so "True" or "TRUE" enable it; any other text or a
            // missing element gives false.
            if (temp != null && temp.Count != 0)
                _QuickFormat = temp[0].InnerText.ToLower() == "true";
            else
                _QuickFormat = false;


            temp = _xmlDoc.GetElementsByTagName("ejectMedia");
            if (temp != null && temp.Count != 0)
                _ejectMedia = temp[0].InnerText.ToLower() == "true";
            else
                _ejectMedia = false;

            _DiscRecorder = new MsftDiscRecorder2Class();
            // Only the first character is used, so "E" becomes the path "E:\".
            char c = _xmlDoc.GetElementsByTagName("DriveLetter")[0].InnerText.ToCharArray()[0];
            _DiscRecorder = (MsftDiscRecorder2Class)MediaDrive.GetDiskObject(c + ":\\");


            _diskFormat = new DiscFormat(_DiscRecorder, _ejectMedia, _QuickFormat, _updateFunction, _AfterComplete);



            // Set last, so it is true only when every step above succeeded.
            inited = true;
        }


        public bool Format()
        {
            if (!inited)
                return inited;

            // True means the format was started, not that it finished.
            _diskFormat.format(false);

            return true;
        }

        public void WriteXML(string path, int errorCode)
        {
            XmlDocument doc = new XmlDocument();

            XmlElement main = doc.CreateElement("main");

            XmlElement DlgReturn = doc.CreateElement("DlgReturn");
            // DlgReturn inverts the code: errorCode 0 gives 1, and errorCode 5 gives 0 with
            // ExtendedError 5.
            DlgReturn.InnerText = (errorCode == 0 ? 1 : 0).ToString();

            XmlElement ExtendedError = doc.CreateElement("ExtendedError");
            ExtendedError.InnerText = errorCode.ToString();

            XmlElement Settings = doc.CreateElement("Settings");

            XmlElement EjectAfterErase = doc.CreateElement("EjectAfterErase");

            main.AppendChild(DlgReturn);

            Settings.AppendChild(ExtendedError);
            main.AppendChild(Settings);

            doc.AppendChild(main);

            try
            {
                // The suffix is appended to the whole path, so "job.xml" becomes "job.xml.output".
                File.WriteAllText(path + ".output", doc.InnerXml);
            }
            catch
            {
                EnumCont.Errors.Add(EnumCont.ErrorType.XML_WRITER_ERROR);
            }
        }


        public void CancelFormat()
        {
            // _diskFormat is assigned only by a completed GetAttributes; without it there is
            // nothing to cancel.
            _diskFormat?.vCancel();
        }
    }
}
