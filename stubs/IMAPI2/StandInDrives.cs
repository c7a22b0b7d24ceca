// Stand-in for Windows' IMAPI2 and its optical drives (IMAPI2 and the drives don't exist on these
// machines). The drives are listed in an XML file; each one's disc is a plain file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;
using System.Xml;

namespace IMAPI2.Interop
{
    /// <summary>
    /// Every stand-in object that the program releases derives from this [ComImport] class, so
    /// that the runtime treats it as a COM object and Marshal.ReleaseComObject accepts it.
    /// </summary>
    [ComImport, Guid("426B775C-94AF-4A41-BC3E-66FF30ECE01B")]
    public class StandInComObject
    {
    }

    /// <summary>
    /// One drive of the drives file: &lt;drive letter="E" vendor="..." product="..." media="DVDPLUSRW"
    /// speeds="5400 10800" disc="discE.img"/&gt;. media is an IMAPI_MEDIA_TYPE_ name without its
    /// prefix, or "none" for an empty drive; disc is relative to the drives file's folder.
    /// </summary>
    internal sealed class StandInDrive
    {
        public const int NoMedia = unchecked((int)0xC0AA0202);

        public string Id, Letter, Vendor, Product, DiscPath;
        public IMAPI_MEDIA_PHYSICAL_TYPE? Media;
        public int[] Speeds;

        /// <summary>BURNMEDIA_DRIVES names the drives file; else drives.xml beside the program.</summary>
        public static string DrivesFile
        {
            get
            {
                return Environment.GetEnvironmentVariable("BURNMEDIA_DRIVES")
                    ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "drives.xml");
            }
        }

        public static List<StandInDrive> Load()
        {
            List<StandInDrive> drives = new List<StandInDrive>();
            string file = Path.GetFullPath(DrivesFile);
            if (!File.Exists(file))
                return drives;
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            foreach (XmlElement node in doc.GetElementsByTagName("drive"))
            {
                string media = node.GetAttribute("media");
                List<int> speeds = new List<int>();
                foreach (string speed in node.GetAttribute("speeds").Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                    speeds.Add(int.Parse(speed));
                drives.Add(new StandInDrive
                {
                    Letter = node.GetAttribute("letter"),
                    Id = "StandIn-Drive-" + node.GetAttribute("letter"),
                    Vendor = node.GetAttribute("vendor"),
                    Product = node.GetAttribute("product"),
                    Media = media == "" || media == "none" ? (IMAPI_MEDIA_PHYSICAL_TYPE?)null
                        : (IMAPI_MEDIA_PHYSICAL_TYPE)Enum.Parse(typeof(IMAPI_MEDIA_PHYSICAL_TYPE), "IMAPI_MEDIA_TYPE_" + media),
                    Speeds = speeds.ToArray(),
                    DiscPath = Path.Combine(Path.GetDirectoryName(file), node.GetAttribute("disc")),
                });
            }
            return drives;
        }

        /// <summary>The drive when it holds a disc; else the COMException of an empty drive.</summary>
        public StandInDrive WithMedia()
        {
            if (Media == null)
                throw new COMException("There is no media in the drive " + Letter + ":", NoMedia);
            return this;
        }

        public IMAPI_MEDIA_PHYSICAL_TYPE CurrentMedia
        {
            get { return WithMedia().Media.Value; }
        }

        public bool IsBlank
        {
            get { return !File.Exists(DiscPath) || new FileInfo(DiscPath).Length == 0; }
        }

        public static StandInDrive Of(IDiscRecorder2 recorder)
        {
            return ((MsftDiscRecorder2Class)recorder).Drive;
        }
    }

    public class MsftDiscMaster2Class : StandInComObject, MsftDiscMaster2
    {
        static MsftDiscMaster2Class()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(p => Marshal.GetIUnknownForObject(new object()));
        }

        public bool IsSupportedEnvironment
        {
            get { return true; }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            foreach (StandInDrive drive in StandInDrive.Load())
                yield return drive.Id;
        }
    }

    public class MsftDiscRecorder2Class : StandInComObject, MsftDiscRecorder2
    {
        static MsftDiscRecorder2Class()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(p => Marshal.GetIUnknownForObject(new object()));
        }

        // A property, not a field: the other stand-ins reach it through the runtime's COM proxy.
        internal StandInDrive Drive { get; private set; }

        /// <summary>Reads the drives file again, so a disc put into a drive shows from here on.</summary>
        public void InitializeDiscRecorder(string recorderUniqueId)
        {
            Drive = StandInDrive.Load().Find(d => d.Id == recorderUniqueId);
            if (Drive == null)
                throw new COMException("No drive has the id " + recorderUniqueId, unchecked((int)0x80070057));
        }

        public string ActiveDiscRecorder { get { return Drive.Id; } }
        public string VendorId { get { return Drive.Vendor; } }
        public string ProductId { get { return Drive.Product; } }
        public object[] VolumePathNames { get { return new object[] { Drive.Letter + ":\\" }; } }

        public void EjectMedia()
        {
            Console.Error.WriteLine("Stand-in drive " + Drive.Letter + ": media ejected");
        }
    }

    /// <summary>
    /// A read-only IStream over bytes in memory: the image that CreateResultImage makes.
    /// </summary>
    public class StandInStream : StandInComObject, IStream
    {
        static StandInStream()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(p => Marshal.GetIUnknownForObject(new object()));
        }

        private readonly MemoryStream data;

        public StandInStream(byte[] bytes)
        {
            data = new MemoryStream(bytes, false);
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int read = data.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt32(pcbRead, read);
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long position = data.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
                Marshal.WriteInt64(plibNewPosition, position);
        }

        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new STATSTG { type = 2, cbSize = data.Length };
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten) { throw new NotImplementedException(); }
        public void SetSize(long libNewSize) { throw new NotImplementedException(); }
        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { throw new NotImplementedException(); }
        public void Commit(int grfCommitFlags) { }
        public void Revert() { throw new NotImplementedException(); }
        public void LockRegion(long libOffset, long cb, int dwLockType) { throw new NotImplementedException(); }
        public void UnlockRegion(long libOffset, long cb, int dwLockType) { throw new NotImplementedException(); }
        public void Clone(out IStream ppstm) { throw new NotImplementedException(); }
    }
}
