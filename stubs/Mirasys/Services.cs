// Stand-in for the Mirasys client SDK's session services (see GatewaySite.cs): the profile the
// login loads, and the recorder's streaming and PTZ channels.
using System;
using System.Collections.Generic;
using Mirasys.Clients.Gateway.SDK.Events;
using Mirasys.Clients.Gateway.SDK.Recorder;

namespace Mirasys.Clients.Gateway.SDK.Core
{
    public enum UserStatus { USER_NOT_AUTHORIZED, USER_AUTHORIZED }

    public class SessionContext
    {
        public event EventHandler<RequestValidationEventArgs> RequestValidation;

        public ErrorHandler ErrorHandler { get; } = new ErrorHandler();
        public ProfileService ProfileService { get; } = new ProfileService();
        public RecorderService RecorderService { get; } = new RecorderService();
    }

    public class ErrorHandler
    {
        public event EventHandler<ExceptionEventArgs> SessionExceptionThrown;
    }

    public class ProfileService
    {
        public event EventHandler<AuthenticationEventArgs> UserStatusChanged;
        public event EventHandler<ProfileEventArgs> ProfileEventReceived;

        public SiteNode CurrentProfile { get; private set; }
        public UserStatus UserStatus { get; private set; }

        // The login loads the site's profile; the logout (null) drops it.
        internal void Load(SiteNode profile)
        {
            CurrentProfile = profile;
            UserStatus = profile != null ? UserStatus.USER_AUTHORIZED : UserStatus.USER_NOT_AUTHORIZED;
            ProfileEventReceived?.Invoke(this, new ProfileEventArgs());
            UserStatusChanged?.Invoke(this, new AuthenticationEventArgs());
        }
    }

    public class RecorderService
    {
        public event EventHandler<RecorderEventArgs> RecorderEventReceived;

        public VideoStreamingService VideoStreamingService { get; } = new VideoStreamingService();

        // The site's nodes never move, so no recorder event ever falls due.
        public void SubscribeRecorderEvents(IList<RecorderEventType> aEvents)
        {
        }

        public PtzCameraChannel CreatePtzCameraChannel(PtzCameraNode aCamera)
        {
            return new PtzCameraChannel(aCamera);
        }
    }

    public class VideoStreamingService
    {
        readonly List<VideoStreamingGroup> m_groups = new List<VideoStreamingGroup>();

        public VideoStreamingGroup CreateVideoRealtimeGroup()
        {
            return Add(new VideoStreamingGroup(StreamingGroupType.VIDEO_REALTIME_GROUP));
        }

        public VideoPlaybackGroup CreateVideoPlaybackGroup()
        {
            return Add(new VideoPlaybackGroup());
        }

        T Add<T>(T group) where T : VideoStreamingGroup
        {
            lock (m_groups)
                m_groups.Add(group);
            return group;
        }

        // A disconnect stops every stream.
        internal void Close()
        {
            lock (m_groups)
            {
                foreach (VideoStreamingGroup group in m_groups)
                    group.Close();
                m_groups.Clear();
            }
        }
    }
}
