// Stand-in for the Mirasys client SDK's event arguments (see GatewaySite.cs).
using System;
using System.Drawing;
using Mirasys.Clients.Gateway.SDK.Recorder;

namespace Mirasys.Clients.Gateway.SDK.Events
{
    public enum RecorderEventType { NODE_MOVED }
    public enum PtzEventType { CHANNEL_OPENED, CHANNEL_CLOSED, MOVE, STOP, ZOOM, FOCUS, PRESET }

    public class ConnectionEventArgs : EventArgs { }
    public class ExceptionEventArgs : EventArgs { }
    public class RequestValidationEventArgs : EventArgs { }
    public class AuthenticationEventArgs : EventArgs { }
    public class ProfileEventArgs : EventArgs { }

    public class RecorderEventArgs : EventArgs
    {
        public ProfileNode DeviceProfile { get; set; }
        public RecorderEventType EventStatus { get; set; }
    }

    public class PtzCameraEventArgs : EventArgs
    {
        public PtzEventType EventType { get; }

        public PtzCameraEventArgs(PtzEventType eventType)
        {
            EventType = eventType;
        }
    }

    public class VideoFrameEventArgs : EventArgs
    {
        public uint Fourcc { get; }
        public Image Image { get; }
        public long UtcTime { get; } // ms since 1970

        public VideoFrameEventArgs(uint fourcc, Image image, long utcTime)
        {
            Fourcc = fourcc;
            Image = image;
            UtcTime = utcTime;
        }
    }
}
