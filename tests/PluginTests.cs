/*
 * Exercises the plug-in's exported functions on Module1 and the DVRConnection and CameraSession
 * objects behind them. Most tests open a Host, open live sessions on its views by camera number,
 * and then check session state, connection state, drawn pixels or PTZ camera values. Traced
 * captures what the plug-in writes to System.Diagnostics.Trace during a block, so tests can assert
 * on calls whose only effect is a trace line. Turns measures PTZ motion over 100 ms. Init marshals
 * the site's connection strings for DVRConnection.Init, and each test calls it before Connect.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Mirasys;
using Mirasys.Clients.Gateway.SDK.Events;
using Mirasys.Clients.Gateway.SDK.Recorder;
using Xunit;

// The video plug-in, through the functions the host calls, against the Mirasys stand-in.
public unsafe class PluginTests
{
    [Fact]
    public void PresetNumberIsADigitRunStandingAlone()
    {
        // A digit run counts only when it stands apart from letters: after a space or a hyphen it
        // gives 12 and 3, but in P12 it gives -1.
        Assert.Equal(12, Module1.MirasysGetPresetNumber(null, "Preset 12"));
        Assert.Equal(3, Module1.MirasysGetPresetNumber(null, "Gate-3"));
        Assert.Equal(-1, Module1.MirasysGetPresetNumber(null, "P12"));
    }

    [Fact]
    public void Capabilities()
    {
        foreach (int nCap in new[] { 2, 4, 6, 7 })
            Assert.Equal(1, Module1.MirasysGetCapability(null, nCap));
        // Capability 3 is the only one tested that returns something other than 0 or 1.
        Assert.Equal(16, Module1.MirasysGetCapability(null, 3));
        foreach (int nCap in new[] { 0, 1, 5, 8 })
            Assert.Equal(0, Module1.MirasysGetCapability(null, nCap));
    }

    [Fact]
    public void ConnectionCountsTheSiteCamerasAndAWrongPasswordStaysOffline()
    {
        using (DVRConnection connection = new DVRConnection())
        {
            Init(connection, GatewaySite.Password);
            // Before Connect the camera count is 0, so the count is read from the site when
            // connecting.
            Assert.Equal(0, connection.GetMaxCamera());
            Assert.True(connection.Connect());
            Assert.True(connection.IsOnline());
            // The first layer's sub-layer is not counted as a camera.
            Assert.Equal(3, connection.GetMaxCamera());
            // Camera nodes are numbered from 1: node 3 is the last camera, and node 4 is past the
            // count, so it gives null.
            Assert.Equal("Yard PTZ", connection.GetCameraNode(3).Name);
            Assert.Null(connection.GetCameraNode(4));

            // Reinitialising the same connected object with a wrong password makes Connect fail
            // and takes it offline.
            Init(connection, "wrong");
            Assert.False(connection.Connect());
            Assert.False(connection.IsOnline());
        }
    }

    static void Init(DVRConnection connection, string password)
    {
        // Init takes pointers, so each string is copied into unmanaged ANSI memory; all three are
        // freed once Init returns.
        IntPtr ip = Marshal.StringToHGlobalAnsi(GatewaySite.Address), user = Marshal.StringToHGlobalAnsi(GatewaySite.User), pwd = Marshal.StringToHGlobalAnsi(password);
        connection.Init(ip, user, pwd, GatewaySite.Port);
        Marshal.FreeHGlobal(ip);
        Marshal.FreeHGlobal(user);
        Marshal.FreeHGlobal(pwd);
    }

    [Fact]
    public void StartConnectsOnTheFirstSessionAndExitCloses()
    {
        using (Host host = new Host())
        {
            // Before any session, the host reports 99 cameras and is offline; connecting waits for
            // the first session to open.
            Assert.Equal(99, Module1.MirasysGetMaxCamera(host.N));
            Assert.False(Module1.MirasysIsOnline(host.N));

            int hSession = host.OpenLive(host.View1, 1);
            // The session id is the value GetSessionId gives for the view's window handle.
            Assert.Equal(Module1.GetSessionId(host.View1.Handle), hSession);
            Assert.True(Module1.MirasysIsOnline(host.N));
            Assert.Equal(3, Module1.MirasysGetMaxCamera(host.N));
            // Camera 9 is past the site's three cameras, so opening it returns 0.
            Assert.Equal(0, host.OpenLive(host.View2, 9));

            // Exit removes open sessions and disconnects, so the earlier id no longer finds a
            // session.
            Module1.MirasysExit(host.N);
            Assert.Null(host.Session(hSession));
            Assert.False(Module1.MirasysIsOnline(host.N));
        }
        using (Host host = new Host("wrong"))
        {
            // With a wrong password the first session cannot connect, so opening returns 0 and the
            // host stays offline.
            Assert.Equal(0, host.OpenLive(host.View1, 1));
            Assert.False(Module1.MirasysIsOnline(host.N));
        }
    }

    [Fact]
    public void TwoSessionsAreFoundByIdAndByCamera()
    {
        using (Host host = new Host())
        {
            // Each view gets its own session, with its own id and camera number.
            int h1 = host.OpenLive(host.View1, 1), h2 = host.OpenLive(host.View2, 2);
            Assert.NotEqual(h1, h2);
            Assert.Equal(1, host.Session(h1).m_nCamera);
            Assert.Equal(2, host.Session(h2).m_nCamera);
            // The control found by session id carries the same session object, and lookup by
            // camera number gives the session opened on that camera.
            Assert.Same(host.Session(h2), Module1.VideoStreamCtrlGetSession(Module1.MirasysFindControl(host.N, h2)));
            Assert.Same(host.Session(h1), Module1.MirasysGetSessionByCamera(host.N, 1));
            Assert.Same(host.Session(h2), Module1.MirasysGetSessionByCamera(host.N, 2));
            // The sum of the two ids matches neither session, so both lookups give null.
            Assert.Null(host.Session(h1 + h2));
            Assert.True(Module1.MirasysFindControl(host.N, h1 + h2) == null);
        }
    }

    [Fact]
    public void LiveFramesAreDrawnInTheHostWindow()
    {
        using (Host host = new Host())
        {
            CameraSession session = host.Session(host.OpenLive(host.View1, 1));
            // Frames arrive asynchronously, so WaitFor polls until the first one is stored.
            Assert.True(Host.WaitFor(() => session.GetImage() != null));
            Image image = session.GetImage();
            // Live frames are kept as JPEG images.
            Assert.True(image.RawFormat.Equals(ImageFormat.Jpeg));

            // The window's drawing is the picture scaled to it, with the view name at the bottom.
            using (Bitmap drawn = new Bitmap(host.View1.Width, host.View1.Height))
            using (Bitmap picture = new Bitmap(image))
            {
                host.View1.DrawToBitmap(drawn, new Rectangle(Point.Empty, drawn.Size));
                // Sampled at three quarters across and halfway down, where the scaled picture
                // lands at the same relative spot; a tolerance of 8 per channel allows for
                // resampling.
                Color want = picture.GetPixel(picture.Width * 3 / 4, picture.Height / 2), got = drawn.GetPixel(drawn.Width * 3 / 4, drawn.Height / 2);
                Assert.InRange(got.R - want.R, -8, 8);
                Assert.InRange(got.G - want.G, -8, 8);
                Assert.InRange(got.B - want.B, -8, 8);
                // A pixel just inside the bottom-left corner must be pure black rather than taken
                // from the picture.
                Assert.Equal(Color.Black.ToArgb(), drawn.GetPixel(1, drawn.Height - 2).ToArgb());
            }

            // A frame in another format is traced by its name and not kept.
            string trace = Traced(() =>
            {
                // Both frames carry time 42; because the session time does not become 42, neither
                // frame was kept.
                session.OnVideoFrame(null, new VideoFrameEventArgs(FOURCC.MJPG, image, 42));
                session.OnVideoFrame(null, new VideoFrameEventArgs(0x31564548u, image, 42)); // "HEV1", not in the table
            });
            Assert.Contains("MJPG", trace);
            // A format missing from the table is traced by its numeric value.
            Assert.Contains("format 827737416 not", trace);
            Assert.NotEqual(42, session.GetTime());
        }
    }

    [Fact]
    public void ResizeAsksTheStreamForTheNewSize()
    {
        using (Host host = new Host())
        {
            int hSession = host.OpenLive(host.View1, 1);
            CameraSession session = host.Session(hSession);
            Assert.True(Host.WaitFor(() => session.GetImage() != null));

            // The size of 200 by 100 comes from right minus left (210 - 10) and bottom minus top
            // (120 - 20).
            tagRECT rect = new tagRECT { left = 10, top = 20, right = 210, bottom = 120 };
            // Taking the address of the local rectangle needs the unsafe context the class
            // declares.
            Module1.MirasysResizeLiveSession(host.N, hSession, &rect);
            Assert.Equal(new Size(200, 100), session.m__videoStream.PreferredSize);
        }
    }

    [Fact]
    public void CloseEndsTheSessionAndItsFrames()
    {
        using (Host host = new Host())
        {
            int hSession = host.OpenLive(host.View1, 1);
            CameraSession session = host.Session(hSession);
            Assert.True(Host.WaitFor(() => session.GetImage() != null));

            Module1.MirasysCloseLiveSession(host.N, hSession);
            // Closing the same id a second time does no harm.
            Module1.MirasysCloseLiveSession(host.N, hSession);
            Assert.Null(host.Session(hSession));
            // WaitFor returning false means the image stays null, so closing drops the stored
            // frame and no later frame is stored.
            Assert.False(Host.WaitFor(() => session.GetImage() != null));
        }
    }

    [Fact]
    public void PtzMovesZoomsAndFocusesThroughItsSession()
    {
        using (Host host = new Host())
        {
            int hPtz = host.OpenLive(host.View1, 3), hFixed = host.OpenLive(host.View2, 1);
            // Camera 3 is a PTZ camera; camera 1 is fixed.
            Assert.True(Module1.MirasysIsPtz(host.N, hPtz, 3));
            Assert.False(Module1.MirasysIsPtz(host.N, hFixed, 1));

            // Opened once, however often it is asked.
            Module1.MirasysPtzOpen(host.N, hPtz);
            // Repeated opens leave a single channel, which reports opened once it is ready.
            Module1.MirasysPtzOpen(host.N, hPtz);
            PtzCameraChannel channel = host.Session(hPtz).PTZ_GetChannel(null);
            // Opening completes asynchronously, so the status is polled.
            Assert.True(Host.WaitFor(() => channel.PtzStatus == PtzStatus.PTZ_CHANNEL_OPENED));
            // Opening a channel that is already open leaves its status unchanged.
            Module1.MirasysPtzOpen(host.N, hPtz);
            Assert.Equal(PtzStatus.PTZ_CHANNEL_OPENED, channel.PtzStatus);

            // Zoom and focus step by the host's speed for camera 3 (App.config: 7).
            PtzCameraNode camera = (PtzCameraNode)host.Session(hPtz).m__camera;
            int zoom = camera.Zoom, focus = camera.Focus;
            // Zoom in adds 7 and zoom out takes 7 away, for example from 10 to 17 and back to 10;
            // focus follows the same rule.
            Module1.MirasysPtzZoom(host.N, hPtz, true);
            Assert.Equal(zoom + 7, camera.Zoom);
            Module1.MirasysPtzZoom(host.N, hPtz, false);
            Module1.MirasysPtzFocus(host.N, hPtz, true);
            Assert.Equal(zoom, camera.Zoom);
            Assert.Equal(focus + 7, camera.Focus);
            Module1.MirasysPtzFocus(host.N, hPtz, false);
            Assert.Equal(focus, camera.Focus);

            // Each mode bit turns one way until mode 0 or StopMove; combined bits do nothing.
            Assert.True(Turns(host, hPtz, 1, camera).pan < 0);
            // Bit 1 pans negative, bit 2 pans positive, bit 4 tilts positive and bit 8 tilts
            // negative, with each move replacing the one before.
            Assert.True(Turns(host, hPtz, 2, camera).pan > 0);
            Assert.True(Turns(host, hPtz, 4, camera).tilt > 0);
            Assert.True(Turns(host, hPtz, 8, camera).tilt < 0);
            Module1.MirasysPtzMove(host.N, hPtz, 0);
            // Mode 5 combines bits 1 and 4, so no motion is measured, and mode 0 before it has
            // already stopped the tilt.
            Assert.Equal((0.0, 0.0), Turns(host, hPtz, 5, camera));
            Module1.MirasysPtzMove(host.N, hPtz, 2);
            // StopMove halts a running pan in the same way as mode 0.
            Module1.MirasysPtzStopMove(host.N, hPtz);
            Assert.Equal((0.0, 0.0), Turns(host, hPtz, 5, camera));

            Module1.MirasysPtzClose(host.N, hPtz);
            // Closing moves the same channel object to the closed status.
            Assert.Equal(PtzStatus.PTZ_CHANNEL_CLOSED, channel.PtzStatus);

            // Opened again, its events still reach the session.
            string trace = Traced(() =>
            {
                Module1.MirasysPtzOpen(host.N, hPtz);
                Module1.MirasysPtzZoom(host.N, hPtz, true);
            });
            // After closing and reopening, the zoom event still appears in the trace.
            Assert.Contains("PTZ Event: ZOOM", trace);
        }
    }

    // The trace lines that the calls write.
    static string Traced(Action calls)
    {
        StringWriter trace = new StringWriter();
        TextWriterTraceListener listener = new TextWriterTraceListener(trace);
        // Trace listeners are global, so lines written from any thread while the calls run are
        // caught.
        Trace.Listeners.Add(listener);
        calls();
        Trace.Listeners.Remove(listener);
        // The listener is removed first so later writes are left out, then flushed so buffered
        // lines reach the string.
        listener.Flush();
        return trace.ToString();
    }

    // Sends the mode and gives how far the camera turned in 100 ms.
    static (double pan, double tilt) Turns(Host host, int hPtz, byte cMode, PtzCameraNode camera)
    {
        // The mode is sent before the start position is read, so the 100 ms measured begins after
        // the move starts.
        Module1.MirasysPtzMove(host.N, hPtz, cMode);
        double pan = camera.Pan, tilt = camera.Tilt;
        Thread.Sleep(100);
        // Rounding to 3 decimals lets a still camera compare equal to (0.0, 0.0) in spite of
        // floating-point noise.
        return (Math.Round(camera.Pan - pan, 3), Math.Round(camera.Tilt - tilt, 3));
    }

    [Fact]
    public void PresetsGoByNumberThroughTheSessionOrTheCamera()
    {
        using (Host host = new Host())
        {
            int hPtz = host.OpenLive(host.View1, 3);
            CameraSession session = host.Session(hPtz);
            PtzCameraNode camera = (PtzCameraNode)session.m__camera;

            // "Gate-3" holds number 3; the view shows the loading text until the next frame.
            Module1.MirasysPtzGotoPreset(host.N, hPtz, 3);
            // Number 3 picks Gate-3 by the digit run in its name, and the loading text stays until
            // a frame arrives.
            Assert.Equal("Gate-3", camera.CurrentPreset);
            Assert.Equal("Loading Gate-3 ...", session.m__sActionInProgress);
            Host.NextFrame(session);
            // The next frame clears the loading text, and the view name becomes the preset name.
            Assert.Null(session.m__sActionInProgress);
            Assert.Equal("Gate-3", session.GetViewName());

            // No preset carries number 9, so the preset does not change and no loading text is
            // set.
            Module1.MirasysPtzGotoPreset(host.N, hPtz, 9);
            Assert.Null(session.m__sActionInProgress);
            Assert.Equal("Gate-3", camera.CurrentPreset);

            // By camera, zero-based: through its open session, then through a channel of its own.
            Module1.MirasysPtzGotoCameraPreset(host.N, 3, 0);
            // Index 0 picks the first preset, Preset 1, and the loading text goes on the camera's
            // open session.
            Assert.Equal("Loading Preset 1 ...", session.m__sActionInProgress);
            Module1.MirasysCloseLiveSession(host.N, hPtz);
            // With the session closed the call still moves the camera, and index 1 gives Preset 2.
            Module1.MirasysPtzGotoCameraPreset(host.N, 3, 1);
            Assert.Equal("Preset 2", camera.CurrentPreset);

            // An unknown session, and a fixed camera by session or by camera, only write trace lines.
            int hFixed = host.OpenLive(host.View2, 1);
            string trace = Traced(() =>
            {
                // hPtz is closed by now, so this call uses an unknown session.
                Module1.MirasysPtzGotoPreset(host.N, hPtz, 1);
                Module1.MirasysPtzGotoPreset(host.N, hFixed, 1);
                Module1.MirasysPtzGotoCameraPreset(host.N, 2, 0);
            });
            Assert.Contains("CMirasysDll::PTZ_GotoPreset", trace);
            // Splitting on the name and subtracting one from the piece count gives how often it
            // appears: exactly twice across the three calls.
            Assert.Equal(2, trace.Split(new[] { "CMirasysDll::PTZ_GetPresetName" }, StringSplitOptions.None).Length - 1);
            Assert.Null(host.Session(hFixed).m__sActionInProgress);
            // None of the three calls changed the PTZ camera's preset.
            Assert.Equal("Preset 2", camera.CurrentPreset);
        }
    }
}
