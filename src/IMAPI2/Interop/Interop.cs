/*
 * Declares the managed side of the IMAPI2 disc burning API: enumerations with their native numeric
 * values, [ComImport] interfaces bound to native interfaces by Guid, and the delegates, event
 * interfaces and sink classes that carry progress events back. The usual path runs from the disc
 * master's recorder ids to InitializeDiscRecorder, then from the recorder to a format object. A
 * file system image is filled through its Root folder, and the ImageStream of its
 * CreateResultImage goes to IDiscFormat2Data.Write. An interface with a CoClass attribute can be
 * created with new, which C# turns into an instance of the named class.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace IMAPI2.Interop
{
#pragma warning disable 1591

    public enum IMAPI_MEDIA_PHYSICAL_TYPE
    {
        IMAPI_MEDIA_TYPE_UNKNOWN = 0,
        IMAPI_MEDIA_TYPE_CDROM = 1,
        IMAPI_MEDIA_TYPE_CDR = 2,
        IMAPI_MEDIA_TYPE_CDRW = 3,
        IMAPI_MEDIA_TYPE_DVDROM = 4,
        IMAPI_MEDIA_TYPE_DVDRAM = 5,
        IMAPI_MEDIA_TYPE_DVDPLUSR = 6,
        IMAPI_MEDIA_TYPE_DVDPLUSRW = 7,
        IMAPI_MEDIA_TYPE_DVDPLUSR_DUALLAYER = 8,
        IMAPI_MEDIA_TYPE_DVDDASHR = 9,
        IMAPI_MEDIA_TYPE_DVDDASHRW = 10,
        IMAPI_MEDIA_TYPE_DVDDASHR_DUALLAYER = 11,
        IMAPI_MEDIA_TYPE_DISK = 12,
        IMAPI_MEDIA_TYPE_DVDPLUSRW_DUALLAYER = 13,
        IMAPI_MEDIA_TYPE_HDDVDROM = 14,
        IMAPI_MEDIA_TYPE_HDDVDR = 15,
        IMAPI_MEDIA_TYPE_HDDVDRAM = 16,
        IMAPI_MEDIA_TYPE_BDROM = 17,
        IMAPI_MEDIA_TYPE_BDR = 18,
        IMAPI_MEDIA_TYPE_BDRE = 19,
    }

    /// <summary>
    /// Reported as CurrentAction of each IDiscFormat2DataEventArgs and kept in
    /// BurnData.currentAction, so a progress handler can tell which phase of the write it is in.
    /// </summary>
    public enum IMAPI_FORMAT2_DATA_WRITE_ACTION
    {
        IMAPI_FORMAT2_DATA_WRITE_ACTION_VALIDATING_MEDIA = 0,
        IMAPI_FORMAT2_DATA_WRITE_ACTION_FORMATTING_MEDIA = 1,
        IMAPI_FORMAT2_DATA_WRITE_ACTION_INITIALIZING_HARDWARE = 2,
        IMAPI_FORMAT2_DATA_WRITE_ACTION_CALIBRATING_POWER = 3,
        IMAPI_FORMAT2_DATA_WRITE_ACTION_WRITING_DATA = 4,
        IMAPI_FORMAT2_DATA_WRITE_ACTION_FINALIZATION = 5,
        IMAPI_FORMAT2_DATA_WRITE_ACTION_COMPLETED = 6,
        IMAPI_FORMAT2_DATA_WRITE_ACTION_VERIFYING = 7,
    }

    public enum IMAPI_BURN_VERIFICATION_LEVEL
    {
        IMAPI_BURN_VERIFICATION_NONE = 0,
        IMAPI_BURN_VERIFICATION_QUICK = 1,
    }

    [Flags]
    public enum FsiFileSystems
    {
        FsiFileSystemNone = 0,
        FsiFileSystemISO9660 = 1,
        FsiFileSystemJoliet = 2,
        FsiFileSystemUDF = 4,
    }

    // Disc master: enumerates the unique ids of the recorders.
    [ComImport, Guid("4A801844-43A3-4ED4-A66F-DFB866339F14"), CoClass(typeof(MsftDiscMaster2Class))]
    public interface MsftDiscMaster2 : IEnumerable
    {
        bool IsSupportedEnvironment { get; }
    }

    [ComImport, Guid("15E90A53-0EF9-4A48-8A25-E82EF7EED142")]
    public interface IDiscRecorder2
    {
        void EjectMedia();
        void InitializeDiscRecorder(string recorderUniqueId);
        string ActiveDiscRecorder { get; }
        string VendorId { get; }
        string ProductId { get; }
        object[] VolumePathNames { get; }
    }

    [ComImport, Guid("F74748E0-19F7-4AF6-BB4F-4F03CBC75678"), CoClass(typeof(MsftDiscRecorder2Class))]
    public interface MsftDiscRecorder2 : IDiscRecorder2
    {
    }

    [ComImport, Guid("30C97F5F-1DE4-4CD2-A683-6FCCE37D051C")]
    public interface IDiscFormat2Data
    {
        bool IsCurrentMediaSupported(IDiscRecorder2 recorder);
        IDiscRecorder2 Recorder { get; set; }
        string ClientName { get; set; }
        bool ForceMediaToBeClosed { get; set; }
        bool ForceOverwrite { get; set; }
        bool MediaHeuristicallyBlank { get; }
        IMAPI_MEDIA_PHYSICAL_TYPE CurrentPhysicalMediaType { get; }
        object[] SupportedWriteSpeeds { get; }
        object[] MultisessionInterfaces { get; }
        void SetWriteSpeed(int requestedSectorsPerSecond, bool rotationTypeIsPureCAV);
        /// <summary>
        /// Burns the stream that IFileSystemImageResult.ImageStream gives to the recorder set in
        /// Recorder, which must be set beforehand; progress arrives meanwhile through the Update
        /// event.
        /// </summary>
        void Write(IStream data);
        void CancelWrite();
    }

    /// <summary>
    /// Sender and progress arrive as IDispatch objects; progress is the IDiscFormat2DataEventArgs,
    /// whose int figures BurnData keeps in long fields.
    /// </summary>
    public delegate void DiscFormat2Data_EventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object sender, [In, MarshalAs(UnmanagedType.IDispatch)] object progress);

    public interface DiscFormat2Data_Event
    {
        event DiscFormat2Data_EventHandler Update;
    }

    /// <summary>
    /// Joins the write members and the Update event in one interface, so one reference made with
    /// new can both burn and report progress.
    /// </summary>
    [ComImport, Guid("7FBA190C-4C44-48D9-A77E-E73393F9968D"), CoClass(typeof(MsftDiscFormat2DataClass))]
    public interface MsftDiscFormat2Data : IDiscFormat2Data, DiscFormat2Data_Event
    {
    }

    [ComImport, Guid("B289A200-B008-416D-B76D-2E82C47106AD")]
    public interface IDiscFormat2DataEventArgs
    {
        /// <summary>
        /// SectorCount sectors are written from StartLba on, so LastWrittenLba - StartLba, set
        /// against SectorCount, measures how far the write has got.
        /// </summary>
        int ElapsedTime { get; }
        int RemainingTime { get; }
        int TotalTime { get; }
        IMAPI_FORMAT2_DATA_WRITE_ACTION CurrentAction { get; }
        int StartLba { get; }
        int SectorCount { get; }
        int LastReadLba { get; }
        int LastWrittenLba { get; }
        int TotalSystemBuffer { get; }
        int UsedSystemBuffer { get; }
        int FreeSystemBuffer { get; }
    }

    [ComImport, Guid("EDBAE1C5-F7EF-43CF-AFB2-0EA027049A72")]
    public interface IBurnVerification
    {
        IMAPI_BURN_VERIFICATION_LEVEL BurnVerificationLevel { get; set; }
    }

    public delegate void DiscFormat2Erase_EventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object sender, [In] int elapsedSeconds, [In] int estimatedTotalSeconds);

    public interface DiscFormat2Erase_Event
    {
        event DiscFormat2Erase_EventHandler Update;
    }

    /// <summary>
    /// Set Recorder before EraseMedia; FullErase chooses a full erase over a quick one, and Update
    /// reports the elapsed and estimated total seconds as plain ints.
    /// </summary>
    [ComImport, Guid("3D7EA056-D997-40E6-BD3C-C8FB337D209E"), CoClass(typeof(MsftDiscFormat2EraseClass))]
    public interface MsftDiscFormat2Erase : DiscFormat2Erase_Event
    {
        IDiscRecorder2 Recorder { get; set; }
        string ClientName { get; set; }
        bool FullErase { get; set; }
        void EraseMedia();
    }

    [ComImport, Guid("1AAD600F-3376-4DBF-AD97-79C6A8DAD621")]
    public interface IFsiDirectoryItem
    {
        void AddDirectory(string path);
        void AddFile(string path, IStream fileData);
    }

    [ComImport, Guid("8E7E955A-5219-4CB7-9D10-23688135E728")]
    public interface IFileSystemImageResult
    {
        IStream ImageStream { get; }
    }

    [ComImport, Guid("79094E4F-4F28-4676-85FC-88D1C8F8A884")]
    public interface IFileSystemImage
    {
        IFsiDirectoryItem Root { get; }
        string VolumeName { get; set; }
        FsiFileSystems FileSystemsToCreate { get; set; }
        int UDFRevision { get; set; }
        object[] UDFRevisionsSupported { get; }
        int FreeMediaBlocks { get; }
        int UsedBlocks { get; }
        /// <summary>
        /// For a disc that already holds data, these come from
        /// IDiscFormat2Data.MultisessionInterfaces. They must be set before ImportFileSystem, which
        /// loads the earlier session's tree so that new items join it.
        /// </summary>
        object[] MultisessionInterfaces { get; set; }
        void ChooseImageDefaults(IDiscRecorder2 discRecorder);
        void ChooseImageDefaultsForMediaType(IMAPI_MEDIA_PHYSICAL_TYPE value);
        FsiFileSystems ImportFileSystem();
        IFileSystemImageResult CreateResultImage();
    }

    public delegate void DFileSystemImage_EventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object sender, [In, MarshalAs(UnmanagedType.BStr)] string currentFile, [In] int copiedSectors, [In] int totalSectors);

    public interface DFileSystemImage_Event
    {
        event DFileSystemImage_EventHandler Update;
    }

    [ComImport, Guid("C5F4A03F-B9A9-47DF-9F83-04FBA4852736"), CoClass(typeof(MsftFileSystemImageClass))]
    public interface MsftFileSystemImage : IFileSystemImage, DFileSystemImage_Event
    {
    }

    // Sources of the two event providers: the connection point interfaces, the event interfaces
    // they implement, the handler delegates and the sinks that relay a call to a handler.
    [ComImport, Guid("7FC4145E-23FE-4169-939B-F5D6F3BCFC6F"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface DWriteEngine2Events
    {
        /// <summary>
        /// The source calls this method through IDispatch::Invoke with dispatch id 256, so the id,
        /// not the method name, must match the native event.
        /// </summary>
        [DispId(256)]
        void Update([In, MarshalAs(UnmanagedType.IDispatch)] object sender, [In, MarshalAs(UnmanagedType.IDispatch)] object progress);
    }

    public delegate void DWriteEngine2_EventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object sender, [In, MarshalAs(UnmanagedType.IDispatch)] object progress);

    /// <summary>
    /// Ties the managed Update event to its source interface and to the provider class that
    /// connects the sinks, so subscribing to Update goes through that provider.
    /// </summary>
    [ComEventInterface(typeof(DWriteEngine2Events), typeof(DWriteEngine2_EventProvider))]
    public interface DWriteEngine2_Event
    {
        event DWriteEngine2_EventHandler Update;
    }

    /// <summary>
    /// ClassInterfaceType.None stops COM from generating a class interface, so the source sees the
    /// sink only as DWriteEngine2Events.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class DWriteEngine2_SinkHelper : DWriteEngine2Events
    {
        /// <summary>
        /// Holds the connection point cookie of this sink, which is needed again to unhook it.
        /// </summary>
        public int Cookie;
        public DWriteEngine2_EventHandler UpdateDelegate;

        public DWriteEngine2_SinkHelper(DWriteEngine2_EventHandler eventHandler)
        {
            UpdateDelegate = eventHandler;
        }

        /// <summary>
        /// Passes each call on unchanged to the handler given to the constructor, so the handler
        /// gets the source's own sender and progress objects.
        /// </summary>
        public void Update(object sender, object progress)
        {
            UpdateDelegate(sender, progress);
        }
    }

    [ComImport, Guid("7DCF1601-12E1-44A3-8117-2F7D64C09D79"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface DFileSystemImageImportEvents
    {
        /// <summary>
        /// Dispatch id 512 must match the native UpdateImport event; the arguments count the
        /// imported and total folders and files for one file system.
        /// </summary>
        [DispId(512)]
        void UpdateImport([In, MarshalAs(UnmanagedType.IDispatch)] object sender, [In] FsiFileSystems fileSystem, [In, MarshalAs(UnmanagedType.BStr)] string currentItem, [In] int importedDirectoryItems, [In] int totalDirectoryItems, [In] int importedFileItems, [In] int totalFileItems);
    }

    public delegate void DFileSystemImageImport_EventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object sender, [In] FsiFileSystems fileSystem, [In, MarshalAs(UnmanagedType.BStr)] string currentItem, [In] int importedDirectoryItems, [In] int totalDirectoryItems, [In] int importedFileItems, [In] int totalFileItems);

    [ComEventInterface(typeof(DFileSystemImageImportEvents), typeof(DFileSystemImageImport_EventProvider))]
    public interface DFileSystemImageImport_Event
    {
        event DFileSystemImageImport_EventHandler UpdateImport;
    }

    [ClassInterface(ClassInterfaceType.None)]
    public sealed class DFileSystemImageImport_SinkHelper : DFileSystemImageImportEvents
    {
        public int Cookie;
        public DFileSystemImageImport_EventHandler UpdateDelegate;

        public DFileSystemImageImport_SinkHelper(DFileSystemImageImport_EventHandler eventHandler)
        {
            UpdateDelegate = eventHandler;
        }

        public void UpdateImport(object sender, FsiFileSystems fileSystem, string currentItem, int importedDirectoryItems, int totalDirectoryItems, int importedFileItems, int totalFileItems)
        {
            UpdateDelegate(sender, fileSystem, currentItem, importedDirectoryItems, totalDirectoryItems, importedFileItems, totalFileItems);
        }
    }

#pragma warning restore 1591
}
