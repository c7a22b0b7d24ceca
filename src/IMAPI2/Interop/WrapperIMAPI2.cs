/*
 * Declares the COM event interfaces through which the Windows IMAPI2 disc-burning API reports
 * data-write, raw-CD and erase progress to managed code. It also defines an enum of the two phases
 * of a media burn. Each interface is imported by its Guid and exposes a single Update callback.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IMAPI2.Interop
{
#pragma warning disable 1591

    /// <summary>
    /// The values are set explicitly at 0 and 1, so the integer codes stay fixed if members are
    /// reordered.
    /// </summary>
    public enum BURN_MEDIA_TASK
    {
        BURN_MEDIA_TASK_FILE_SYSTEM = 0,
        BURN_MEDIA_TASK_WRITING = 1,
    }

    /// <summary>
    /// The Guid must match the native event interface exactly, or an event sink cannot be connected
    /// to it.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible), Guid("2735413C-7F64-5B0F-8F00-5D77AFBE261E")]
    public interface DDiscFormat2DataEvents
    {
        /// <summary>
        /// Dispatch id 512 identifies the Update call. Both sender and progress arrive as IDispatch
        /// objects, which the handler casts to the concrete IMAPI2 types.
        /// </summary>
        [DispId(512)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Update([MarshalAs(UnmanagedType.IDispatch), In] object sender, [In, MarshalAs(UnmanagedType.IDispatch)] object progress);
    }

    [ComImport, TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible), Guid("27354142-7F64-5B0F-8F00-5D77AFBE261E")]
    public interface DDiscFormat2RawCDEvents
    {
        [DispId(512)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Update([MarshalAs(UnmanagedType.IDispatch), In] object sender, [In, MarshalAs(UnmanagedType.IDispatch)] object progress);
    }

    [ComImport, TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible), Guid("2735413A-7F64-5B0F-8F00-5D77AFBE261E")]
    public interface DDiscFormat2EraseEvents
    {
        /// <summary>
        /// Erase progress carries elapsed and estimated total seconds as plain integers instead of
        /// a progress object.
        /// </summary>
        [DispId(512)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Update([MarshalAs(UnmanagedType.IDispatch), In] object sender, [In] int elapsedSeconds, [In] int estimatedTotalSeconds);
    }

#pragma warning restore 1591
}
