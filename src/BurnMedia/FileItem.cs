using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using IMAPI2.Interop;

namespace BurnMedia
{
    /// <summary>
    /// One item of a burn job: a file, or a folder with its whole tree, that goes into the image
    /// at its destination path (the item's own name included).
    /// </summary>
    class FileItem : IMediaItem
    {
        private readonly string destination;

        public FileItem(string path, string destination)
        {
            Path = path;
            this.destination = destination;
        }

        public string Path { get; private set; }

        public long SizeOnDisc
        {
            get
            {
                if (Directory.Exists(Path))
                    return Directory.GetFiles(Path, "*", SearchOption.AllDirectories).Sum(file => new FileInfo(file).Length);
                return new FileInfo(Path).Length;
            }
        }

        public Icon FileIcon
        {
            get
            {
                SHFILEINFO info = new SHFILEINFO();
                Win32.SHGetFileInfo(Path, 0, ref info, (uint)Marshal.SizeOf(info), Win32.SHGFI_ICON | Win32.SHGFI_SMALLICON);
                return info.hIcon == IntPtr.Zero ? null : Icon.FromHandle(info.hIcon);
            }
        }

        /// <summary>
        /// Makes the folders on the way to the destination, then adds the file, or the folder's
        /// tree. False when the source can't be opened.
        /// </summary>
        public bool AddToFileSystem(IFsiDirectoryItem rootItem)
        {
            try
            {
                string target = destination.TrimEnd('\\', '/');
                if (Directory.Exists(Path))
                {
                    string source = Path.TrimEnd('\\', '/');
                    AddFolders(rootItem, target);
                    foreach (string folder in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
                        AddFolders(rootItem, target + "\\" + folder.Substring(source.Length + 1));
                    foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                        AddFile(rootItem, file, target + "\\" + file.Substring(source.Length + 1));
                }
                else
                {
                    AddFolders(rootItem, target.Substring(0, Math.Max(0, target.LastIndexOfAny(new[] { '\\', '/' }))));
                    AddFile(rootItem, Path, target);
                }
                return true;
            }
            catch (Exception ex)
            {
                EnumCont.ologger.LogToFile("FileItem --- AddToFileSystem " + Path + " Ex.Message :" + ex.Message + "\nStack strace" + ex.StackTrace + "\n\t---\n");
                return false;
            }
        }

        private static void AddFolders(IFsiDirectoryItem rootItem, string folder)
        {
            string path = string.Empty;
            foreach (string name in folder.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                path += "\\" + name;
                try
                {
                    rootItem.AddDirectory(path);
                }
                catch (COMException)
                {
                    // The folder is in the image already, from another item or an earlier session.
                }
            }
        }

        private static void AddFile(IFsiDirectoryItem rootItem, string source, string target)
        {
            System.Runtime.InteropServices.ComTypes.IStream stream = null;
            // Throws when the file can't be opened.
            DiscWrite.SHCreateStreamOnFile(source, DiscWrite.STGM_SHARE_DENY_WRITE, ref stream);
            rootItem.AddFile(target, stream);
        }
    }
}
