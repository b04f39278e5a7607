/*
 * Drives playback sessions through the exported playback calls and checks their effect on the
 * session's recorded time, speed field and direction field. Each test opens a Host, opens a
 * session at From on one of its views, and reads the session object back through Host.Session.
 * Stride measures frame timing by reading two consecutive frame times. At 5 frames a second one
 * frame covers 200 ms, so a stride of 400 or 800 shows speed step 1 or 2, and a negative stride
 * shows rewind. A stopped session is checked by sleeping 400 ms and comparing times.
 */
using System;
using System.Threading;
using Mirasys.Clients.Gateway.SDK.Utility;
using Xunit;

// Playback sessions of the plug-in against the Mirasys stand-in's recordings (5 frames a second).
public unsafe class PlaybackTests
{
    /// <summary>
    /// Midnight today minus 16 hours, which is 08:00 of the previous day; every playback here opens
    /// at this time.
    /// </summary>
    static readonly DateTime From = DateTime.Today.AddHours(-16);

    // Two frames in a row, and the recorded time between them.
    static long Stride(CameraSession session)
    {
        long first = Host.NextFrame(session);
        // The second read must follow the first, so the difference is the recorded time covered by
        // one frame, signed by direction: 200 playing forward at normal speed, -200 when
        // rewinding.
        return Host.NextFrame(session) - first;
    }

    [Fact]
    public void PlaybackStartsAtItsTimeAndPlaysStopsAndRewinds()
    {
        using (Host host = new Host())
        {
            // Opening with an invalid date status is refused with 0, so no session is made on the
            // second view.
            Assert.Equal(0, host.OpenPlayback(host.View2, 1, From, ATL.COleDateTime.DateTimeStatus.invalid));
            int hSession = host.OpenPlayback(host.View1, 1, From);
            CameraSession session = host.Session(hSession);
            // Before any frame is played, the session time is From in the UTC form TimeConverter
            // gives.
            Assert.Equal(TimeConverter.ToUtcTime(From), session.GetTime());
            // The host's time label shows the local start time to tenths of a second, for example
            // 08:00:00.0.
            Assert.True(Host.WaitFor(() => host.Time.Text == From.ToString("yyyy-MM-dd HH:mm:ss.f")));

            Module1.MirasysPlaybackPlay(host.N, hSession);
            Assert.Equal(200, Stride(session));
            Module1.MirasysPlaybackStop(host.N, hSession);
            long stopped = session.GetTime();
            // 400 ms spans two frame periods, so a session still playing would have moved by then.
            Thread.Sleep(400);
            Assert.Equal(stopped, session.GetTime());
            Module1.MirasysPlaybackRewind(host.N, hSession);
            Assert.Equal(-200, Stride(session));
        }
    }

    [Fact]
    public void SpeedMovesOneStepACallInThePlayedDirection()
    {
        using (Host host = new Host())
        {
            int hSession = host.OpenPlayback(host.View1, 1, From);
            CameraSession session = host.Session(hSession);

            Module1.MirasysPlaybackPlay(host.N, hSession);
            // Lowering from speed 0 leaves it at 0, so speed does not go below zero.
            Module1.MirasysPlaybackSpeed(host.N, hSession, -1);
            Assert.Equal(0, session.m_nPlaybackSpeed);
            Module1.MirasysPlaybackSpeed(host.N, hSession, 1);
            // Each call moves one step whatever its size, so 1 then 5 gives speed 2, not 6. The
            // stride of 800 is four frame periods, doubling with each step from 200.
            Module1.MirasysPlaybackSpeed(host.N, hSession, 5);
            Assert.Equal(800, Stride(session)); // Forward(2)
            Module1.MirasysPlaybackSpeed(host.N, hSession, -1);
            Assert.Equal(400, Stride(session)); // Forward(1)

            // After switching to rewind, raising the speed by one gives rewind at speed 1, a
            // stride of -400.
            Module1.MirasysPlaybackRewind(host.N, hSession);
            Module1.MirasysPlaybackSpeed(host.N, hSession, 1);
            Assert.Equal(-400, Stride(session)); // Rewind(1)

            Module1.MirasysPlaybackStop(host.N, hSession);
            long stopped = session.GetTime();
            // While stopped, speed calls are ignored: the speed stays 0 and the time does not
            // move.
            Module1.MirasysPlaybackSpeed(host.N, hSession, 1);
            Assert.Equal(0, session.m_nPlaybackSpeed);
            Thread.Sleep(400);
            Assert.Equal(stopped, session.GetTime());
        }
    }

    [Fact]
    public void StepMovesOneFrameAndHoldsSpeedUntilPlay()
    {
        using (Host host = new Host())
        {
            int hSession = host.OpenPlayback(host.View1, 1, From);
            CameraSession session = host.Session(hSession);
            long start = session.GetTime();

            // Stepping while stopped moves exactly one frame, 200 ms, in the direction of the
            // sign.
            Module1.MirasysPlaybackStep(host.N, hSession, 1);
            Assert.Equal(start + 200, session.GetTime());
            Module1.MirasysPlaybackStep(host.N, hSession, -1);
            Assert.Equal(start, session.GetTime());
            // Steps of 0 and 2 are ignored; only 1 and -1 move the time.
            Module1.MirasysPlaybackStep(host.N, hSession, 0);
            Module1.MirasysPlaybackStep(host.N, hSession, 2);
            Assert.Equal(start, session.GetTime());

            Module1.MirasysPlaybackPlay(host.N, hSession);
            // A step during play makes the next speed call do nothing, leaving speed at 0, until
            // Play is called again; after that, speed rises to 1.
            Module1.MirasysPlaybackStep(host.N, hSession, 1);
            Module1.MirasysPlaybackSpeed(host.N, hSession, 1);
            Assert.Equal(0, session.m_nPlaybackSpeed);
            Module1.MirasysPlaybackPlay(host.N, hSession);
            Module1.MirasysPlaybackSpeed(host.N, hSession, 1);
            Assert.Equal(1, session.m_nPlaybackSpeed);
        }
    }

    [Fact]
    public void PlaybackCallsIgnoreALiveSession()
    {
        using (Host host = new Host())
        {
            int hLive = host.OpenLive(host.View1, 1);
            CameraSession session = host.Session(hLive);
            // Every playback call on a live session leaves direction and speed at 0, and live
            // frames keep arriving.
            Module1.MirasysPlaybackPlay(host.N, hLive);
            Module1.MirasysPlaybackRewind(host.N, hLive);
            Module1.MirasysPlaybackSpeed(host.N, hLive, 1);
            Module1.MirasysPlaybackStep(host.N, hLive, 1);
            Assert.Equal(0, session.m_nPlaybackForward);
            Assert.Equal(0, session.m_nPlaybackSpeed);
            Assert.True(Host.WaitFor(() => session.GetImage() != null));
        }
    }
}
