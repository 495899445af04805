/*
 * Hosts an ActiveX control through Windows Forms AxHost and forwards Preview, StartVideo,
 * StopVideo and SendImage to the control's COM interface once AxHost has attached it. When AxHost
 * creates the sink, a multicaster object is registered with the control through a connection
 * point. Its Error callback wraps the description in an event-args object and raises the host's
 * Error event. Until AttachInterfaces has run, the interface field is null, so every forwarding
 * member throws InvalidActiveXStateException.
 */
namespace AxVCamWrapper
{
  using System;
  using System.Runtime.InteropServices;
  using System.Drawing;
  using System.Windows.Forms;
  [System.ComponentModel.DesignTimeVisible(true), System.ComponentModel.DefaultEvent("Error"), System.Windows.Forms.AxHost.ClsidAttribute("{3da7a1b3-475c-4a12-825b-9eef0708848f}")]
  public class AxCVCamWrap : System.Windows.Forms.AxHost
  {
    /// <summary>
    /// Set only in AttachInterfaces; stays null before that or if the cast there throws.
    /// </summary>
    private VCamWrapper.IVCamWrap ocx = null;

    private AxCVCamWrapEventMulticaster eventMulticaster = null;

    /// <summary>
    /// Holds the connection point registration so DetachSink can disconnect it later.
    /// </summary>
    private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;

    public AxCVCamWrap() : 
        base("3da7a1b3-475c-4a12-825b-9eef0708848f")
    {
    }
    
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden), System.Runtime.InteropServices.DispIdAttribute(4)]
    public virtual bool Preview
    {
      get
      {
        if ((this.ocx == null))
        {
          throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Preview", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
        }
        return this.ocx.Preview;
      }
      set
      {
        if ((this.ocx == null))
        {
          throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Preview", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
        }
        this.ocx.Preview = value;
      }
    }
    
    public event _IVCamWrapEvents_ErrorEventHandler Error;
    
    public virtual void StartVideo()
    {
      if ((this.ocx == null))
      {
        throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("StartVideo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
      }
      this.ocx.StartVideo();
    }
    
    public virtual void StopVideo()
    {
      if ((this.ocx == null))
      {
        throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("StopVideo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
      }
      this.ocx.StopVideo();
    }
    
    public virtual void SendImage(System.Drawing.Image pVal)
    {
      if ((this.ocx == null))
      {
        throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SendImage", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
      }
      // The managed Image is converted to an OLE picture by AxHost before the control receives it.
      this.ocx.SendImage((stdole.IPictureDisp)(System.Windows.Forms.AxHost.GetIPictureFromPicture(pVal)));
    }
    
    protected override void CreateSink()
    {
      try
      {
        this.eventMulticaster = new AxCVCamWrapEventMulticaster(this);
        // Registers the multicaster as the control's event sink. Any exception is swallowed, and
        // in that case Error is never raised.
        this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(VCamWrapper._IVCamWrapEvents));
      }
      catch (System.Exception )
      {
      }
    }
    
    protected override void DetachSink()
    {
      try
      {
        // Exceptions are swallowed here, including a null reference when CreateSink never assigned
        // the cookie.
        this.cookie.Disconnect();
      }
      catch (System.Exception )
      {
      }
    }
    
    protected override void AttachInterfaces()
    {
      try
      {
        // If the control does not implement IVCamWrap, the cast throws and ocx stays null.
        this.ocx = ((VCamWrapper.IVCamWrap)(this.GetOcx()));
      }
      catch (System.Exception )
      {
      }
    }
      internal void RaiseOnError(object sender, _IVCamWrapEvents_ErrorEvent e)
      {
          // With no subscribers the event is null and the error is dropped.
          if (Error != null)
              Error(sender, e);
      }
  }
    
  public class _IVCamWrapEvents_ErrorEvent
  {
      public string errDescription;
      
      public _IVCamWrapEvents_ErrorEvent(string errDescription)
      {
          this.errDescription = errDescription;
      }
  }

  /// <summary>
  /// No class interface is generated, so COM sees only the implemented event interface.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  public class AxCVCamWrapEventMulticaster : VCamWrapper._IVCamWrapEvents
  {

      private AxCVCamWrap parent;

      public AxCVCamWrapEventMulticaster(AxCVCamWrap parent)
      {
          this.parent = parent;
      }

      public virtual void Error(string errDescription)
      {
          _IVCamWrapEvents_ErrorEvent e = new _IVCamWrapEvents_ErrorEvent(errDescription);
          // The host, not this multicaster, is passed as sender, so handlers see the control they
          // subscribed to.
          this.parent.RaiseOnError(this.parent, e);
      }
  }

    public delegate void _IVCamWrapEvents_ErrorEventHandler(object sender, _IVCamWrapEvents_ErrorEvent e);
}
