/*
 * Tests the event provider that the runtime makes for _IVCamWrapEvents over the stub camera.
 * SendImage while the video is stopped makes the camera report an error through its connection
 * point, and heard records which handlers received it and in what order. Each test adds and
 * removes the two handlers in some order, then checks what was heard and the sinks and reference
 * count left on the connection point.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Stubs;
using VCamWrapper;
using Xunit;

public class EventProviderTests
{
    private const string Stopped = "SendImage: the video is stopped";
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts with its own camera, with no
    /// sinks and no references, and an empty heard list.
    /// </summary>
    private readonly VirtualCamera camera = new VirtualCamera();
    private readonly List<string> heard = new List<string>();
    private readonly _IVCamWrapEvents_ErrorEventHandler first;
    private readonly _IVCamWrapEvents_ErrorEventHandler second;

    public EventProviderTests()
    {
        this.first = text => this.heard.Add("first: " + text);
        this.second = text => this.heard.Add("second: " + text);
    }

    // Made as the runtime makes it for cam.Error += handler: the provider that the
    // ComEventInterface attribute of _IVCamWrapEvents_Event names, over the component.
    private _IVCamWrapEvents_Event Provider()
    {
        ComEventInterfaceAttribute attribute = (ComEventInterfaceAttribute) Attribute.GetCustomAttribute(typeof(_IVCamWrapEvents_Event), typeof(ComEventInterfaceAttribute));
        return (_IVCamWrapEvents_Event) Activator.CreateInstance(attribute.EventProvider, this.camera);
    }

    [Fact]
    public void AddedHandlerHearsTheComponentsError()
    {
        _IVCamWrapEvents_Event events = this.Provider();
        using ((IDisposable) events)
        {
            events.Error += this.first;
            // Video was never started, so SendImage takes the stopped branch before it looks at
            // the null picture, and the message heard is Stopped.
            this.camera.SendImage(null);
            Assert.Equal(new[] { "first: " + Stopped }, this.heard);
        }
    }

    [Fact]
    public void RemovingLeavesTheOthersAndTheLastReleasesTheConnectionPoint()
    {
        _IVCamWrapEvents_Event events = this.Provider();
        using ((IDisposable) events)
        {
            events.Error += this.first;
            events.Error += this.second;
            events.Error -= this.first;
            this.camera.SendImage(null);
            Assert.Equal(new[] { "second: " + Stopped }, this.heard);
            events.Error -= this.second;
            Assert.Empty(this.camera.ConnectionPoint.Sinks);
            // Removing the last handler must also give back every reference taken on the
            // connection point, bringing the count from QueryInterface and AddRef back to zero.
            Assert.Equal(0, this.camera.ConnectionPoint.References);
            events.Error += this.first;
            this.camera.SendImage(null);
            // heard[0] came from second earlier; adding first again must connect anew after the
            // full release, so its message lands at index 1.
            Assert.Equal("first: " + Stopped, this.heard[1]);
        }
    }

    [Fact]
    public void RemovingAHandlerNotAddedChangesNothing()
    {
        _IVCamWrapEvents_Event events = this.Provider();
        using ((IDisposable) events)
        {
            events.Error -= this.first;
            // Removing a handler that was never added must not take any reference on the
            // connection point.
            Assert.Equal(0, this.camera.ConnectionPoint.References);
            events.Error += this.first;
            // second was never added, so removing it must leave first advised.
            events.Error -= this.second;
            this.camera.SendImage(null);
            Assert.Equal(new[] { "first: " + Stopped }, this.heard);
        }
    }

    [Fact]
    public void DisposeUnadvisesEveryRemainingSink()
    {
        // With nothing ever added there is nothing to release.
        ((IDisposable) this.Provider()).Dispose();
        _IVCamWrapEvents_Event events = this.Provider();
        events.Error += this.first;
        events.Error += this.second;
        ((IDisposable) events).Dispose();
        // Dispose, without any handler removed, must unadvise both sinks and release the
        // connection point.
        Assert.Empty(this.camera.ConnectionPoint.Sinks);
        Assert.Equal(0, this.camera.ConnectionPoint.References);
        this.camera.SendImage(null);
        // With no sinks left, the error that SendImage raises reaches no handler.
        Assert.Empty(this.heard);
    }
}
