/*
 * Lets the user pick an optical drive and erase options, then runs the erase through XMLDiscEraser
 * and shows its progress. On load, a drive list is read from a randomly named XML file beside the
 * settings file. The descriptions fill the combo box, and sArrDrivesLetters keeps each drive value
 * at the same index. Erasing first writes the chosen drive, quick-format and eject choices into
 * the settings file's main/settings node, then starts the eraser. The eraser's completion callback
 * reaches the form's thread through Invoke, and the format and bIsFormatStarted fields link the
 * erase, completion and cancel handlers.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace BurnMedia
{
    public partial class EraseDiskDialog : Form
    {
        private delegate void CompleteCallback(int nErrorCode);
        private bool cancelClosing = true;
        private string sEraseXMLFilePath = string.Empty;
        private string[] sArrDrivesLetters;
        /// <summary>
        /// Eraser for the current run, created by Erase. btnCancel_Click cancels through it when it
        /// is set and exits the application when it is null.
        /// </summary>
        private XMLDiscEraser format = null;
        /// <summary>
        /// True from the Erase click until vHandleCompleteDialog runs; it decides whether Cancel
        /// asks for confirmation.
        /// </summary>
        private bool bIsFormatStarted = false;
        

        public EraseDiskDialog(string sEraseXMLInputPath)
        {           
            sEraseXMLFilePath = sEraseXMLInputPath;           
            InitializeComponent();
        }
        public bool Erase(string path)
        {
            // Progress callback: x is used directly as the bar value on its default 0–100 range,
            // so 50 shows a half-filled continuous bar, while 0 or 100 switch the bar to marquee.
            format = new XMLDiscEraser(path, delegate(int x, string y)
            {
                progressErase.Value = x;
                lblProgressStatus.Text = y;
                if (x == 100 || x == 0)
                    progressErase.Style = ProgressBarStyle.Marquee;
                else
                    progressErase.Style = ProgressBarStyle.Continuous;                

            },
            delegate(int code)
            {
                // Records the result code in the settings file, then Invoke runs
                // vHandleCompleteDialog on the form's thread and waits until it returns.
                format.WriteXML(path, code);                
                cancelClosing = false;
                Invoke(new CompleteCallback(vHandleCompleteDialog), new object[] { code });
            }
            );

            // btnErase_Click ignores this return value, so the user learns the outcome only
            // through the completion callback.
            return format.Format();
        }
        private void vHandleCompleteDialog(int nErrorCode)
        {
            progressErase.Style = ProgressBarStyle.Continuous;
            progressErase.Value = 0;
            progressErase.MarqueeAnimationSpeed = 0; 
            lblProgressStatus.Text = string.Empty;
            // Code -99 is handled apart: there is no completion dialog, only the
            // IDS_TITLE_INSERTCDDVD text, and Erase is enabled again.
            if (nErrorCode != -99)
            {
                FormatComplete formatComplete = new FormatComplete();
                formatComplete.ShowDialog();
                // OK ends the application; Cancel resets the form so another erase can be started.
                if (formatComplete.DialogResult == DialogResult.OK)
                {
                    Application.Exit();
                }
                else if (formatComplete.DialogResult == DialogResult.Cancel)
                {
                    format = null;
                    formatComplete.Hide();
                    progressErase.Value = 0;
                    lblProgressStatus.Text = string.Empty;
                    btnErase.Enabled = true;
                }
                formatComplete.Dispose();
            }
            else
            {
                lblProgressStatus.Text = StringsResourccesFile.StringsResourccesFile.IDS_TITLE_INSERTCDDVD;
                format = null;
                progressErase.Value = 0;
                btnErase.Enabled = true;
            }
            bIsFormatStarted = false;



        }
        
        public void GetDrivers(string XMLPath)
        {
            XMLDriverInformation.GetEnumInfo(XMLPath);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(XMLPath);
            XmlNodeList drives = doc.GetElementsByTagName("item");
            // Indexes match the combo box, so the selected description maps to its drive value:
            // the second item's drive lands at [1].
            sArrDrivesLetters = new string[drives.Count];
            int count = 0;
            foreach (XmlNode node in drives)
            {
                comboDrives.Items.Add(node.SelectSingleNode("description").InnerText);                
                sArrDrivesLetters[count] = node.SelectSingleNode("drive").InnerText;
                count++;
            }
            // With no items, a placeholder fills index 0 so that SelectedIndex = 0 stays valid.
            // Erase is disabled because sArrDrivesLetters is empty.
            if (drives.Count == 0)
            {
                comboDrives.Items.Add(StringsResourccesFile.StringsResourccesFile.IDD_VIEW_NOTAVALIBLE);
                btnErase.Enabled = false;
            }
            comboDrives.SelectedIndex = 0;
        }
        private void EraseDiskDialog_Load(object sender, EventArgs e)
        {
            // The drive list file gets a 32-hex-digit random name in the settings file's folder,
            // so each load uses a fresh file.
            GetDrivers(Path.Combine(Path.GetDirectoryName(sEraseXMLFilePath), Guid.NewGuid().ToString().Replace("-", "") + ".xml"));                
        }

        private void btnErase_Click(object sender, EventArgs e)
        {
            bIsFormatStarted = true;
            lblProgressStatus.Text = string.Empty;
            btnErase.Enabled = false;
            // The drive value is chosen by combo index and depends on the parallel order set in
            // GetDrivers.
            string sDriveLetter = sArrDrivesLetters[comboDrives.SelectedIndex];
            bool bEjectDrive = cbEject.Checked;
            bool bQuickFormat = rbtnQuickFormat.Checked;



          
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(sEraseXMLFilePath);
            XmlNode nodemain = doc.SelectSingleNode("main/settings");
            // Drops the choices of an earlier erase: XMLDiscEraser reads the first DriveLetter.
            nodemain.RemoveAll();
            //Driver letter
            XmlElement xmlNodeDrive = doc.CreateElement("DriveLetter");
            xmlNodeDrive.InnerText = sDriveLetter;
            nodemain.AppendChild(xmlNodeDrive);

            //Quick format 
            XmlElement xmlNodeformat = doc.CreateElement("QuickFormat");
            // bool.ToString writes "True" or "False".
            xmlNodeformat.InnerText = bQuickFormat.ToString();
            nodemain.AppendChild(xmlNodeformat);


            //Eject CD
            XmlElement xmlNodeEjectCD = doc.CreateElement("ejectMedia");
            xmlNodeEjectCD.InnerText = bEjectDrive.ToString();
            nodemain.AppendChild(xmlNodeEjectCD);

            doc.Save(sEraseXMLFilePath);

            Erase(sEraseXMLFilePath);

        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Before an erase starts, Cancel quits at once. During an erase it asks first, then
            // cancels the eraser, or exits if no eraser is held.
            if (bIsFormatStarted)
            {
                if (MessageBox.Show(StringsResourccesFile.StringsResourccesFile.EraseDialogConfirmCancelMessage, StringsResourccesFile.StringsResourccesFile.EraseDialogConfirmCancelCaption, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    if (format != null)
                        format.CancelFormat();
                    else
                        Application.Exit();
                }
            }
            else
                Application.Exit();
        }

    }
}
