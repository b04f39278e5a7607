// Stand-in for the Mirasys client SDK's video streaming (see GatewaySite.cs): a live group's
// channels send the camera as it is now, a few times a second; a playback group's clock moves
// through the recording and its channels send the frames of that time.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Mirasys.Clients.Common.Util;
using Mirasys.Clients.Gateway.SDK.Events;
using Mirasys.Clients.Gateway.SDK.Utility;

namespace Mirasys.Clients.Gateway.SDK.Recorder
{
    public enum StreamingGroupType { VIDEO_PLAYBACK_GROUP = 0, VIDEO_REALTIME_GROUP = 1 }
    public enum VideoStreamingType { VIDEO_SHARED_IMAGE, VIDEO_PREFERRED_SIZE }

    public class VideoStreamingGroup
    {
        internal const int FrameInterval = 200; // ms: cameras and recordings run at 5 frames a second
        protected readonly List<VideoStreamingChannel> m_channels = new List<VideoStreamingChannel>();

        public StreamingGroupType StreamingGroupType { get; }

        internal VideoStreamingGroup(StreamingGroupType streamingGroupType)
        {
            StreamingGroupType = streamingGroupType;
        }

        public VideoStreamingChannel CreateVideoStreamingChannel(CameraNode aCamera)
        {
            VideoStreamingChannel channel = new VideoStreamingChannel(this, aCamera);
            lock (m_channels)
                m_channels.Add(channel);
            return channel;
        }

        // Live: the subscribed channel's own timer sends the camera as it is now.
        internal virtual Timer Start(VideoStreamingChannel channel)
        {
            return new Timer(_ => channel.Send(TimeConverter.ToUtcTime(DateTime.UtcNow)), null, 0, FrameInterval);
        }

        internal virtual void Close()
        {
            lock (m_channels)
                foreach (VideoStreamingChannel channel in m_channels)
                    channel.Unsubscribe();
        }
    }

    public class VideoPlaybackGroup : VideoStreamingGroup
    {
        long m_position = -1; // the recorded time shown, ms since 1970; none before SetStartTime
        double m_rate;        // recorded time per real time: 0 halted, below 0 backward
        readonly Timer m_clock;

        internal VideoPlaybackGroup() : base(StreamingGroupType.VIDEO_PLAYBACK_GROUP)
        {
            m_clock = new Timer(_ => Tick(), null, Timeout.Infinite, FrameInterval);
        }

        // Playback starts at this time, halted, showing its frame.
        public void SetStartTime(DateTime aTime)
        {
            lock (this)
            {
                Run(0);
                m_position = TimeConverter.ToUtcTime(aTime);
                SendAll();
            }
        }

        public void Play() { Run(1); }
        public void Stop() { Run(0); }
        public void Forward(int nSpeed) { Run(Math.Pow(2, nSpeed)); }
        public void Rewind(int nSpeed) { Run(-Math.Pow(2, nSpeed)); }
        public void NextFrame() { Step(FrameInterval); }
        public void PreviousFrame() { Step(-FrameInterval); }

        // Playback's channels get their frames from the group's clock.
        internal override Timer Start(VideoStreamingChannel channel)
        {
            return null;
        }

        internal override void Close()
        {
            Stop();
            base.Close();
        }

        void Run(double rate)
        {
            lock (this)
            {
                m_rate = rate;
                m_clock.Change(rate == 0 ? Timeout.Infinite : FrameInterval, FrameInterval);
            }
        }

        void Step(long ms)
        {
            lock (this)
            {
                Run(0);
                m_position += ms;
                SendAll();
            }
        }

        void Tick()
        {
            lock (this)
            {
                if (m_rate == 0)
                    return;
                m_position += (long)(m_rate * FrameInterval);
                SendAll();
            }
        }

        // Called under the group's lock: frames go out in the order of their times, none after Stop.
        void SendAll()
        {
            if (m_position < 0)
                return;
            lock (m_channels)
                foreach (VideoStreamingChannel channel in m_channels)
                    channel.Send(m_position);
        }
    }

    public class VideoStreamingChannel
    {
        static readonly Size NativeSize = new Size(640, 480);
        readonly VideoStreamingGroup m_group;
        readonly CameraNode m_camera;
        Timer m_timer;
        bool m_subscribed;

        public event EventHandler<VideoFrameEventArgs> VideoFrame;

        public Size PreferredSize { get; set; }
        public VideoStreamingType VideoStreamingType { get; set; }

        internal VideoStreamingChannel(VideoStreamingGroup group, CameraNode camera)
        {
            m_group = group;
            m_camera = camera;
        }

        public void Subscribe()
        {
            lock (this)
            {
                m_subscribed = true;
                m_timer = m_group.Start(this);
            }
        }

        // Once it returns, no frame is sent any more.
        public void Unsubscribe()
        {
            lock (this)
            {
                m_subscribed = false;
                m_timer?.Dispose();
                m_timer = null;
            }
        }

        internal void Send(long utcTime)
        {
            lock (this)
            {
                if (!m_subscribed)
                    return;
                Size size = VideoStreamingType == VideoStreamingType.VIDEO_PREFERRED_SIZE && PreferredSize.Width > 0 && PreferredSize.Height > 0 ? PreferredSize : NativeSize;
                bool bLive = m_group.StreamingGroupType == StreamingGroupType.VIDEO_REALTIME_GROUP;
                VideoFrame?.Invoke(this, new VideoFrameEventArgs(FrameRenderer.JPEG, FrameRenderer.Draw(m_camera, utcTime, size, bLive), utcTime));
            }
        }
    }
}
