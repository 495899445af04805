using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Stubs;
using VCamWrapper;

// Sends the image files named on the command line to the camera component as frames, then shows
// the control with no component attached.
internal static class Program
{
    private static void Main(string[] args)
    {
        // On Windows this is new CVCamWrap(); COM activation is not in Mono, so the stand-in.
        VirtualCamera cam = new VirtualCamera();
        // What the runtime does for cam.Error += handler: the provider that the ComEventInterface
        // attribute names, over the component.
        ComEventInterfaceAttribute attribute = (ComEventInterfaceAttribute) Attribute.GetCustomAttribute(typeof(_IVCamWrapEvents_Event), typeof(ComEventInterfaceAttribute));
        _IVCamWrapEvents_Event events = (_IVCamWrapEvents_Event) Activator.CreateInstance(attribute.EventProvider, cam);
        _IVCamWrapEvents_ErrorEventHandler handler = text => Console.WriteLine("Error: " + text);
        events.Error += handler;

        cam.StartVideo();
        cam.Preview = true;
        foreach (string path in args)
        {
            Send(cam, path);
            Console.WriteLine("frame {0}: {1} x {2} from {3}", cam.Frames, cam.Width, cam.Height, path);
        }
        cam.StopVideo();
        if (args.Length > 0)
        {
            Send(cam, args[0]);
        }
        events.Error -= handler;
        ((IDisposable) events).Dispose();

        using (AxVCamWrapper.AxCVCamWrap control = new AxVCamWrapper.AxCVCamWrap())
        {
            control.Error += (sender, e) => Console.WriteLine("Error: " + e.errDescription);
            try
            {
                control.StartVideo();
            }
            catch (AxHost.InvalidActiveXStateException e)
            {
                Console.WriteLine("Control, no component attached: " + e.Message);
            }
        }
    }

    // On Windows AxHost.GetIPictureFromPicture makes the picture; Mono cannot, so the stand-in.
    private static void Send(VirtualCamera cam, string path)
    {
        using (Image image = Image.FromFile(path))
        {
            cam.SendImage(new Picture(image));
        }
    }
}
