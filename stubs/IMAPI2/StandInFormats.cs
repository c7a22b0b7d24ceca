// Stand-in for Windows' IMAPI2 writers: the data writer copies an image into the drive's disc
// file, and the eraser empties that file. Not the real IMAPI2.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;
using System.Threading;

namespace IMAPI2.Interop
{
    public class MsftDiscFormat2DataClass : StandInComObject, MsftDiscFormat2Data, IBurnVerification
    {
        static MsftDiscFormat2DataClass()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(p => Marshal.GetIUnknownForObject(new object()));
        }

        public const int RequestCancelled = unchecked((int)0xC0AA0002);

        private volatile bool cancelled;

        public event DiscFormat2Data_EventHandler Update;

        public IDiscRecorder2 Recorder { get; set; }
        public string ClientName { get; set; }
        public bool ForceMediaToBeClosed { get; set; }
        public bool ForceOverwrite { get; set; }
        public IMAPI_BURN_VERIFICATION_LEVEL BurnVerificationLevel { get; set; }

        private StandInDrive Drive
        {
            get { return StandInDrive.Of(Recorder); }
        }

        /// <summary>
        /// Counts any media in the drive as supported, whatever its type; the real IMAPI2 method
        /// also checks that the data writer supports that media.
        /// </summary>
        public bool IsCurrentMediaSupported(IDiscRecorder2 recorder)
        {
            return StandInDrive.Of(recorder).Media != null;
        }

        public IMAPI_MEDIA_PHYSICAL_TYPE CurrentPhysicalMediaType
        {
            get { return Drive.CurrentMedia; }
        }

        public bool MediaHeuristicallyBlank
        {
            get { return Drive.WithMedia().IsBlank; }
        }

        public object[] SupportedWriteSpeeds
        {
            get
            {
                return Array.ConvertAll(Drive.WithMedia().Speeds, speed => (object)speed);
            }
        }

        /// <summary>The stand-in's multisession interface is the path of the disc file.</summary>
        public object[] MultisessionInterfaces
        {
            get { return new object[] { Drive.WithMedia().DiscPath }; }
        }

        /// <summary>
        /// Ignores both arguments and only checks that media is present; the real IMAPI2 method
        /// sets the speed of later writes.
        /// </summary>
        public void SetWriteSpeed(int requestedSectorsPerSecond, bool rotationTypeIsPureCAV)
        {
            Drive.WithMedia();
        }

        /// <summary>
        /// Copies the stream into the disc file in about ten steps (of 4 MB at most), raising Update
        /// after each.
        /// </summary>
        public void Write(IStream data)
        {
            StandInDrive drive = Drive.WithMedia();
            STATSTG stat;
            data.Stat(out stat, 1);
            int sectors = (int)((stat.cbSize + 2047) / 2048);
            byte[] buffer = new byte[Math.Min(2048, Math.Max(1, (sectors + 9) / 10)) * 2048];
            IntPtr read = Marshal.AllocHGlobal(sizeof(int));
            DateTime start = DateTime.Now;
            try
            {
                using (FileStream disc = new FileStream(drive.DiscPath, FileMode.Create))
                {
                    int written = 0;
                    RaiseUpdate(IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_WRITING_DATA, sectors, 0, start);
                    while (true)
                    {
                        if (cancelled)
                            throw new COMException("The write was cancelled", RequestCancelled);
                        data.Read(buffer, buffer.Length, read);
                        int count = Marshal.ReadInt32(read);
                        if (count == 0)
                            break;
                        disc.Write(buffer, 0, count);
                        written += (count + 2047) / 2048;
                        Thread.Sleep(100);
                        RaiseUpdate(IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_WRITING_DATA, sectors, written, start);
                    }
                }
                RaiseUpdate(IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_COMPLETED, sectors, sectors, start);
            }
            finally
            {
                Marshal.FreeHGlobal(read);
            }
        }

        /// <summary>
        /// Leaves StartLba, LastReadLba and the three system-buffer figures at zero, where IMAPI2
        /// fills them in during a write.
        /// </summary>
        private void RaiseUpdate(IMAPI_FORMAT2_DATA_WRITE_ACTION action, int sectors, int written, DateTime start)
        {
            int elapsed = (int)(DateTime.Now - start).TotalSeconds;
            Update?.Invoke(this, new StandInWriteProgress
            {
                CurrentAction = action,
                SectorCount = sectors,
                LastWrittenLba = written,
                ElapsedTime = elapsed,
                TotalTime = written > 0 ? elapsed * sectors / written : 0,
                RemainingTime = written > 0 ? elapsed * (sectors - written) / written : 0,
            });
        }

        public void CancelWrite()
        {
            cancelled = true;
        }
    }

    internal sealed class StandInWriteProgress : IDiscFormat2DataEventArgs
    {
        public int ElapsedTime { get; set; }
        public int RemainingTime { get; set; }
        public int TotalTime { get; set; }
        public IMAPI_FORMAT2_DATA_WRITE_ACTION CurrentAction { get; set; }
        public int StartLba { get; set; }
        public int SectorCount { get; set; }
        public int LastReadLba { get; set; }
        public int LastWrittenLba { get; set; }
        public int TotalSystemBuffer { get; set; }
        public int UsedSystemBuffer { get; set; }
        public int FreeSystemBuffer { get; set; }
    }

    public class MsftDiscFormat2EraseClass : StandInComObject, MsftDiscFormat2Erase
    {
        static MsftDiscFormat2EraseClass()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(p => Marshal.GetIUnknownForObject(new object()));
        }

        public event DiscFormat2Erase_EventHandler Update;

        public IDiscRecorder2 Recorder { get; set; }
        public string ClientName { get; set; }
        public bool FullErase { get; set; }

        /// <summary>Empties the disc file: two seconds for a quick erase, four for a full one.</summary>
        public void EraseMedia()
        {
            StandInDrive drive = StandInDrive.Of(Recorder).WithMedia();
            int total = FullErase ? 4 : 2;
            for (int elapsed = 0; elapsed < total; elapsed++)
            {
                Update?.Invoke(this, elapsed, total);
                Thread.Sleep(1000);
            }
            File.WriteAllBytes(drive.DiscPath, new byte[0]);
            Update?.Invoke(this, total, total);
        }
    }
}
