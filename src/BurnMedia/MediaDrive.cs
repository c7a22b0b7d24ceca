/*
 * Wraps the IMAPI2 COM disc-recording interfaces to find optical recorders, match one to a volume
 * path, and report the loaded disc's free and used space, media type code and write speeds. Each
 * instance keeps a cached list of initialized recorders and the callback delegates for progress,
 * completion and error display. Each static helper creates a fresh disc master and walks every
 * recorder ID on every call. GetDiscinfo and GetSpeed first resolve a recorder through
 * GetDiskObject, attach it to a data-format object, and then size a file system image for the
 * current media. Failures are added to EnumCont.Errors, usually with a log entry, and most come
 * back to the caller as null or an empty array rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using IMAPI2.Interop;
using imapi_msftdiscrecorder2cls  = IMAPI2.Interop.MsftDiscRecorder2Class;
using imapi_msftdiscmaster2cls    = IMAPI2.Interop.MsftDiscMaster2Class;
using imapi_FileSystemImagecls    = IMAPI2.Interop.MsftFileSystemImageClass;
using imapi_folder                = IMAPI2.Interop.IFsiDirectoryItem;
using imapi_filesystemimg         = IMAPI2.Interop.IFileSystemImage;

using imapi_DiscFormat2DataCls    = IMAPI2.Interop.MsftDiscFormat2DataClass;

using imapi_DiskFormat             = IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE;

namespace BurnMedia
{
    /// <summary>
    /// Instances hold the recorder cache and the callbacks. The static methods keep no state
    /// between calls and can be used without an instance.
    /// </summary>
    class MediaDrive
    {
        protected const string ClientName = "BurnMedia";

        protected BackgroundWorker backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Cache filled by GetAvailableDevices(bool). It is cleared and refilled only when that
        /// method enumerates the hardware again.
        /// </summary>
        protected List<IMAPI2.Interop.MsftDiscRecorder2> AvailableDevices = new List<IMAPI2.Interop.MsftDiscRecorder2>();
        /// <summary>
        /// This callback and the two below are set through the setter methods that follow.
        /// </summary>
        protected ShowErrorMessage ShowErrorMessageEvent;
        protected AfterBurnComplete AfterComplete;
        protected UpdateProgress UpdateFunction;

        public bool _ejectMedia;
        public void setUpdateFunction(UpdateProgress UpdateFunction)
        {
            this.UpdateFunction = UpdateFunction;
        }
        /// <summary>
        /// Despite its name, this overload stores the completion callback, not the progress one.
        /// The compiler picks between the two overloads by delegate type, because AfterBurnComplete
        /// and UpdateProgress have different parameter lists.
        /// </summary>
        public void setUpdateFunction(AfterBurnComplete OnCompleteFunction)
        {
            AfterComplete = OnCompleteFunction;
        }
        public void setErrorMessageFunction(ShowErrorMessage OnErrorMessage)
        {
            ShowErrorMessageEvent = OnErrorMessage;
        }

        /// <summary>
        /// Same as calling the overload with Recheck false, so a non-empty cache is reused and no
        /// hardware is touched.
        /// </summary>
        public IMAPI2.Interop.MsftDiscRecorder2[] GetAvailableDevices()
        {
            return GetAvailableDevices(false);
        }

        /// <summary>
        /// When Recheck is false and the cache is not empty, returns a new array copied from the
        /// cache without any COM calls. Otherwise it enumerates again: the cache is cleared,
        /// refilled with one initialized recorder per ID, and copied out. Returns null on an
        /// unsupported environment or on any caught exception.
        /// </summary>
        public IMAPI2.Interop.MsftDiscRecorder2[] GetAvailableDevices(bool Recheck)
        {
            try
            {
                if (!Recheck && AvailableDevices.Count > 0) return AvailableDevices.ToArray();

                IMAPI2.Interop.MsftDiscMaster2 discMaster = null;
                discMaster = new imapi_msftdiscmaster2cls();
                // An unsupported environment returns null before the cache is cleared, so an
                // earlier list survives for later calls that do not recheck. Callers must test for
                // null, not only for an empty array.
                if (!discMaster.IsSupportedEnvironment) return null;

                // If an exception occurs inside the loop, the list keeps the recorders added so
                // far, and a later call with Recheck false returns that shorter list.
                AvailableDevices.Clear();
                // Attache all device information
                IMAPI2.Interop.MsftDiscRecorder2 discRecorder;
                // Enumerating the disc master yields each recorder's unique ID string.
                // InitializeDiscRecorder binds the new COM object to that ID before it is stored.
                foreach (string uniqueRecorderId in discMaster)
                {
                    discRecorder = new imapi_msftdiscrecorder2cls();
                    discRecorder.InitializeDiscRecorder(uniqueRecorderId);
                    AvailableDevices.Add(discRecorder);
                }
                return AvailableDevices.ToArray();

            }
            catch (COMException exObj)  // Process errors communicating with the device.
            {
                // COMException is caught before the general handler because it derives from
                // Exception. Its ErrorCode is the HRESULT, which is logged together with the
                // message and stack.
                EnumCont.ologger.LogToFile("MediaDrive --- GetAvailableDevices COM Error CODE " + exObj.ErrorCode + " Ex.Message :" + exObj.Message + "\nStack strace" + exObj.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.Failure, GenieLog.LogActionType.Exception);
                EnumCont.Errors.Add(EnumCont.ErrorType.UNKNOWN_ERROR);
                return null;
            }
            catch (Exception ex)
            {
                EnumCont.ologger.LogToFile("MediaDrive --- GetAvailableDevices Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.Failure, GenieLog.LogActionType.Exception);
                EnumCont.Errors.Add(EnumCont.ErrorType.UNKNOWN_ERROR);
                return null;
            }
        }

        /// <summary>
        /// Lists the first volume path of each recorder without caching and without touching
        /// AvailableDevices, opening a fresh disc master on each call. Returns null when the
        /// environment is unsupported or on any error. Returns an empty array when no recorder has
        /// a volume.
        /// </summary>
        public static string[] InitGetAvailableDevices()
        {
            try
            {
                List<string> DevicesID = new List<string>();
                // Init
                IMAPI2.Interop.MsftDiscMaster2 discMaster = null;
                discMaster = new imapi_msftdiscmaster2cls();
                if (!discMaster.IsSupportedEnvironment) return null;

                // Attache all device information
                IMAPI2.Interop.MsftDiscRecorder2 discRecorder;
                foreach (string uniqueRecorderId in discMaster)
                {
                    discRecorder = new imapi_msftdiscrecorder2cls();
                    discRecorder.InitializeDiscRecorder(uniqueRecorderId);
                    // Only the first volume path of each recorder is listed. This is the same key
                    // GetDiskObject matches on. A recorder with no volume path is passed over.
                    if (discRecorder.VolumePathNames.Length == 0) continue;
                    DevicesID.Add(discRecorder.VolumePathNames[0].ToString());
                }
                return DevicesID.ToArray();

            }
            catch (COMException exObj)  // Process errors communicating with the device.
            {
                EnumCont.ologger.LogToFile("MediaDrive --- InitGetAvailableDevices COM Error CODE " + exObj.ErrorCode + "  Ex.Message :" + exObj.Message + "\nStack strace" + exObj.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.Failure, GenieLog.LogActionType.Exception);
                // Failures here are tagged DEVICE_PATH_DETECTION_ERROR, which keeps them apart in
                // EnumCont.Errors from the tags the other lookups add.
                EnumCont.Errors.Add(EnumCont.ErrorType.DEVICE_PATH_DETECTION_ERROR);
                return null;
            }
            catch (Exception ex)
            {
                EnumCont.ologger.LogToFile("MediaDrive --- InitGetAvailableDevices Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.Failure, GenieLog.LogActionType.Exception);
                EnumCont.Errors.Add(EnumCont.ErrorType.DEVICE_PATH_DETECTION_ERROR);
                return null;
            }
        }

        /// <summary>
        /// Same enumeration as InitGetAvailableDevices, but each entry packs four fields joined by
        /// '#'. A caller that splits an entry gets five parts: volume, product ID, recorder ID,
        /// vendor ID and an empty string. No escaping is done, so a '#' inside any field would
        /// shift the parts after it.
        /// </summary>
        public static string[] InitGetDevicesinfo()
        {
            try
            {
                List<string> DevicesID = new List<string>();
                // Init
                IMAPI2.Interop.MsftDiscMaster2 discMaster = null;
                discMaster = new imapi_msftdiscmaster2cls();
                if (!discMaster.IsSupportedEnvironment) return null;

                // Attache all device information
                IMAPI2.Interop.MsftDiscRecorder2 discRecorder;
                foreach (string uniqueRecorderId in discMaster)
                {
                    discRecorder = new imapi_msftdiscrecorder2cls();
                    discRecorder.InitializeDiscRecorder(uniqueRecorderId);
                    // Each entry is "volume#product#recorderId#vendor#", with a trailing '#'.
                    // Splitting on '#' therefore yields an empty last element. A recorder with no
                    // volume path is passed over.
                    if (discRecorder.VolumePathNames.Length == 0) continue;
                    DevicesID.Add(discRecorder.VolumePathNames[0].ToString()
                           + "#" + discRecorder.ProductId
                           + "#" + uniqueRecorderId
                           + "#" + discRecorder.VendorId
                           + "#");
                }
                return DevicesID.ToArray();

            }
            catch (COMException exObj)  // Process errors communicating with the device.
            {
                EnumCont.ologger.LogToFile("MediaDrive --- InitGetDevicesinfo COM Error CODE " + exObj.ErrorCode + "  Ex.Message :" + exObj.Message + "\nStack strace" + exObj.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.Failure, GenieLog.LogActionType.Exception);
                // DEVICE_INFO_DETECTION_ERROR marks failures of this method in EnumCont.Errors,
                // and the same tag is used for both catch paths.
                EnumCont.Errors.Add(EnumCont.ErrorType.DEVICE_INFO_DETECTION_ERROR);
                return null;
            }
            catch (Exception ex)
            {
                EnumCont.ologger.LogToFile("MediaDrive --- InitGetDevicesinfo Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.Failure, GenieLog.LogActionType.Exception);
                EnumCont.Errors.Add(EnumCont.ErrorType.DEVICE_INFO_DETECTION_ERROR);
                return null;
            }
        }

        /// <summary>
        /// Returns four strings for the disc in the drive whose first volume path equals
        /// deviceName. They are free bytes, used bytes, their sum, and the media type code from
        /// sConvertDiscTypeToGBMEnum. Returns null on any caught error, after logging it and adding
        /// MEDIA_DETECTION_ERROR.
        /// </summary>
        public static string[] GetDiscinfo(string deviceName)
        {
            // Declared outside the try so that the finally block can release whichever COM objects
            // were created before a failure.
            IMAPI2.Interop.MsftDiscFormat2Data Data = null;
            IMAPI2.Interop.MsftFileSystemImage imgDisc = null;
            try
            {
                string[] info = new string[4];
                // GetDiskObject enumerates all recorders again. If nothing matches, it returns
                // null after adding DEVICE_NOT_FOUND_ERROR, and that null is what gets assigned to
                // Data.Recorder.
                IMAPI2.Interop.MsftDiscRecorder2 recorder2 = GetDiskObject(deviceName);
                Data = new imapi_DiscFormat2DataCls();
                Data.Recorder = recorder2;
                // Read after Recorder is set, because it describes the disc in that recorder. The
                // value drives the image defaults chosen below.
                IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE Discformat = Data.CurrentPhysicalMediaType;

                imgDisc = new imapi_FileSystemImagecls();
                // The image is only used to read block counts and UDF settings for the current
                // media type. As in GetSpeed, the sessions already on the disc are imported, so
                // that used and free space count them; a failed import is logged and keeps the media
                // defaults.
                imgDisc.ChooseImageDefaultsForMediaType(Discformat);
                if (!Data.MediaHeuristicallyBlank)
                {
                    try
                    {
                        // The image needs the disc's multisession interfaces before it can import
                        // the existing sessions. Unlike in GetSpeed, a failed import here adds
                        // nothing to EnumCont.Errors.
                        imgDisc.MultisessionInterfaces = Data.MultisessionInterfaces;
                        imgDisc.ImportFileSystem();
                    }
                    catch (Exception ex)
                    {
                        EnumCont.ologger.LogToFile("MediaDrive --- GetDiscinfo Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.Failure, GenieLog.LogActionType.Exception);
                    }
                }
                // Supported UDF revisions are only logged, one line each. They do not change the
                // returned values.
                foreach (object OneUdfVersion in imgDisc.UDFRevisionsSupported)
                {
                    EnumCont.ologger.LogToFile("MediaDrive --- runWrite Supported UDF Versions ::: " + OneUdfVersion.ToString(), GenieLog.LogActionStatus.Failure, GenieLog.LogActionType.Exception);
                }
                // Logs the file systems the image would create and its UDF revision. This is for
                // diagnosis only and does not feed into info.
                EnumCont.ologger.LogToFile("MediaDrive --- GetDiscinfo Current FileSystem : " + imgDisc.FileSystemsToCreate.ToString() + " --- UDF Vesrion :::" + imgDisc.UDFRevision.ToString(), GenieLog.LogActionStatus.Failure, GenieLog.LogActionType.Exception);

                // Block counts are multiplied by 2048, the data sector size, as long values so
                // large discs do not overflow int. Example: 100000 free blocks give 204800000
                // bytes, and 50000 used blocks give 102400000, for a total of 307200000.
                long FreeSpaceBytes = imgDisc.FreeMediaBlocks * 2048L;
                long UsedSpaceBytes = imgDisc.UsedBlocks * 2048L;
                info[0] = FreeSpaceBytes.ToString();
                info[1] = UsedSpaceBytes.ToString();
                // Total is free plus used as the image sees them, not a separately queried
                // capacity.
                info[2] = (FreeSpaceBytes + UsedSpaceBytes).ToString();
                // The code string is looked up from the media type; types the mapping does not
                // list give "0".
                info[3] = sConvertDiscTypeToGBMEnum(Data.CurrentPhysicalMediaType);
                return info;
            }
            catch (COMException exObj)  // Process errors communicating with the device.
            {
                EnumCont.ologger.LogToFile("MediaDrive --- GetDiscinfo  COM Error CODE : " + exObj.ErrorCode + "  Ex.Message" + exObj.Message + "\nStack strace" + exObj.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.Failure, GenieLog.LogActionType.Exception);
                EnumCont.Errors.Add(EnumCont.ErrorType.MEDIA_DETECTION_ERROR);
                return null;
            }
            catch (Exception ex)
            {
                EnumCont.ologger.LogToFile("MediaDrive --- GetDiscinfo Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.Failure, GenieLog.LogActionType.Exception);
                EnumCont.Errors.Add(EnumCont.ErrorType.MEDIA_DETECTION_ERROR);
                return null;
            }
            finally
            {
                // As in GetSpeed, the format and image COM objects are released on every exit.
                if (Data != null)
                    Marshal.ReleaseComObject(Data);
                // Releasing here frees the COM references when the method ends instead of leaving
                // them for garbage collection. The null checks cover a failure before either
                // object was created.
                if (imgDisc != null)
                    Marshal.ReleaseComObject(imgDisc);
            }
        }

        /// <summary>
        /// Maps a physical media type to a fixed hexadecimal code string. Several types share
        /// "0x00000204", so a code cannot be traced back to a single media type.
        /// IMAPI_MEDIA_TYPE_UNKNOWN and any value not listed both give "0". GetDiscinfo uses the
        /// result for info[3].
        /// </summary>
        private static string sConvertDiscTypeToGBMEnum(IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE enumInputType)
        {
            string outGBM = string.Empty;
            switch (enumInputType)
            {
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_UNKNOWN:
                    outGBM = "0";
                    break;
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDROM:
                    outGBM = "0x00000201";
                    break;
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDR:
                    outGBM = "0x00000202";
                    break;
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDRW:
                    outGBM = "0x00000203";
                    break;
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDROM:
                    outGBM = "0x00000205";
                    break;
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDRAM:
                    outGBM = "0x00000206";
                    break;
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSR:
                    outGBM = "0x00000210";
                    break;
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSRW:
                    outGBM = "0x00000209";
                    break;
                // From this case on, the dual-layer and dash DVD types, the disk type, dual-layer
                // DVD+RW and HD DVD-RAM all map to the same code.
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSR_DUALLAYER:
                    outGBM = "0x00000204";
                    break;
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDDASHR:
                    outGBM = "0x00000204";
                    break;
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDDASHRW:
                    outGBM = "0x00000204";
                    break;
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDDASHR_DUALLAYER:
                    outGBM = "0x00000204";
                    break;
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DISK:
                    outGBM = "0x00000204";
                    break;
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSRW_DUALLAYER:
                    outGBM = "0x00000204";
                    break;
                // HD DVD-ROM and HD DVD-R each get their own code, unlike HD DVD-RAM further down.
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_HDDVDROM:
                    outGBM = "0x00000221";
                    break;
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_HDDVDR:
                    outGBM = "0x00000222";
                    break;
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_HDDVDRAM:
                    outGBM = "0x00000204";
                    break;
                // The three Blu-ray types each get a distinct code.
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_BDROM:
                    outGBM = "0x00000218";
                    break;
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_BDR:
                    outGBM = "0x00000217";
                    break;
                case IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_BDRE:
                    outGBM = "0x00000216";
                    break;
                // Returns directly, with the same "0" the UNKNOWN case produces.
                default:
                    return "0";
            }
            return outGBM;
        }

        /// <summary>
        /// Enumerates recorders again on every call and returns the first whose first volume path
        /// equals PathName by ordinal, case-sensitive comparison. Recorders created for IDs that do
        /// not match are not kept. Returns null with DEVICE_NOT_FOUND_ERROR added when nothing
        /// matches or when an exception is caught. An unsupported environment also returns null,
        /// but adds no error.
        /// </summary>
        public static IMAPI2.Interop.MsftDiscRecorder2 GetDiskObject(string PathName)
        {
            try
            {
                List<string> DevicesID = new List<string>();
                // Init
                IMAPI2.Interop.MsftDiscMaster2 discMaster = null;
                discMaster = new imapi_msftdiscmaster2cls();
                if (!discMaster.IsSupportedEnvironment) return null;

                // Attache all device information
                IMAPI2.Interop.MsftDiscRecorder2 discRecorder;
                foreach (string uniqueRecorderId in discMaster)
                {
                    discRecorder = new imapi_msftdiscrecorder2cls();
                    discRecorder.InitializeDiscRecorder(uniqueRecorderId);
                    // Recorders are matched on their first volume path only. A recorder with no
                    // mounted volume is passed over.
                    if (discRecorder.VolumePathNames.Length > 0 && PathName == discRecorder.VolumePathNames[0].ToString())
                        return discRecorder;
                }
                // Reached only after every recorder was checked without a match. This path adds
                // the error but writes no log entry.
                EnumCont.Errors.Add(EnumCont.ErrorType.DEVICE_NOT_FOUND_ERROR);
                return null;
            }
            catch (COMException exObj)  // Process errors communicating with the device.
            {
                EnumCont.ologger.LogToFile("MediaDrive --- GetDiskObject COM Error CODE  " + exObj.ErrorCode + " Ex.Message :" + exObj.Message + "\nStack strace" + exObj.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.Failure, GenieLog.LogActionType.Exception);
                EnumCont.Errors.Add(EnumCont.ErrorType.DEVICE_NOT_FOUND_ERROR);
                return null;
            }
            catch (Exception ex)
            {
                EnumCont.ologger.LogToFile("MediaDrive --- GetDiskObject Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.Failure, GenieLog.LogActionType.Exception);
                EnumCont.Errors.Add(EnumCont.ErrorType.DEVICE_NOT_FOUND_ERROR);
                return null;
            }
        }

        /// <summary>
        /// Returns the recorder's supported write speeds as strings such as "8 X", one per entry in
        /// SupportedWriteSpeeds. The array is empty when no recorder matches pathName or when the
        /// loaded media is not supported for data writing. Only COMException is caught here; any
        /// other exception leaves the method after the finally block releases the COM objects.
        /// </summary>
        public static string[] GetSpeed(string pathName)
        {
            List<string> retStr = new List<string>();
            long FreeSpaceBytes = 0;
            // A null recorder skips all the work and returns the empty list. GetDiskObject has
            // already recorded the error.
            IMAPI2.Interop.IDiscRecorder2 recorder2 = GetDiskObject(pathName);
            IMAPI2.Interop.MsftFileSystemImage imgDisc = null;
            IMAPI2.Interop.MsftDiscFormat2Data Data = null;
            if (recorder2 != null)
            {
                int Xspeed = 0;
                try
                {
                    Data = new imapi_DiscFormat2DataCls();
                    // IsCurrentMediaSupported takes the recorder as an argument, so it is checked
                    // before Recorder is set. Returning inside the try still runs the finally,
                    // which releases Data.
                    if (!Data.IsCurrentMediaSupported(recorder2))
                    {
                        EnumCont.Errors.Add(EnumCont.ErrorType.Media_NOT_SUPPRTED);
                        retStr.Clear();
                        return retStr.ToArray();
                    }
                    Data.Recorder = recorder2;
                    IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE Discformat = Data.CurrentPhysicalMediaType;
                    // Only the divisor set through ref is used here, and the returned name is
                    // discarded. Xspeed stays 0 for media types that GetMediaTypeString does not
                    // list.
                    GetMediaTypeString(Discformat, ref Xspeed);

                    imgDisc = new imapi_FileSystemImagecls();
                    imgDisc.ChooseImageDefaultsForMediaType(Discformat);
                    if (!Data.MediaHeuristicallyBlank)
                    {
                        try
                        {
                            imgDisc.MultisessionInterfaces = Data.MultisessionInterfaces;
                            imgDisc.ImportFileSystem();
                        }
                        catch (Exception ex)
                        {
                            EnumCont.ologger.LogToFile("MediaDrive --- GetSpeed Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.Failure, GenieLog.LogActionType.Exception);
                            // Unlike in GetDiscinfo, a failed import also adds
                            // MULTI_SESSION_ERROR. Processing continues and the speeds are still
                            // listed.
                            EnumCont.Errors.Add(EnumCont.ErrorType.MULTI_SESSION_ERROR);
                        }
                    }
                    FreeSpaceBytes = imgDisc.FreeMediaBlocks;
                    FreeSpaceBytes *= 2048;
                    retStr.Clear();
                    for (int i = 0; i < Data.SupportedWriteSpeeds.Length; i++)
                    {
                        // Each speed is divided by the divisor for the media and rounded. Example:
                        // 3600 on a CD gives 3600 / 150 = 24, so "24 X". 7000 on a DVD gives about
                        // 5.19, so "5 X". Math.Round rounds halves to even, so 3375 / 1350 = 2.5
                        // becomes "2 X". With Xspeed 0 the double division gives infinity instead
                        // of throwing.
                        double XLevelSpeed = Convert.ToDouble(Data.SupportedWriteSpeeds.GetValue(i)) / Xspeed;
                        XLevelSpeed = Math.Round(XLevelSpeed);
                        retStr.Add(XLevelSpeed.ToString() + " X");
                    }
                }
                catch (COMException exObj)  // Process errors communicating with the device.
                {
                    EnumCont.ologger.LogToFile("MediaDrive --- GetSpeed COM  Error CODE " + exObj.ErrorCode + " Ex.Message :" + exObj.Message + "\nStack strace" + exObj.StackTrace + "\n\t---\n", GenieLog.LogActionStatus.Failure, GenieLog.LogActionType.Exception);
                    // A COM error part-way through the loop leaves the speeds added so far in
                    // retStr, and that shorter list is returned.
                    EnumCont.Errors.Add(EnumCont.ErrorType.UNKNOWN_ERROR);
                }
                finally
                {
                    if (Data != null)
                    {
                        Marshal.ReleaseComObject(Data);
                    }
                    if (imgDisc != null)
                    {
                        Marshal.ReleaseComObject(imgDisc);
                    }
                }
            }
            return retStr.ToArray();
        }

        /// <summary>
        /// Returns a display name for a media type and sets Xspeed to the divisor GetSpeed applies
        /// to raw write speeds. The three CD types get 150 and every other listed type gets 1350.
        /// The default case returns "Unknown Media Type" and leaves Xspeed unchanged, so the
        /// caller's value stands.
        /// </summary>
        protected static string GetMediaTypeString(IMAPI2.Interop.IMAPI_MEDIA_PHYSICAL_TYPE mediaType, ref int Xspeed)
        {
            switch (mediaType)
            {
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDROM:
                    Xspeed = 150;
                    return "CD-ROM";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDR:
                    Xspeed = 150;
                    return "CD-R";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDRW:
                    Xspeed = 150;
                    return "CD-RW";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDROM:
                    Xspeed = 1350;
                    return "DVD ROM";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDRAM:
                    Xspeed = 1350;
                    return "DVD-RAM";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSR:
                    Xspeed = 1350;
                    return "DVD+R";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSRW:
                    Xspeed = 1350;
                    return "DVD+RW";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSR_DUALLAYER:
                    Xspeed = 1350;
                    return "DVD+R Dual Layer";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDDASHR:
                    Xspeed = 1350;
                    return "DVD-R";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDDASHRW:
                    Xspeed = 1350;
                    return "DVD-RW";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDDASHR_DUALLAYER:
                    Xspeed = 1350;
                    return "DVD-R Dual Layer";
                // The disk type uses the same divisor as the DVD types.
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DISK:
                    Xspeed = 1350;
                    return "random-access writes";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSRW_DUALLAYER:
                    Xspeed = 1350;
                    return "DVD+RW DL";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_HDDVDROM:
                    Xspeed = 1350;
                    return "HD DVD-ROM";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_HDDVDR:
                    Xspeed = 1350;
                    return "HD DVD-R";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_HDDVDRAM:
                    Xspeed = 1350;
                    return "HD DVD-RAM";
                // The Blu-ray types, like the HD DVD ones above, reuse the DVD divisor of 1350.
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_BDROM:
                    Xspeed = 1350;
                    return "Blu-ray DVD (BD-ROM)";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_BDR:
                    Xspeed = 1350;
                    return "Blu-ray media";
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_BDRE:
                    Xspeed = 1350;
                    return "Blu-ray Rewritable media";
                default:
                    return "Unknown Media Type";

            }
        }

        /// <summary>
        /// Completion callback taking an int code. It is stored by the setUpdateFunction overload
        /// that accepts this type.
        /// </summary>
        public delegate void AfterBurnComplete(int code);
        /// <summary>
        /// Error-display callback that receives the message text and returns a DialogResult.
        /// </summary>
        public delegate DialogResult ShowErrorMessage(string sErrorMessage);
        /// <summary>
        /// Progress callback taking an int progress value and a message string.
        /// </summary>
        public delegate void UpdateProgress(int Progress, string Message);
    }
}
