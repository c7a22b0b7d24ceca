// Stand-in for Windows' IMAPI2 file system image: the tree is kept in memory and its result image
// is a zip of that tree. Not the real IMAPI2, and no UDF or ISO 9660 image is made.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace IMAPI2.Interop
{
    public class MsftFileSystemImageClass : StandInComObject, MsftFileSystemImage
    {
        static MsftFileSystemImageClass()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(p => Marshal.GetIUnknownForObject(new object()));
        }

        public const int DuplicateName = unchecked((int)0xC0AAB112);
        public const int NoParentDirectory = unchecked((int)0xC0AAB106);
        public const int NoFileSystemToImport = unchecked((int)0xC0AAB131);

        // Properties, not fields: the folder items reach them through the runtime's COM proxy.
        internal SortedDictionary<string, byte[]> Files { get; } = new SortedDictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        internal SortedSet<string> Directories { get; } = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
        private int capacityBlocks;

        public event DFileSystemImage_EventHandler Update;

        public IFsiDirectoryItem Root { get { return new StandInDirectoryItem(this); } }
        public string VolumeName { get; set; }
        public FsiFileSystems FileSystemsToCreate { get; set; }
        public int UDFRevision { get; set; }
        public object[] UDFRevisionsSupported { get { return new object[] { 0x102, 0x150, 0x200, 0x201, 0x250 }; } }
        public object[] MultisessionInterfaces { get; set; }

        public int UsedBlocks
        {
            get
            {
                int blocks = 0;
                foreach (byte[] file in Files.Values)
                    blocks += (file.Length + 2047) / 2048;
                return blocks;
            }
        }

        public int FreeMediaBlocks { get { return Math.Max(0, capacityBlocks - UsedBlocks); } }

        public void ChooseImageDefaults(IDiscRecorder2 discRecorder)
        {
            ChooseImageDefaultsForMediaType(StandInDrive.Of(discRecorder).CurrentMedia);
        }

        /// <summary>Sets the usual capacity of the media type, in blocks of 2048 bytes.</summary>
        public void ChooseImageDefaultsForMediaType(IMAPI_MEDIA_PHYSICAL_TYPE value)
        {
            FileSystemsToCreate = FsiFileSystems.FsiFileSystemISO9660 | FsiFileSystems.FsiFileSystemJoliet | FsiFileSystems.FsiFileSystemUDF;
            UDFRevision = 0x102;
            switch (value)
            {
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDROM:
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDR:
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDRW:
                    capacityBlocks = 359847;
                    break;
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSR_DUALLAYER:
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDDASHR_DUALLAYER:
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_DVDPLUSRW_DUALLAYER:
                    capacityBlocks = 4173824;
                    break;
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_BDROM:
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_BDR:
                case IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_BDRE:
                    capacityBlocks = 12219392;
                    break;
                default:
                    capacityBlocks = 2295104;
                    break;
            }
        }

        /// <summary>
        /// Reads the tree of an earlier burn back from the disc file that MultisessionInterfaces
        /// names. A disc that holds no such image (a raw ISO) fails with a COMException.
        /// </summary>
        public FsiFileSystems ImportFileSystem()
        {
            if (MultisessionInterfaces == null || MultisessionInterfaces.Length == 0)
                throw new COMException("No multisession interface was set", NoFileSystemToImport);
            try
            {
                // The first multisession interface is cast to a string that holds the path of a
                // zip disc file; in IMAPI2 these are the multisession objects taken from
                // IDiscFormat2Data, not paths.
                using (ZipArchive zip = ZipFile.OpenRead((string)MultisessionInterfaces[0]))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        string path = entry.FullName.TrimEnd('/');
                        if (entry.FullName.EndsWith("/"))
                            Directories.Add(path);
                        else
                            using (Stream source = entry.Open())
                            using (MemoryStream bytes = new MemoryStream())
                            {
                                source.CopyTo(bytes);
                                Files[path] = bytes.ToArray();
                            }
                    }
                }
            }
            catch (InvalidDataException)
            {
                throw new COMException("The disc holds no file system that can be imported", NoFileSystemToImport);
            }
            return FsiFileSystems.FsiFileSystemUDF;
        }

        public IFileSystemImageResult CreateResultImage()
        {
            MemoryStream image = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(image, ZipArchiveMode.Create, true))
            {
                foreach (string directory in Directories)
                    zip.CreateEntry(directory + "/");
                foreach (KeyValuePair<string, byte[]> file in Files)
                    using (Stream entry = zip.CreateEntry(file.Key).Open())
                        entry.Write(file.Value, 0, file.Value.Length);
            }
            return new StandInImageResult { ImageStream = new StandInStream(image.ToArray()) };
        }

        internal static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        internal void CheckNewItem(string path)
        {
            string parent = Path.GetDirectoryName(path.Replace('/', Path.DirectorySeparatorChar)).Replace(Path.DirectorySeparatorChar, '/');
            if (Files.ContainsKey(path) || Directories.Contains(path))
                throw new COMException("The image already holds " + path, DuplicateName);
            if (parent != "" && !Directories.Contains(parent))
                throw new COMException("The image has no folder " + parent, NoParentDirectory);
        }

        internal void RaiseUpdate(string path)
        {
            Update?.Invoke(this, path, UsedBlocks, UsedBlocks);
        }
    }

    internal sealed class StandInImageResult : IFileSystemImageResult
    {
        public IStream ImageStream { get; set; }
    }

    /// <summary>A folder of the image; paths are relative to the image's root.</summary>
    internal sealed class StandInDirectoryItem : IFsiDirectoryItem
    {
        private readonly MsftFileSystemImageClass image;

        public StandInDirectoryItem(MsftFileSystemImageClass image)
        {
            this.image = image;
        }

        public void AddDirectory(string path)
        {
            path = MsftFileSystemImageClass.Normalize(path);
            image.CheckNewItem(path);
            image.Directories.Add(path);
        }

        /// <summary>Reads the whole stream into the image.</summary>
        public void AddFile(string path, IStream fileData)
        {
            path = MsftFileSystemImageClass.Normalize(path);
            image.CheckNewItem(path);
            MemoryStream bytes = new MemoryStream();
            byte[] buffer = new byte[65536];
            IntPtr read = Marshal.AllocHGlobal(sizeof(int));
            try
            {
                int count;
                do
                {
                    fileData.Read(buffer, buffer.Length, read);
                    count = Marshal.ReadInt32(read);
                    bytes.Write(buffer, 0, count);
                }
                while (count > 0);
            }
            finally
            {
                Marshal.FreeHGlobal(read);
            }
            image.Files[path] = bytes.ToArray();
            image.RaiseUpdate(path);
        }
    }
}
