/*
 * Erases rewritable disc media through the IMAPI2 erase object, either on a BackgroundWorker
 * (format) or synchronously on the caller's thread (vFormatWhileBurn). The constructor attaches
 * the worker's handlers. format passes the recorder ID to DoWork, and the erase's Update events
 * become percentage reports that reach UpdateFunction. Completion signals CompleteEvent for
 * callers that chose to wait. Failures are logged and added to the shared EnumCont.Errors list
 * instead of being thrown, except for two COM codes that vFormatWhileBurn rethrows. Only the
 * worker path reports an integer outcome through AfterComplete.
 */
using System;
using System.ComponentModel;
using IMAPI2.Interop;
using System.Runtime.InteropServices;
using GenieLog;
using System.Threading;

namespace BurnMedia
{
    class DiscFormat : MediaDrive
    {
        /// <summary>
        /// Only its ActiveDiscRecorder ID is used; each erase builds, initializes and releases its
        /// own recorder object from that ID.
        /// </summary>
        MsftDiscRecorder2Class _DiscRecorder;

        private bool eject = false;
        /// <summary>
        /// Inverted into FullErase, so true requests a quick erase and false a full one.
        /// </summary>
        private bool quickFormat = false;

        /// <summary>
        /// Set by RunWorkerCompleted and waited on by format when asked to block; being auto-reset,
        /// it releases one wait and then returns to unsignaled.
        /// </summary>
        AutoResetEvent CompleteEvent = new AutoResetEvent(false);

        public DiscFormat(MsftDiscRecorder2Class DiscRecorder, bool eject, bool quickFormat,
                                UpdateProgress  updateFunction, AfterBurnComplete afterCompleteFunction)
        {
            this.AfterComplete = afterCompleteFunction;
            this.UpdateFunction = updateFunction;
            _DiscRecorder = DiscRecorder;
            this.eject = eject;
            this.quickFormat = quickFormat;
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundFormatWorker_RunWorkerCompleted);
            backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(backgroundFormatWorker_ProgressChanged);
            backgroundWorker.DoWork +=new DoWorkEventHandler(backgroundFormatWorker_DoWork);
            // Must be true, or the ReportProgress call in discFormatErase_Update throws
            // InvalidOperationException; backgroundWorker, UpdateFunction, AfterComplete and
            // ClientName come from the MediaDrive base class.
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.WorkerSupportsCancellation = true;
        }
        public void vCancel()
        {
            // Only sets CancellationPending; the running erase is not interrupted here, and the
            // flag is checked at the next Update callback.
            backgroundWorker.CancelAsync();
        }
        public void format(bool bWaitForComplete = false)
        {
            try
            {
                // The recorder ID string travels as the DoWork argument. RunWorkerAsync throws
                // InvalidOperationException if the worker is already busy, and that lands in the
                // catch below as DISC_INIT_ERROR.
                backgroundWorker.RunWorkerAsync(_DiscRecorder.ActiveDiscRecorder);
                if (bWaitForComplete)
                    CompleteEvent.WaitOne();
            }
            catch (Exception ex)
            {
                EnumCont.ologger.LogToFile("DiscFormat --- format Ex.Message :" +
                        ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", LogActionStatus.Failure, LogActionType.RunningTime);
                EnumCont.Errors.Add(EnumCont.ErrorType.DISC_INIT_ERROR);
            }
        }
        /// <summary>
        /// Performs the same erase as the worker, but blocking on the calling thread, with no
        /// AfterComplete call and no result code; progress still flows through
        /// backgroundWorker.ReportProgress in discFormatErase_Update.
        /// </summary>
        public void vFormatWhileBurn()
        {
            MsftDiscRecorder2 discRecorder2 = null;
            MsftDiscFormat2Erase discFormatErase = null;

            try
            {
                discRecorder2 = new MsftDiscRecorder2Class();
                string disk = _DiscRecorder.ActiveDiscRecorder;
                discRecorder2.InitializeDiscRecorder(disk);

                discFormatErase = new MsftDiscFormat2EraseClass
                {
                    Recorder = discRecorder2,
                    ClientName = ClientName,
                    FullErase = !quickFormat
                };
                discFormatErase.Update += new DiscFormat2Erase_EventHandler(discFormatErase_Update);
                try
                {
                    discFormatErase.EraseMedia();
                }
                catch (COMException ComE)
                {
                    EnumCont.ologger.LogToFile("DiscFormat --- backgroundFormatWorker_DoWork COM Error CODE " + ComE.ErrorCode + " Ex.Message :" +
                    ComE.Message + "\nStack strace" + ComE.StackTrace + "\n\t---\n", LogActionStatus.Failure, LogActionType.RunningTime);
                    EnumCont.Errors.Add(EnumCont.ErrorType.FORMATING_ERROR);
                    // Other COM failures are logged and swallowed, so the eject below still runs.
                    // These two codes are rethrown to the caller after the finally releases both
                    // COM objects.
                    if (((uint)ComE.ErrorCode).ToString("X") == "C0AA0202" || ((uint)ComE.ErrorCode).ToString("X") == "C0AA0909")
                        throw ComE;
                }
                // A new delegate for the same target and method compares equal, so this removes
                // the subscription made above.
                discFormatErase.Update -= new DiscFormat2Erase_EventHandler(discFormatErase_Update);
                
                if (eject)
                {
                    discRecorder2.EjectMedia();
                }
                
            }
            finally
            {
                if (discRecorder2 != null)
                {
                    Marshal.ReleaseComObject(discRecorder2);
                }
                if (discFormatErase != null)
                {
                    Marshal.ReleaseComObject(discFormatErase);
                }
            }
        }

        void backgroundFormatWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MsftDiscRecorder2 discRecorder2 = null;
            MsftDiscFormat2Erase discFormatErase = null;

            try
            {
                

                // Built on the worker thread from the ID that format passed in; the as-cast yields
                // null if the argument is not a string.
                discRecorder2 = new MsftDiscRecorder2Class();
                string disk = e.Argument as string;
                discRecorder2.InitializeDiscRecorder(disk);

                discFormatErase = new MsftDiscFormat2EraseClass
                {
                    Recorder = discRecorder2,
                    ClientName = ClientName,
                    FullErase = !quickFormat
                };
                discFormatErase.Update += new DiscFormat2Erase_EventHandler(discFormatErase_Update);
                try
                {
                    discFormatErase.EraseMedia();
                    // 0 marks success and is what AfterComplete receives in the finally.
                    e.Result = 0;
                }
                catch (COMException ComE)
                {
                    EnumCont.ologger.LogToFile("DiscFormat --- backgroundFormatWorker_DoWork COM Error CODE " + ComE.ErrorCode + " Ex.Message :" +
                    ComE.Message + "\nStack strace" + ComE.StackTrace + "\n\t---\n", LogActionStatus.Failure, LogActionType.RunningTime);

                    // The error code is compared as unsigned hex text, so the negative int HRESULT
                    // becomes its eight-digit form before matching.
                    if (((uint)ComE.ErrorCode).ToString("X") == "C0AA0202" || ((uint)ComE.ErrorCode).ToString("X") == "C0AA0909")
                    {
                        e.Result = -99;// No media in drive
                    }
                    else
                    {
                        e.Result = ComE.ErrorCode;
                    }
                    EnumCont.Errors.Add(EnumCont.ErrorType.FORMATING_ERROR);
                }
                
                discFormatErase.Update -= new DiscFormat2Erase_EventHandler(discFormatErase_Update);
                if (eject)
                {
                    discRecorder2.EjectMedia();
                }
            }
            catch (COMException ComE)
            {
                EnumCont.ologger.LogToFile("DiscFormat --- backgroundFormatWorker_DoWork Ex.Message :" +
                    ComE.Message + "\nStack strace" + ComE.StackTrace + "\n\t---\n", LogActionStatus.Failure, LogActionType.RunningTime);
                EnumCont.Errors.Add(EnumCont.ErrorType.UNKNOWN_ERROR);
                // Reached when recorder creation, initialization, erase setup or eject fails with
                // a COM error outside the inner catch.
                e.Result = ComE.ErrorCode;
            }
            finally
            {
                if (discRecorder2 != null)
                {
                    Marshal.ReleaseComObject(discRecorder2);
                }
                if (discFormatErase != null)
                {
                    Marshal.ReleaseComObject(discFormatErase);
                }
                try
                {
                    // e.Result holds a boxed int set by one of the branches above. If none set it,
                    // because a non-COM exception escaped the try, ToString on null throws and is
                    // logged as AFTER_COMPLETE_ERROR while the original exception still propagates
                    // to the worker.
                    AfterComplete(int.Parse(e.Result.ToString()));
                }
                catch (Exception ex)
                {
                    EnumCont.ologger.LogToFile("DiscFormat --- backgroundFormatWorker_DoWork Ex.Message :" +
                    ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", LogActionStatus.Failure, LogActionType.RunningTime);
                    EnumCont.Errors.Add(EnumCont.ErrorType.AFTER_COMPLETE_ERROR);
                }
            }
        }

        void discFormatErase_Update([In, MarshalAs(UnmanagedType.IDispatch)] object sender, int elapsedSeconds, int estimatedTotalSeconds)
        {
            // Integer division, for example 30 elapsed seconds of an estimated 120 gives
            // 30*100/120 = 25.
            int percentDone = elapsedSeconds * 100 / estimatedTotalSeconds;
            backgroundWorker.ReportProgress(percentDone);

            // A cancellation requested through vCancel is handled by asking the Windows Forms
            // application to exit.
            if (backgroundWorker.CancellationPending)
            {
                System.Windows.Forms.Application.Exit();            
            }
        }
        void backgroundFormatWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            
            try
            {
                // Any exception thrown by the progress callback is swallowed and recorded as
                // GUI_REPORTING_ERROR.
                UpdateFunction(e.ProgressPercentage, StringsResourccesFile.StringsResourccesFile.IDS_CD_ERASEWAIT_1 + e.ProgressPercentage + "%...");
                
            }
            catch
            {
                EnumCont.Errors.Add(EnumCont.ErrorType.GUI_REPORTING_ERROR);
            }
        }
        void backgroundFormatWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Releases a format call waiting with bWaitForComplete; RunWorkerCompleted is raised
            // even when DoWork threw.
            CompleteEvent.Set();
        }
    }
}
