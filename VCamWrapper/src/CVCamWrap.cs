/*
 * Declares the managed COM view of a virtual camera component: a dual dispatch interface for
 * starting and stopping video, sending an image and toggling preview, plus an outgoing dispatch
 * interface that reports errors as text. Because of its CoClass attribute, writing new CVCamWrap()
 * creates a CVCamWrapClass instance. Its extern members have no managed body and are forwarded to
 * the COM object by DispId. Handlers added to or removed from Error go through
 * _IVCamWrapEvents_Event to _IVCamWrapEvents_EventProvider.
 */
namespace VCamWrapper
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    [ComImport, Guid("3DA7A1B3-475C-4A12-825B-9EEF0708848F"), ComSourceInterfaces("VCamWrapper._IVCamWrapEvents\0\0"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None)]
    public partial class CVCamWrapClass : IVCamWrap, CVCamWrap, _IVCamWrapEvents_Event
    {
        /// <summary>
        /// Each DispId here must equal the one on the matching IVCamWrap member, since calls are
        /// routed by these numbers.
        /// </summary>
        [DispId(1)]
        public virtual extern void StartVideo();
        [DispId(2)]
        public virtual extern void StopVideo();
        [DispId(3)]
        public virtual extern void SendImage([In, MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IPictureDisp")] stdole.IPictureDisp pVal);
        [DispId(4)]
        public virtual extern bool Preview { get; set; }
        /// <summary>
        /// Adding or removing a handler here goes to the event provider, not to a managed field.
        /// </summary>
        public virtual extern event _IVCamWrapEvents_ErrorEventHandler Error;
    }

    /// <summary>
    /// Uses the same GUID as IVCamWrap, so casts and QueryInterface through either interface reach
    /// the same COM interface.
    /// </summary>
    [ComImport, Guid("8228A8B5-B518-4E1A-9B14-F36117521476"), CoClass(typeof(CVCamWrapClass))]
    public interface CVCamWrap : IVCamWrap, _IVCamWrapEvents_Event
    {
    }

    /// <summary>
    /// Managed view of the outgoing interface; the runtime makes the provider named here when a
    /// caller adds or removes an Error handler.
    /// </summary>
    [ComEventInterface(typeof(_IVCamWrapEvents), typeof(_IVCamWrapEvents_EventProvider)), ComVisible(false)]
    public interface _IVCamWrapEvents_Event
    {
        event _IVCamWrapEvents_ErrorEventHandler Error;
    }

    /// <summary>
    /// The COM object calls this dispatch interface on each advised sink, so DispId 1 must match
    /// the Error it raises.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable), Guid("5CD58F2D-0011-4858-A8E4-12D389352927"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IVCamWrapEvents
    {
        [DispId(1)]
        void Error([In, MarshalAs(UnmanagedType.BStr)] string ErrDescription);
    }

    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("8228A8B5-B518-4E1A-9B14-F36117521476")]
    public interface IVCamWrap
    {
        [DispId(1)]
        void StartVideo();
        [DispId(2)]
        void StopVideo();
        [DispId(3)]
        void SendImage([In, MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IPictureDisp")] stdole.IPictureDisp pVal);
        [DispId(4)]
        bool Preview { get; set; }
    }

    /// <summary>
    /// Takes the same BSTR argument as _IVCamWrapEvents.Error, so a sink can pass the text straight
    /// on.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IVCamWrapEvents_ErrorEventHandler([In, MarshalAs(UnmanagedType.BStr)] string ErrDescription);
}
