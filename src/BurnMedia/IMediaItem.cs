/*
 * Contract for items that expose a path, disc size and icon, and add themselves under an IMAPI2
 * directory item.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IMAPI2.Interop;

namespace BurnMedia
{
    interface IMediaItem
    {
        string Path { get; }
        long SizeOnDisc { get; }
        Icon FileIcon { get; }
        bool AddToFileSystem(IFsiDirectoryItem rootItem);
    }
}
