// Stand-in for the virtual camera component that CVCamWrapClass reaches through COM on Windows, a
// device driver these machines lack: it turns its video on and off, keeps Preview, counts the frames
// it is sent and reports errors to the sinks advised on its connection point.
namespace Stubs
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using VCamWrapper;

    public class VirtualCamera : IVCamWrap, IConnectionPointContainer
    {
        private bool video;

        public VirtualCamera()
        {
            this.ConnectionPoint = new VirtualCameraConnectionPoint();
        }

        public VirtualCameraConnectionPoint ConnectionPoint { get; private set; }

        public bool Preview { get; set; }

        public int Frames { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public void StartVideo()
        {
            this.video = true;
        }

        public void StopVideo()
        {
            this.video = false;
        }

        public void SendImage(stdole.IPictureDisp pVal)
        {
            if (!this.video)
            {
                this.ConnectionPoint.Error("SendImage: the video is stopped");
            }
            else if (pVal == null)
            {
                this.ConnectionPoint.Error("SendImage: no picture");
            }
            else
            {
                this.Frames++;
                this.Width = pVal.Width;
                this.Height = pVal.Height;
            }
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(_IVCamWrapEvents).GUID)
            {
                throw new COMException("No connection point for " + riid, VirtualCameraConnectionPoint.CONNECT_E_NOCONNECTION);
            }
            ppCP = this.ConnectionPoint.Open();
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotSupportedException();
        }
    }
}
