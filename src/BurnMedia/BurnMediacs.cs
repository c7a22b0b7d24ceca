/*
 * Runs as a hidden form that carries out one command-line job and then ends the process. checkArgs
 * picks the mode from args[0] and either runs an XMLDriverInformation query or starts a burn
 * through XMLDataBurner. Errors are collected in the shared EnumCont.Errors list, and
 * messageErrors writes them to Errors.output.xml before each exit. During a burn the form stays
 * open, and cancelClosing blocks closing until the burner's completion callback clears it.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace BurnMedia
{
    public partial class BurnMediacs : Form
    {
        /// <summary>
        /// Read only when Burn constructs the XMLDataBurner, so checkArgs must set it before
        /// calling Burn.
        /// </summary>
        private bool bIsIso = false;
        // a flag to cancel close event.
        bool cancelClosing = true;
        /// <summary>
        /// Matches vShowMessageBox's signature so that method can be passed to Control.Invoke and
        /// its DialogResult returned to the calling thread.
        /// </summary>
        public delegate System.Windows.Forms.DialogResult PassStringStringReturnDialogResultDelegate(string s1);
        public BurnMediacs(string[] args)
        {
            InitializeComponent();
            checkArgs(args);
            

        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // OR-ing keeps every class style the base form already sets and only adds these
                // bits.
                cp.ClassStyle = cp.ClassStyle | 0x600;   // includes CS_NOCLOSE
                return cp;
            }
        }

        
        private void BurnMediacs_Load(object sender, EventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// Returns whatever XMLDataBurner.burn reports at start; a false result makes checkArgs
        /// write the errors and exit. The three callbacks report progress, completion and errors
        /// back to this form.
        /// </summary>
        public Boolean Burn(string path)
        {
            XMLDataBurner Dwrite = null;
            Dwrite = new XMLDataBurner(path, delegate(int x, string y)
            {
                // The burner calls this from another thread, so the control updates are marshalled
                // to the UI thread with Invoke. For example, x = 45 shows a continuous bar at 45
                // with y as the label, while 0 or 100 switch to a marquee.
                progressBar1.Invoke(new MethodInvoker(delegate
                {
                    progressBar1.Value = x; label1.Text = y;
                    if (x == 100 || x == 0)
                        progressBar1.Style = ProgressBarStyle.Marquee;
                    else
                        progressBar1.Style = ProgressBarStyle.Continuous;
                }));
            },
            delegate(int code)
            {
                // Dwrite is assigned before burn() starts, so it is already set when this callback
                // runs.
                Dwrite.WriteXML(path, code);//erase the xml sent in args
                // Cleared before the exit so the FormClosing handler stops cancelling the close.
                cancelClosing = false;
                // Called on the worker thread: the exit is posted to the UI thread, which may still
                // be in checkArgs ending the process itself for an error the burn just recorded.
                BeginInvoke(new MethodInvoker(Application.Exit));
            },
            delegate(string sErrorMessage)
            {
                // The user's OK or Cancel choice is handed back to the burner as the answer to the
                // error.
                return vHandleErrorMessage(sErrorMessage);
            },
                bIsIso
            );

            return Dwrite.burn();
        }
        // delegate function
        private DialogResult vHandleErrorMessage(string sErrorMessage)
        {
            // Blocks the worker thread until the user closes the OK/Cancel box on the UI thread,
            // then returns that choice.
            if (this.InvokeRequired)
                return (DialogResult)this.Invoke(new PassStringStringReturnDialogResultDelegate(vShowMessageBox), new object[] { sErrorMessage });
            else
                return MessageBox.Show(sErrorMessage, StringsResourccesFile.StringsResourccesFile.IDD_DLG_ERASECD_CAPTION, MessageBoxButtons.OKCancel);
        }

        // delegated called function
        private DialogResult vShowMessageBox(string sMessage)
        {
            return MessageBox.Show(sMessage, StringsResourccesFile.StringsResourccesFile.IDD_DLG_ERASECD_CAPTION, MessageBoxButtons.OKCancel);            
        }

        /// <summary>
        /// Counterpart of Burn for XMLDiscEraser. The progress callback here sets the controls
        /// directly without Invoke, and the completion callback calls Application.Exit directly.
        /// </summary>
        public Boolean Erase(string path)
        {
            XMLDiscEraser format = null;
            format = new XMLDiscEraser(path, delegate(int x, string y)
            {
                progressBar1.Value = x; label1.Text = y;
                if (x == 100 || x == 0)
                    progressBar1.Style = ProgressBarStyle.Marquee;
                else
                    progressBar1.Style = ProgressBarStyle.Continuous;
            },
            delegate(int code)
            {
                format.WriteXML(path, code);
                cancelClosing = false;
                Application.Exit();
            }
            );
            return format.Format();
        }

        public void BurnMediacs_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stays true until a completion callback clears it, so a close attempt during a burn
            // is refused. The error file is still rewritten on every attempt, including refused
            // ones.
            e.Cancel = cancelClosing;
            this.messageErrors();
        }

        /// <summary>
        /// Overwrites Errors.output.xml in the application folder on each call. For example, a list
        /// holding only INVALID_SENT_ARGS gives
        /// &lt;ListOfErrors&gt;&lt;Error&gt;INVALID_SENT_ARGS&lt;/Error&gt;&lt;/ListOfErrors&gt;,
        /// and an empty list gives &lt;ListOfErrors /&gt;.
        /// </summary>
        public void messageErrors ()
        {
            XmlDocument output = new XmlDocument();
            XmlElement xmlErrors = output.CreateElement("ListOfErrors");

            output.AppendChild(xmlErrors);

            // Each error is written by its enum member name, in the order it was added, and
            // duplicates are kept.
            foreach (EnumCont.ErrorType Error in EnumCont.Errors)
            {
                XmlElement xmlerror = output.CreateElement("Error");
                xmlerror.InnerText = Error.ToString();
                xmlErrors.AppendChild(xmlerror);
            }
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "\\Errors.output.xml", output.InnerXml);
        }

        public void GetdiscInfo(string xmlOutput)
        {
            XMLDriverInformation.GetdiscInfo(xmlOutput);
        }

        public void GetEnumInfo(string xmlOutput)
        {
            XMLDriverInformation.GetEnumInfo(xmlOutput);
        }

        public void GetDrivers(string XMLPath)
        {
            XMLDriverInformation.GetDrivers(XMLPath);
        }

        /// <summary>
        /// Runs from the constructor. Every mode except a started burn ends the process with exit
        /// code 0, so callers learn of failures only from Errors.output.xml. A missing args[0] or
        /// args[1] throws and is recorded as INVALID_SENT_ARGS. A job file that does not exist is
        /// recorded as INPUT_XML_FILE_ERROR.
        /// </summary>
        private void checkArgs(string[] args)
        {
            try
            {
                // A null args array or one with no entries throws here and is handled by the catch
                // below.
                switch (args[0])
                {
                    case "-iso":
                        // Set before Burn because the burner receives the flag when Burn
                        // constructs it.
                        bIsIso = true;
                        if (File.Exists(args[1]))
                        {
                            if (!Burn(args[1]))
                            {
                                messageErrors();
                                Environment.Exit(0);
                            }
                        }
                        else
                        {
                            EnumCont.Errors.Add(EnumCont.ErrorType.INPUT_XML_FILE_ERROR);
                            messageErrors();
                            Environment.Exit(0);
                        }
                        // The job is still running at this point, so the form is shown and the
                        // process continues until the completion callback exits it.
                        this.Show();
                        break;

                    case "-b":
                        if (File.Exists(args[1]))
                        {                            
                            if (!Burn(args[1]))
                            {
                                messageErrors();
                                Environment.Exit(0);
                            }
                        }
                        else
                        {
                            EnumCont.Errors.Add(EnumCont.ErrorType.INPUT_XML_FILE_ERROR);
                            messageErrors();
                            Environment.Exit(0);
                        }
                        this.Show();
                        break;

                    case "-enum":
                        // args[1] is the path the report is written to, so it is not checked with
                        // File.Exists.
                        GetEnumInfo(args[1]);
                        messageErrors();
                        // Environment.Exit does not return, so the break that follows it is never
                        // reached.
                        Environment.Exit(0);
                        break;

                    case "-dinfo":
                        if (File.Exists(args[1]))
                            GetdiscInfo(args[1]);
                        else
                            EnumCont.Errors.Add(EnumCont.ErrorType.INPUT_XML_FILE_ERROR);
                        messageErrors();
                        Environment.Exit(0);
                        break;

                    case "-gSpeed":
                        if (File.Exists(args[1]))
                            GetDrivers(args[1]);
                        else
                            EnumCont.Errors.Add(EnumCont.ErrorType.INPUT_XML_FILE_ERROR);
                        messageErrors();
                        Environment.Exit(0);
                        break;

                    default :
                        EnumCont.Errors.Add(EnumCont.ErrorType.INVALID_SENT_ARGS);
                        break;
                }
                // Any error recorded so far, including the one from the default case, is written
                // and ends the process here.
                if (EnumCont.Errors.Count > 0)
                {
                    messageErrors();
                    Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the switch, such as a missing args[1], is logged with its stack
                // trace before being recorded.
                EnumCont.ologger.LogToFile("BurnMediacs --- checkArgs Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.FAIL, GenieLog.LogActionType.ERROR);
                EnumCont.Errors.Add(EnumCont.ErrorType.INVALID_SENT_ARGS);
                messageErrors();
                Environment.Exit(0);
            }

            }
        }
    }
