/*
 * Connects managed Error handlers to the COM object's connection point for _IVCamWrapEvents. The
 * provider is built from the object cast to IConnectionPointContainer, and finds the connection
 * point only when the first handler is added. Each added handler gets its own sink helper, which
 * is advised, keeps its cookie and forwards incoming Error calls to its delegate. Removing the
 * last handler or calling Dispose unadvises and releases the connection point, so a later add runs
 * Init again. Add, remove and release all lock on the provider instance.
 */
namespace VCamWrapper
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _IVCamWrapEvents_SinkHelper : _IVCamWrapEvents
    {
        /// <summary>
        /// Null until the add accessor stores it after Advise, and Error drops any call that
        /// arrives while it is null.
        /// </summary>
        public _IVCamWrapEvents_ErrorEventHandler m_ErrorDelegate;
        /// <summary>
        /// Cookie returned by Advise, which Unadvise needs to detach this exact sink.
        /// </summary>
        public int m_dwCookie;

        public void Error(string ErrDescription)
        {
            if (this.m_ErrorDelegate != null)
            {
                this.m_ErrorDelegate(ErrDescription);
            }
        }

        internal _IVCamWrapEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_ErrorDelegate = null;
        }
    }

    internal sealed partial class _IVCamWrapEvents_EventProvider : _IVCamWrapEvents_Event, IDisposable
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Needs the container from the constructor, and replaces the sink list, so it runs only
        /// while m_ConnectionPoint is null.
        /// </summary>
        private void Init()
        {
            Guid guid = typeof(_IVCamWrapEvents).GUID;
            this.m_ConnectionPointContainer.FindConnectionPoint(ref guid, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new ArrayList();
        }

        public event _IVCamWrapEvents_ErrorEventHandler Error
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    _IVCamWrapEvents_SinkHelper helper = new _IVCamWrapEvents_SinkHelper();
                    // Advise is called before the delegate is stored; if it throws, the helper is
                    // never added to the list, so remove cannot find it.
                    this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                    helper.m_ErrorDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            remove
            {
                Monitor.Enter(this);
                try
                {
                    // Null before any add and after the last handler is removed, and removing an
                    // unknown handler then does nothing.
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if (0 < count)
                        {
                            while (true)
                            {
                                _IVCamWrapEvents_SinkHelper helper = (_IVCamWrapEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                                // Delegate equality matches the same target and method, and only
                                // the first match is removed, so a handler added twice needs two
                                // removes.
                                if ((helper.m_ErrorDelegate != null) && helper.m_ErrorDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    // count is the size before RemoveAt, so with one handler count
                                    // is 1, the list becomes empty and the connection point is
                                    // released.
                                    if (count <= 1)
                                    {
                                        Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                                // Running past the last sink with no match leaves everything
                                // unchanged.
                                if (index >= count)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// The cast throws if obj does not implement IConnectionPointContainer, and the connection
        /// point is not looked up yet.
        /// </summary>
        public _IVCamWrapEvents_EventProvider(object obj)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer) obj;
        }

        /// <summary>
        /// Unadvises every remaining sink and releases the connection point, under the same lock as
        /// add and remove; nothing when no sink was ever added.
        /// </summary>
        private void ReleaseSinks()
        {
            Monitor.Enter(this);
            try
            {
                // Checks the connection point rather than the list, since both are set and cleared
                // together.
                if (this.m_ConnectionPoint != null)
                {
                    foreach (_IVCamWrapEvents_SinkHelper helper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Safe to call more than once, because ReleaseSinks does nothing once the connection point
        /// is null.
        /// </summary>
        public void Dispose()
        {
            this.ReleaseSinks();
            GC.SuppressFinalize(this);
        }
    }
}
