/*
 * Tests the Windows Forms control with no component attached: its methods and Preview property
 * throw InvalidActiveXStateException, and its event multicaster turns an Error call into the
 * control's own Error event.
 */
using System.Drawing;
using System.Windows.Forms;
using AxVCamWrapper;
using Xunit;

public class AxCVCamWrapTests
{
    [Fact]
    public void EveryMemberThrowsWhileNoComponentIsAttached()
    {
        using (AxCVCamWrap control = new AxCVCamWrap())
        using (Bitmap image = new Bitmap(4, 3))
        {
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.StartVideo());
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.StopVideo());
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.SendImage(image));
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.Preview);
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.Preview = true);
        }
    }

    [Fact]
    public void MulticasterRaisesErrorWithTheControlAsSender()
    {
        using (AxCVCamWrap control = new AxCVCamWrap())
        {
            object sender = null;
            string text = null;
            control.Error += (s, e) => { sender = s; text = e.errDescription; };
            // Calling the multicaster directly stands in for the component raising Error, and the
            // asserts check that the control itself, not the multicaster, arrives as sender with
            // the text unchanged.
            new AxCVCamWrapEventMulticaster(control).Error("some text");
            Assert.Same(control, sender);
            Assert.Equal("some text", text);
        }
    }
}
