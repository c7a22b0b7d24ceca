/*
 * Exposes COM connection-point notifications for the DWriteEngine2Events interface as the managed
 * Update event. Handler and sink pair up one to one: add wraps the delegate in a sink helper,
 * advises it and records the sink under that delegate, and remove looks it up again to unadvise.
 * The table thus holds every live subscription, which Cleanup unadvises before the connection
 * point is released.
 */
#pragma warning disable 1591

namespace IMAPI2.Interop
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    [ClassInterface(ClassInterfaceType.None)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1600:ElementsMustBeDocumented", Justification = "Generated code.")]
    internal sealed class DWriteEngine2_EventProvider : DWriteEngine2_Event, IDisposable
    {
        private IConnectionPoint m_connectionPoint;

        /// <summary>
        /// Hashtable to map delegates to their EventSinkHelper
        /// </summary>
        private Hashtable m_aEventSinkHelpers = new Hashtable();

        public DWriteEngine2_EventProvider(object pointContainer)
        {
            lock (this)
            {
                Guid IID_Managed = typeof(DWriteEngine2Events).GUID;

                IConnectionPointContainer connectionPointContainer = pointContainer as IConnectionPointContainer;

                // FindConnectionPoint stores the point in m_connectionPoint, which every later
                // add, remove and cleanup uses.
                connectionPointContainer.FindConnectionPoint(
                    ref IID_Managed,
                    out m_connectionPoint);
            }
        }

        public event DWriteEngine2_EventHandler Update
        {
            add
            {
                lock (this)
                {
                    // A new sink is made on each add, even for a delegate already subscribed; the
                    // table check below rejects that case.
                    DWriteEngine2_SinkHelper eventSink = new DWriteEngine2_SinkHelper(value);

                    int cookie;

                    m_connectionPoint.Advise(eventSink, out cookie);

                    // Remove and Cleanup read the cookie back from the sink to unadvise it.
                    eventSink.Cookie = cookie;

                    try
                    {
                        m_aEventSinkHelpers.Add(eventSink.UpdateDelegate, eventSink);
                    }
                    catch (ArgumentException)
                    {
                        // The sink just advised is not in the table, so nothing else would
                        // unadvise it.
                        m_connectionPoint.Unadvise(cookie);
                        throw;
                    }
                }
            }
            remove
            {
                lock (this)
                {
                    // Looking up an unknown delegate returns null rather than throwing, so remove
                    // does nothing for it.
                    DWriteEngine2_SinkHelper eventSink = m_aEventSinkHelpers[value] as DWriteEngine2_SinkHelper;

                    if (null != eventSink)
                    {
                        m_connectionPoint.Unadvise(eventSink.Cookie);
                        m_aEventSinkHelpers.Remove(eventSink.UpdateDelegate);
                    }
                }
            }
        }

        ~DWriteEngine2_EventProvider()
        {
            // Runs only if Dispose was not called, since Dispose suppresses finalization.
            Cleanup();
        }

#region IDisposable Members

        public void Dispose()
        {
            Cleanup();
            GC.SuppressFinalize(this);
        }

#endregion

        private void Cleanup()
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // Unadvises each sink by its stored cookie; the table is cleared afterwards, so a
                // later remove finds nothing to unadvise.
                foreach (DWriteEngine2_SinkHelper EventSink in m_aEventSinkHelpers.Values)
                {
                    m_connectionPoint.Unadvise(EventSink.Cookie);
                }

                m_aEventSinkHelpers.Clear();

                Marshal.ReleaseComObject(m_connectionPoint);
            }
            catch (System.Threading.SynchronizationLockException)
            {
                // Returning here still runs the finally block, which exits the monitor.
                return;
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
    }
}
