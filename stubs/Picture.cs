// Stand-in for the OLE picture that AxHost.GetIPictureFromPicture makes on Windows and Mono cannot:
// an IPictureDisp made from a System.Drawing.Image, giving its Width and Height in pixels.
namespace Stubs
{
    using System;
    using System.Drawing;

    public sealed class Picture : stdole.IPictureDisp
    {
        public Picture(Image image)
        {
            this.Width = image.Width;
            this.Height = image.Height;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public int Handle
        {
            get { throw new NotSupportedException(); }
        }

        public int hPal
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public short Type
        {
            get { throw new NotSupportedException(); }
        }

        public void Render(int hdc, int x, int y, int cx, int cy, int xSrc, int ySrc, int cxSrc, int cySrc, IntPtr prcWBounds)
        {
            throw new NotSupportedException();
        }
    }
}
