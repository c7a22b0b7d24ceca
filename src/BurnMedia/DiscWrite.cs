/*
 * Burns a list of media items, or a single image file, to an optical disc through IMAPI2 on a
 * BackgroundWorker. The constructor stores the options, resolves the recorder from the drive
 * letter and attaches the worker handlers. runAsyncWrite can erase first, then starts runWrite on
 * the worker. runWrite opens a recorder and a data format, gets a stream from
 * CreateMediaFileSystem and writes it. Meanwhile the two Update callbacks copy progress into the
 * shared _burnData and report it. backgroundBurnWorker_ProgressChanged turns those reports into
 * label and progress-bar text and forwards them to UpdateFunction. Each pass that sets a result
 * hands it to AfterComplete.
 */
using IMAPI2.Interop;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

namespace BurnMedia
{
    internal class DiscWrite : MediaDrive
    {
        private int _WriteSpeed = 200;
        private List<IMediaItem> _FilesAndFolders = new List<IMediaItem>();
        /// <summary>
        /// The recorder resolved once in the constructor. runAsyncWrite reads its
        /// ActiveDiscRecorder id, and both erase paths hand this object to DiscFormat, while
        /// runWrite builds its own recorder from the id.
        /// </summary>
        public IMAPI2.Interop.MsftDiscRecorder2Class _DiscRecorder;
        public string _VolumeName;
        /// <summary>
        /// runWrite applies this level through IBurnVerification and ignores any failure to do so.
        /// </summary>
        private IMAPI_BURN_VERIFICATION_LEVEL _verificationLevel
            = IMAPI_BURN_VERIFICATION_LEVEL.IMAPI_BURN_VERIFICATION_NONE;

        /// <summary>
        /// Copied into ForceMediaToBeClosed after the write-speed step, so it decides whether the
        /// disc is closed after this session; being public, a change made before the worker runs is
        /// picked up.
        /// </summary>
        public bool _closeMedia = false;
        /// <summary>
        /// A single BurnData instance is shared: runAsyncWrite stores the recorder id in it,
        /// runWrite reads that id back, and both Update callbacks overwrite its fields before each
        /// ReportProgress.
        /// </summary>
        private BurnData _burnData = new BurnData();
        /// <summary>
        /// Public so a caller can swap in its own controls; ProgressChanged writes to whichever
        /// instances these fields hold at that moment.
        /// </summary>
        public ProgressBar StatusProgressBar = new ProgressBar();
        public Label LabelStatusText = new Label();
        /// <summary>
        /// When false, runWrite never reads MultisessionInterfaces, so the image is built without
        /// importing earlier sessions.
        /// </summary>
        private bool ImportSessions = true;
        /// <summary>
        /// Set after RunWorkerAsync succeeds and cleared in the completion handler; runAsyncWrite
        /// returns early while it is true.
        /// </summary>
        private bool _isBurning;
        #region IStream Stuff
        private const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
        private const uint STGM_DELETEONRELEASE = 0x04000000;
        internal const uint STGM_SHARE_DENY_WRITE = 0x00000020;
        private const uint STGM_SHARE_DENY_NONE = 0x00000040;
        private const uint STGM_READ = 0x00000000;

        /// <summary>
        /// PreserveSig = false turns a failing HRESULT into an exception instead of a return value,
        /// which is why CreateMediaFileSystem wraps the call in try/catch and then tests the stream
        /// for null.
        /// </summary>
        [DllImport("shlwapi.dll", EntryPoint = "SHCreateStreamOnFileW", ExactSpelling = true, CharSet = CharSet.Unicode, PreserveSig = false)]
        internal static extern void SHCreateStreamOnFile(
            String fileName,
            UInt32 mode,
            [In, Out] ref System.Runtime.InteropServices.ComTypes.IStream stream);
        #endregion
        private bool AlwaysUseUDF = false;
        private bool IncludeJoliet = false;
        private bool Erase = false;
        private char _DriveLetter = '\0';
        /// <summary>
        /// Switches CreateMediaFileSystem from building a UDF image out of the items to handing
        /// back the first openable item's file as the raw stream.
        /// </summary>
        private bool _bIsIso = false;

        /// <summary>
        /// Collects the Path of each item whose AddToFileSystem returns false; nothing in this
        /// class clears it, so entries build up across burns on the same instance.
        /// </summary>
        public List<string> skippedFiles = new List<string>();

        #region Constructor
        /// <summary>
        /// Event handlers are attached here once, so repeated calls to runAsyncWrite never subscribe
        /// them twice.
        /// </summary>
        public DiscWrite(bool CloseMedia, bool EjectMedia,
            string VolumeName,
            List<IMediaItem> FilesAndFolders,
            int WriteSpeed,
            bool verify, bool erase, bool alwaysUseUDF, bool includeJoliet, char DriveLetter,
            bool bImportMultiSessions, bool bIsIso = false)
        {
            Erase = erase;
            AlwaysUseUDF = alwaysUseUDF;
            IncludeJoliet = includeJoliet;
            _DriveLetter = DriveLetter;
            _bIsIso = bIsIso;
            _WriteSpeed = WriteSpeed;
            _FilesAndFolders = FilesAndFolders;
            _VolumeName = VolumeName;
            // The path is the drive letter plus a colon and a backslash, e.g. 'E' gives E:\; the
            // returned object must be an MsftDiscRecorder2Class or the cast throws.
            _DiscRecorder = (MsftDiscRecorder2Class)GetDiskObject(_DriveLetter + ":\\"); 
            ImportSessions = bImportMultiSessions;
            _closeMedia = CloseMedia;
            _ejectMedia = EjectMedia;
            // Verification is QUICK only when verify is true; otherwise it stays NONE.
            _verificationLevel = verify ? IMAPI_BURN_VERIFICATION_LEVEL.IMAPI_BURN_VERIFICATION_QUICK : _verificationLevel;
            this.backgroundWorker.DoWork += new DoWorkEventHandler(runWrite);
            this.backgroundWorker.RunWorkerCompleted += backgroundBurnWorker_RunWorkerCompleted;
            this.backgroundWorker.ProgressChanged += backgroundBurnWorker_ProgressChanged;
            // Must be true before the Update callbacks call ReportProgress, otherwise
            // BackgroundWorker throws InvalidOperationException.
            this.backgroundWorker.WorkerReportsProgress = true;
        }
        #endregion
        /// <summary>
        /// Clearing the flag here lets the next runAsyncWrite start a new burn.
        /// </summary>
        private void backgroundBurnWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _isBurning = false;
        }
        public void runAsyncWrite()
        {
            if (Erase)
            {
                try
                {
                    // Erase is cleared before formatting so that the completion callback, which
                    // calls runAsyncWrite again, goes straight to burning instead of formatting
                    // once more.
                    Erase = false;
                    // DiscFormat gets the constructor's recorder and forwards its progress to
                    // UpdateFunction; a non-zero completion code goes to AfterComplete and no burn
                    // starts.
                    new DiscFormat(_DiscRecorder, false, true, (x, y) => { UpdateFunction.Invoke(x, y); },
                        (code) =>
                        {
                            if (code == 0)
                                runAsyncWrite();
                            else
                                AfterComplete.Invoke(code);
                        }).format(false);
                    return;
                }
                catch(Exception Ex)
                {
                    // If starting the format throws, the error is recorded and control falls
                    // through to the burn below, with Erase already false.
                    EnumCont.ologger.LogToFile("DiscWrite --- runAsyncWrite Ex.Message :" + Ex.Message + "\nStack strace" + Ex.StackTrace + "\n\t---\n");
                    EnumCont.Errors.Add(EnumCont.ErrorType.FORMAT_BEFOR_BURN_EXCEPTION);
                }
            }
            if (_isBurning) { return; }
            try
            {
                // The worker reads this id from _burnData itself, not from the DoWork argument.
                _burnData.uniqueRecorderId = _DiscRecorder.ActiveDiscRecorder;
                // RunWorkerAsync throws InvalidOperationException while the worker is still busy;
                // the catch below records that as DISC_INIT_ERROR and leaves _isBurning unchanged.
                backgroundWorker.RunWorkerAsync(_burnData);
                _isBurning = true;
            }
            catch (Exception Ex)
            {
                EnumCont.ologger.LogToFile("DiscWrite --- runAsyncWrite Ex.Message :" + Ex.Message + "\nStack strace" + Ex.StackTrace + "\n\t---\n");
                EnumCont.Errors.Add(EnumCont.ErrorType.DISC_INIT_ERROR);
            }
        }
        /// <summary>
        /// Runs on the worker thread. Each loop pass creates fresh COM objects from the stored
        /// recorder id. A pass ends with break, with return, or with continue after the write-speed
        /// prompt. e.Result then holds 0, an HRESULT or a MULTI_SESSION_ERROR code for
        /// AfterComplete.
        /// </summary>
        private void runWrite(object sender, DoWorkEventArgs e)
        {
            var retry = true;
            while (retry)
            {
                MsftDiscRecorder2 discRecorder = null;
                MsftDiscFormat2Data discFormatData = null;

                try
                {
                    // Create and initialize the IDiscRecorder2
                    discRecorder = new MsftDiscRecorder2();
                    discRecorder.InitializeDiscRecorder(_burnData.uniqueRecorderId);

                    // Create and initialize the IDiscFormat2Data
                    discFormatData = new MsftDiscFormat2DataClass
                    {
                        Recorder = discRecorder,
                        ClientName = ClientName,
                        ForceMediaToBeClosed = false
                    };

                    // Set the speed of the drive
                    try
                    {
                        // Only the first supported speed is logged; the value passed to
                        // SetWriteSpeed below is -1, not this one.
                        EnumCont.ologger.LogToFile("DiscWrite --- RequestedWriteSpeed ::: " + discFormatData.SupportedWriteSpeeds[0].ToString());
                        discFormatData.SetWriteSpeed(-1, false);
                    }
                    catch (COMException exception)
                    {
                        
                        // The HRESULT is compared as an uppercase hex string. For either of these
                        // two codes the user is prompted and the loop starts a new pass with new
                        // COM objects. Any other COMException from the speed step is swallowed and
                        // the burn goes on.
                        if (((uint)exception.ErrorCode).ToString("X") == "C0AA0202" ||
                            ((uint)exception.ErrorCode).ToString("X") ==
                            "C0AA0909" /*Error: Failed to set the write speed for the device.*/)
                        {
                            System.Windows.Forms.MessageBox.Show(StringsResourccesFile.StringsResourccesFile.IDS_TITLE_INSERTCDDVD);
                            continue;
                        }
                    }
                    discFormatData.ForceMediaToBeClosed = _closeMedia;
                    discFormatData.ForceOverwrite = true;

                    try
                    {
                        // The cast queries the COM object for IBurnVerification; any failure is
                        // ignored and the write proceeds without a level being set.
                        IBurnVerification bv = (IBurnVerification)discFormatData;
                        bv.BurnVerificationLevel = _verificationLevel;
                    }
                    catch (Exception) { }

                    // Create the file system
                    MsftFileSystemImage fileSystemImage = new MsftFileSystemImageClass();
                    fileSystemImage.ChooseImageDefaults(discRecorder);
                    foreach(var supportedUDFVer in fileSystemImage.UDFRevisionsSupported)
                    {
                        EnumCont.ologger.LogToFile("MediaDrive --- runWrite Supported UDF Versions ::: " + supportedUDFVer.ToString());
                    }
                    EnumCont.ologger.LogToFile("MediaDrive --- runWrite Current FileSystem : " + fileSystemImage.FileSystemsToCreate.ToString() + 
                        " --- UDF Vesrion :::" + fileSystemImage.UDFRevision.ToString());
                    Marshal.ReleaseComObject(fileSystemImage);
                    object[] multisessionInterfaces = null;
                    try
                    {
                        // Sessions are imported only from non-blank media; if reading them fails,
                        // multisessionInterfaces stays null and the new image is built without an
                        // import.
                        if (!discFormatData.MediaHeuristicallyBlank  && ImportSessions )
                        {
                            multisessionInterfaces = discFormatData.MultisessionInterfaces;
                        }
                    }
                    catch (Exception Ex)
                    {
                        EnumCont.ologger.LogToFile("DiscWrite --- runWrite (Getting multisessionInterfaces) Ex.Message :" + Ex.Message + "\nStack strace" + Ex.StackTrace + "\n\t---\n");
                        EnumCont.Errors.Add(EnumCont.ErrorType.MULTI_SESSION_INIT_ERROR);
                    }
                    IStream dataStream;
                    // On failure, MULTI_SESSION_ERROR is the result that the finally block below
                    // reports.
                    if(!CreateMediaFileSystem(discRecorder, multisessionInterfaces, out dataStream))
                    {
                        e.Result = (int)EnumCont.ErrorType.MULTI_SESSION_ERROR;
                        EnumCont.Errors.Add(EnumCont.ErrorType.MULTI_SESSION_ERROR);
                        return;
                    }
                    // A true return with a null stream ends the loop with no result, so
                    // AfterComplete is not called for it.
                    if (dataStream is null)
                        break;

                    // Write the data stream to the disc
                    discFormatData.Update += this.discFormatData_Update;
                    try
                    {
                        discFormatData.Write(dataStream);
                        e.Result = 0;
                    }
                    catch (COMException exception)
                    {
                        EnumCont.ologger.LogToFile("DiscWrite --- runWrite COM Error CODE " +
                            exception.ErrorCode + "  Ex.Message :" + exception.Message +
                            "\nStack strace" + exception.StackTrace + "\n\t---\n");
                        // This one HRESULT is logged and treated as success with result 0; any
                        // other write error is recorded as BURINING_ERROR and its HRESULT becomes
                        // the result.
                        if (((uint)exception.ErrorCode).ToString("X") == "C0AA0007")
                        {
                            EnumCont.ologger.LogToFile("DiscWrite --- runWrite ,,, skipping verification error");
                            e.Result = 0;
                        }
                        else
                        {
                            EnumCont.Errors.Add(EnumCont.ErrorType.BURINING_ERROR);
                            e.Result = exception.ErrorCode;
                        }
                    }
                    finally
                    {
                        if (dataStream != null)
                        {
                            // FinalReleaseComObject drops all references the runtime wrapper holds
                            // on the stream, whichever branch produced it.
                            Marshal.FinalReleaseComObject(dataStream);
                        }
                    }

                    discFormatData.Update -= this.discFormatData_Update;

                    // Ejection follows the write whether or not it failed, since COM write errors
                    // are caught above.
                    if (_ejectMedia)
                    {
                        discRecorder.EjectMedia();
                    }

                    break;
                }
                catch (COMException exception)
                {
                    EnumCont.ologger.LogToFile("DiscWrite --- runWrite  COM Error CODE : " + 
                        exception.ErrorCode+ " Ex.Message :" + exception.Message + 
                        "\nStack strace" + exception.StackTrace + "\n\t---\n");
                    EnumCont.Errors.Add(EnumCont.ErrorType.UNKNOWN_ERROR);
                    e.Result = exception.ErrorCode;
                    break;
                }
                finally
                {
                    // Runs on every exit from the try, including continue and return, so the COM
                    // objects are released before the next pass. A continue has no result yet, so
                    // AfterComplete is called only once a pass has one.
                    if (discRecorder != null)
                    {
                        Marshal.ReleaseComObject(discRecorder);
                    }
                    if (discFormatData != null)
                    {
                        Marshal.ReleaseComObject(discFormatData);
                    }
                    try
                    {
                        // e.Result is an int in each assignment above, so ToString and int.Parse
                        // round-trip it; an exception thrown by AfterComplete is logged instead of
                        // leaving DoWork.
                        if (e.Result != null)
                            AfterComplete.Invoke(int.Parse(e.Result.ToString()));
                    }
                    catch (Exception Ex)
                    {
                        EnumCont.ologger.LogToFile("DiscWrite --- runWrite Ex.Message :" + Ex.Message +
                            "\nStack strace" + Ex.StackTrace + "\n\t---\n");
                        EnumCont.Errors.Add(EnumCont.ErrorType.AFTER_COMPLETE_ERROR);
                    }
                }
            }
        }
        /// <summary>
        /// Returns false on cancellation, on a COM error, or when the user declines the format
        /// offered after a failed import. In ISO mode, the first item whose file opens becomes the
        /// stream, and later items are ignored; false when none opens.
        /// </summary>
        private bool CreateMediaFileSystem(IDiscRecorder2 discRecorder, object[] multisessionInterfaces, out IStream dataStream)
        {
            MsftFileSystemImage fileSystemImage = null;
            try
            {
                // ChooseImageDefaults is applied first and then overridden, so the image holds
                // only UDF whatever defaults the recorder suggests.
                fileSystemImage = new MsftFileSystemImageClass();
                fileSystemImage.ChooseImageDefaults(discRecorder);
                fileSystemImage.FileSystemsToCreate = FsiFileSystems.FsiFileSystemUDF;
                fileSystemImage.VolumeName = _VolumeName;
                // Detached only after the item loop runs to its end, not on the early ISO or
                // decline returns.
                fileSystemImage.Update += this.fileSystemImage_Update;

                if (multisessionInterfaces != null)
                {
                    try
                    {
                        // Importing links the new image to the disc's earlier sessions, so the
                        // items below are added next to the content already on the disc.
                        fileSystemImage.MultisessionInterfaces = multisessionInterfaces;
                        fileSystemImage.ImportFileSystem();
                    }
                    catch (Exception Ex)
                    {
                        EnumCont.ologger.LogToFile("DiscWrite --- runWrite (Import multisessionInterfaces) Ex.Message :" + Ex.Message +
                            "\nStack strace" + Ex.StackTrace + "\n\t---\n");
                        // OK erases the disc here, on this thread (vFormatWhileBurn calls no
                        // callback), and the items then go into an image for the blank disc.
                        if (ShowErrorMessageEvent.Invoke(StringsResourccesFile.StringsResourccesFile.ConfirmFormatWhileBurningMessage)
                            == DialogResult.OK)
                        {
                            try
                            {
                                // Both flags are cleared before formatting; with _isBurning false,
                                // a runAsyncWrite call made meanwhile is not stopped by its guard.
                                _isBurning = false;
                                Erase = false;
                                new DiscFormat(_DiscRecorder, false, true, (x, y) => { UpdateFunction.Invoke(x, y); },
                                    (code) =>
                                    {
                                        if (code == 0)
                                            runAsyncWrite();
                                        else
                                            AfterComplete.Invoke(code);
                                    }).vFormatWhileBurn();
                            }
                            catch (COMException Ex1)
                            {
                                EnumCont.ologger.LogToFile("DiscWrite --- runAsyncWrite COM Error CODE :" +
                                    Ex1.ErrorCode + " Ex.Message :" + Ex1.Message + "\nStack strace" + Ex1.StackTrace + "\n\t---\n");
                                EnumCont.Errors.Add(EnumCont.ErrorType.FORMAT_BEFOR_BURN_EXCEPTION);
                                // After a format failure the user is prompted, but execution still
                                // goes on to add the items to this image.
                                MessageBox.Show(StringsResourccesFile.StringsResourccesFile.IDS_TITLE_INSERTCDDVD);
                            }
                            catch (Exception Ex1)
                            {
                                EnumCont.ologger.LogToFile("DiscWrite --- runAsyncWrite Ex.Message :" + Ex1.Message + "\nStack strace" + Ex1.StackTrace + "\n\t---\n");
                                EnumCont.Errors.Add(EnumCont.ErrorType.FORMAT_BEFOR_BURN_EXCEPTION);
                            }
                        }
                        else
                        {
                            // Declining abandons this burn: no stream is returned, and runWrite
                            // reports MULTI_SESSION_ERROR.
                            EnumCont.Errors.Add(EnumCont.ErrorType.MULTI_SESSION_ERROR);
                            dataStream = null;
                            return false;
                        }
                    }
                }
                IFsiDirectoryItem rootItem = fileSystemImage.Root;
                // Items are added in list order. A cancellation request stops adding, and the
                // method then returns false, which runWrite reports as MULTI_SESSION_ERROR.
                foreach (IMediaItem item in this._FilesAndFolders)
                {
                    if (backgroundWorker.CancellationPending)
                    {
                        break;
                    }
                    if (!_bIsIso)
                    {
                        // A false return skips only this item; its Path is recorded and the
                        // remaining items are still added.
                        if(!item.AddToFileSystem(rootItem))
                            skippedFiles.Add(item.Path);
                    }
                    else
                    {
                        System.Runtime.InteropServices.ComTypes.IStream istream = null;
                        // STGM_READ is zero, so the mode is read access with other writers denied.
                        // A file that cannot be opened is logged, and the next item is tried.
                        try { SHCreateStreamOnFile(item.Path, STGM_SHARE_DENY_WRITE, ref istream); }
                        catch (Exception Ex) { EnumCont.ologger.LogToFile("DiscWrite --- CreateMediaFileSystem Ex.Message :" + Ex.Message + "\nStack strace" + Ex.StackTrace + "\n\t---\n"); }
                        if (istream != null)
                        {
                            dataStream = istream;
                            return true;
                        }
                    }
                }
                fileSystemImage.Update -= this.fileSystemImage_Update;
                // In ISO mode, getting here means that no image file opened: nothing is burned.
                if (backgroundWorker.CancellationPending || _bIsIso)
                {
                    dataStream = null;
                    return false;
                }
                // CreateResultImage builds the final image, and its ImageStream is what runWrite
                // writes to the disc.
                dataStream = fileSystemImage.CreateResultImage().ImageStream;
            }
            catch (COMException exception)
            {
                EnumCont.ologger.LogToFile("DiscWrite --- CreateMediaFileSystem COM Error CODE " +
                   exception.ErrorCode + "  Ex.Message :" + exception.Message + 
                   "\nStack strace" + exception.StackTrace + "\n\t---\n");
                EnumCont.Errors.Add(EnumCont.ErrorType.MEDIA_FILE_SYSTEM_ERROR);
                dataStream = null;
                return false;
            }
            finally
            {
                // Releases the image on every path, including the ISO return that hands back a
                // file stream.
                if (fileSystemImage != null)
                {
                    Marshal.ReleaseComObject(fileSystemImage);
                }
            }
            return true;
        }
        /// <summary>
        /// Called from Write on the worker thread. With cancellation pending it calls CancelWrite
        /// and reports nothing. Otherwise it copies each progress field into _burnData and reports
        /// it with percent 0, since ProgressChanged computes its own percentage from the LBA
        /// values.
        /// </summary>
        private void discFormatData_Update([In, MarshalAs(UnmanagedType.IDispatch)] object sender,
            [In, MarshalAs(UnmanagedType.IDispatch)] object progress)
        {
            if (backgroundWorker.CancellationPending)
            {
                IDiscFormat2Data discFormatData = (IDiscFormat2Data)sender;
                discFormatData.CancelWrite();
            }
            else
            {
                IDiscFormat2DataEventArgs eventArgs = (IDiscFormat2DataEventArgs)progress;
                _burnData.task = BURN_MEDIA_TASK.BURN_MEDIA_TASK_WRITING;
                _burnData.elapsedTime = eventArgs.ElapsedTime;
                _burnData.remainingTime = eventArgs.RemainingTime;
                _burnData.totalTime = eventArgs.TotalTime;
                _burnData.currentAction = eventArgs.CurrentAction;
                _burnData.startLba = eventArgs.StartLba;
                _burnData.sectorCount = eventArgs.SectorCount;
                _burnData.lastReadLba = eventArgs.LastReadLba;
                _burnData.lastWrittenLba = eventArgs.LastWrittenLba;
                _burnData.totalSystemBuffer = eventArgs.TotalSystemBuffer;
                _burnData.usedSystemBuffer = eventArgs.UsedSystemBuffer;
                _burnData.freeSystemBuffer = eventArgs.FreeSystemBuffer;

                try
                {
                    // Failures here are caught and logged as GUI_REPORTING_ERROR, so they do not
                    // propagate into Write.
                    backgroundWorker.ReportProgress(0, _burnData);
                }
                catch(Exception Ex)
                {
                    EnumCont.ologger.LogToFile("DiscWrite --- discFormatData_Update Ex.Message :" + Ex.Message +
                        "\nStack strace" + Ex.StackTrace + "\n\t---\n");
                    EnumCont.Errors.Add(EnumCont.ErrorType.GUI_REPORTING_ERROR);
                }
            }
        }
        /// <summary>
        /// Computes an integer percent, e.g. 250 of 1000 sectors gives 25; it stays 0 when either
        /// count is zero or negative. Only callbacks that name a file are reported, with that
        /// file's name in the status message. ProgressChanged reads only UserState, so this percent
        /// is not shown.
        /// </summary>
        private void fileSystemImage_Update([In, MarshalAs(UnmanagedType.IDispatch)] object sender,
            [In, MarshalAs(UnmanagedType.BStr)] String currentFile, [In] int copiedSectors, [In] int totalSectors)
        {
            int percentProgress = 0;
            if ((copiedSectors > 0) && (totalSectors > 0))
            {
                percentProgress = copiedSectors * 100 / totalSectors;
            }
            if (!String.IsNullOrEmpty(currentFile))
            {
                FileInfo info = new FileInfo(currentFile);
                _burnData.statusMessage = "Adding \"" + info.Name + "\" to image...";
                _burnData.task = BURN_MEDIA_TASK.BURN_MEDIA_TASK_FILE_SYSTEM;
                backgroundWorker.ReportProgress(percentProgress, _burnData);
            }
        }
        /// <summary>
        /// Raised through the context captured when RunWorkerAsync was called, so a UI-thread call
        /// keeps these control updates on the UI thread. File-system reports update only the label.
        /// Writing reports map currentAction to a status text, drive the bar and are forwarded to
        /// UpdateFunction.
        /// </summary>
        private void backgroundBurnWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            BurnData burnData = (BurnData)e.UserState;

            if (burnData.task == BURN_MEDIA_TASK.BURN_MEDIA_TASK_FILE_SYSTEM)
            {
                LabelStatusText.Text = burnData.statusMessage;
            }
            else if (burnData.task == BURN_MEDIA_TASK.BURN_MEDIA_TASK_WRITING)
            {
                switch (burnData.currentAction)
                {
                    case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_VALIDATING_MEDIA:
                        LabelStatusText.Text = StringsResourccesFile.StringsResourccesFile.IDS_SONIC_PROGRESS_VERIFY;
                        break;
                    case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_FORMATTING_MEDIA:
                        LabelStatusText.Text = StringsResourccesFile.StringsResourccesFile.IDS_CD_ERASEWAIT_1;
                        break;
                    case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_INITIALIZING_HARDWARE:
                        LabelStatusText.Text = StringsResourccesFile.StringsResourccesFile.IDS_ZIP_COMMENT3;
                        break;
                    case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_CALIBRATING_POWER:
                        LabelStatusText.Text = StringsResourccesFile.StringsResourccesFile.IDS_ZIP_COMMENT3_1;
                        break;
                    case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_WRITING_DATA:
                        // Progress is measured from the session's start LBA: startLba 1000,
                        // lastWrittenLba 1500 and sectorCount 2000 give 500 sectors written and
                        // 100*500/2000 = 25%. The multiplication is done in Int64 before the cast
                        // to int.
                        Int64 lastWrittenLba = burnData.lastWrittenLba - burnData.startLba;
                        if ((lastWrittenLba > 0) && (burnData.sectorCount > 0))
                        {
                            int percentComplete = (int)(100 * lastWrittenLba / burnData.sectorCount);
                            LabelStatusText.Text = StringsResourccesFile.StringsResourccesFile.IDS_TITLE_STARTBACKUP_1 + ": " + percentComplete + "%";
                            StatusProgressBar.Value = percentComplete;
                        }
                        else
                        {
                            // Until a sector past the start is written, or while the count is
                            // unknown, both the label and the bar show 0%.
                            LabelStatusText.Text = StringsResourccesFile.StringsResourccesFile.IDS_TITLE_STARTBACKUP_1 + " 0%";
                            StatusProgressBar.Value = 0;
                        }
                        break;
                    case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_FINALIZATION:
                        LabelStatusText.Text = StringsResourccesFile.StringsResourccesFile.IDS_CD_CLOSINGSESSION;
                        break;
                    case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_COMPLETED:
                        LabelStatusText.Text = StringsResourccesFile.StringsResourccesFile.IDS_CD_WRITINGCOMP;
                        break;
                    case IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_VERIFYING:
                        LabelStatusText.Text = StringsResourccesFile.StringsResourccesFile.IDS_VERIFY;
                        break;
                    default:
                        break;
                }
                // Update repaints the two controls immediately instead of waiting for the next
                // paint message.
                LabelStatusText.Update();
                StatusProgressBar.Update();
                if (UpdateFunction != null)
                {
                    try
                    {
                        // Passes on the bar value and label text just set; for an action with no
                        // case above, the label keeps its previous text.
                        UpdateFunction.Invoke(StatusProgressBar.Value, LabelStatusText.Text);
                    }
                    catch (Exception Ex)
                    {
                        EnumCont.ologger.LogToFile("DiscWrite --- backgroundBurnWorker_ProgressChanged Ex.Message :" + Ex.Message +
                            "\nStack strace" + Ex.StackTrace + "\n\t---\n");
                        EnumCont.Errors.Add(EnumCont.ErrorType.GUI_REPORTING_ERROR);
                    }
                }
            }
        }
    }
}
