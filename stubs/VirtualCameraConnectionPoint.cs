// Stand-in for the virtual camera component's connection point for _IVCamWrapEvents. The event
// provider releases it with Marshal.ReleaseComObject, which takes only a COM object, so it is handed
// out as one: a table of function pointers (IUnknown's, then IConnectionPoint's in their order) made
// from delegates kept alive here, wrapped with Marshal.GetObjectForIUnknown.
namespace Stubs
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using VCamWrapper;

    public sealed class VirtualCameraConnectionPoint
    {
        internal const int CONNECT_E_NOCONNECTION = unchecked((int) 0x80040200);
        private const int E_NOINTERFACE = unchecked((int) 0x80004002);
        private const int E_NOTIMPL = unchecked((int) 0x80004001);
        private const int CONNECT_E_CANNOTCONNECT = unchecked((int) 0x80040202);
        private static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");
        // A COM caller may still release its reference from a finalizer, so no table is collected.
        private static readonly List<VirtualCameraConnectionPoint> made = new List<VirtualCameraConnectionPoint>();

        private delegate int QueryInterfaceMethod(IntPtr self, ref Guid riid, out IntPtr ppv);
        private delegate int CountMethod(IntPtr self);
        private delegate int OutMethod(IntPtr self, IntPtr ppv);
        private delegate int AdviseMethod(IntPtr self, IntPtr pUnkSink, out int pdwCookie);
        private delegate int UnadviseMethod(IntPtr self, int dwCookie);

        private readonly Delegate[] methods;
        private readonly IntPtr pointer;
        private readonly Dictionary<int, _IVCamWrapEvents> sinks = new Dictionary<int, _IVCamWrapEvents>();
        private int lastCookie;

        public VirtualCameraConnectionPoint()
        {
            OutMethod notImplemented = (self, ppv) => E_NOTIMPL;
            // QueryInterface, AddRef, Release, GetConnectionInterface, GetConnectionPointContainer,
            // Advise, Unadvise, EnumConnections.
            this.methods = new Delegate[]
            {
                new QueryInterfaceMethod(this.QueryInterface), new CountMethod(self => ++this.References),
                new CountMethod(self => --this.References), notImplemented, notImplemented,
                new AdviseMethod(this.Advise), new UnadviseMethod(this.Unadvise), notImplemented
            };
            IntPtr table = Marshal.AllocHGlobal(IntPtr.Size * this.methods.Length);
            for (int i = 0; i < this.methods.Length; i++)
            {
                Marshal.WriteIntPtr(table, i * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(this.methods[i]));
            }
            this.pointer = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(this.pointer, table);
            lock (made)
            {
                made.Add(this);
            }
        }

        /// <summary>References that COM callers hold on the connection point.</summary>
        public int References { get; private set; }

        public ICollection<_IVCamWrapEvents> Sinks
        {
            get { return this.sinks.Values; }
        }

        internal IConnectionPoint Open()
        {
            return (IConnectionPoint) Marshal.GetObjectForIUnknown(this.pointer);
        }

        internal void Error(string text)
        {
            foreach (_IVCamWrapEvents sink in new List<_IVCamWrapEvents>(this.sinks.Values))
            {
                sink.Error(text);
            }
        }

        private int QueryInterface(IntPtr self, ref Guid riid, out IntPtr ppv)
        {
            if (riid != IID_IUnknown && riid != typeof(IConnectionPoint).GUID)
            {
                ppv = IntPtr.Zero;
                return E_NOINTERFACE;
            }
            ppv = self;
            this.References++;
            return 0;
        }

        private int Advise(IntPtr self, IntPtr pUnkSink, out int pdwCookie)
        {
            _IVCamWrapEvents sink = Marshal.GetObjectForIUnknown(pUnkSink) as _IVCamWrapEvents;
            pdwCookie = 0;
            if (sink == null)
            {
                return CONNECT_E_CANNOTCONNECT;
            }
            pdwCookie = ++this.lastCookie;
            this.sinks.Add(pdwCookie, sink);
            return 0;
        }

        private int Unadvise(IntPtr self, int dwCookie)
        {
            return this.sinks.Remove(dwCookie) ? 0 : CONNECT_E_NOCONNECTION;
        }
    }
}
