/*
 * Connects a managed event to COM connection-point notifications for the
 * DFileSystemImageImportEvents interface. The constructor finds the connection point; each handler
 * added to UpdateImport is wrapped in a sink helper and advised, and the sink with its cookie is
 * kept in a table keyed by that handler so remove can unadvise it. Dispose, or else the finalizer,
 * unadvises every remaining sink and releases the connection point.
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
    internal sealed class DFileSystemImageImport_EventProvider : DFileSystemImageImport_Event, IDisposable
    {
        private IConnectionPoint m_connectionPoint;

        /// <summary>
        /// Hashtable to map delegates to their EventSinkHelper
        /// </summary>
        private Hashtable m_aEventSinkHelpers = new Hashtable();

        public DFileSystemImageImport_EventProvider(object pointContainer)
        {
            lock (this)
            {
                Guid IID_Managed = typeof(DFileSystemImageImportEvents).GUID;

                // pointContainer must implement IConnectionPointContainer; the GUID of the managed
                // events interface serves as the IID.
                IConnectionPointContainer connectionPointContainer = pointContainer as IConnectionPointContainer;

                connectionPointContainer.FindConnectionPoint(
                    ref IID_Managed,
                    out m_connectionPoint);
            }
        }

        public event DFileSystemImageImport_EventHandler UpdateImport
        {
            add
            {
                lock (this)
                {
                    DFileSystemImageImport_SinkHelper eventSink = new DFileSystemImageImport_SinkHelper(value);

                    int cookie;

                    // The cookie Advise returns is the only handle Unadvise accepts, so it is
                    // stored on the sink.
                    m_connectionPoint.Advise(eventSink, out cookie);

                    eventSink.Cookie = cookie;

                    try
                    {
                        // Keyed by the handler delegate: adding an equal delegate twice makes
                        // Hashtable.Add throw.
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
                    // The Hashtable indexer yields null for an absent key, so removing a handler
                    // that was never added does nothing.
                    DFileSystemImageImport_SinkHelper eventSink = m_aEventSinkHelpers[value] as DFileSystemImageImport_SinkHelper;

                    if (null != eventSink)
                    {
                        m_connectionPoint.Unadvise(eventSink.Cookie);
                        m_aEventSinkHelpers.Remove(eventSink.UpdateDelegate);
                    }
                }
            }
        }

        ~DFileSystemImageImport_EventProvider()
        {
            Cleanup();
        }

#region IDisposable Members

        public void Dispose()
        {
            Cleanup();
            // Cleanup already ran, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

#endregion

        private void Cleanup()
        {
            // Takes the same lock as add and remove, so the table is not changed while it is
            // walked.
            System.Threading.Monitor.Enter(this);
            try
            {
                foreach (DFileSystemImageImport_SinkHelper EventSink in m_aEventSinkHelpers.Values)
                {
                    m_connectionPoint.Unadvise(EventSink.Cookie);
                }

                m_aEventSinkHelpers.Clear();

                // Released only after every sink has been unadvised through it.
                Marshal.ReleaseComObject(m_connectionPoint);
            }
            catch (System.Threading.SynchronizationLockException)
            {
                return;
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
    }
}
