// Stand-in for the Mirasys client SDK's PTZ channel (see GatewaySite.cs): each command changes the
// gateway's state of the camera and is answered with a PTZ event.
using System;
using System.Threading;
using Mirasys.Clients.Gateway.SDK.Events;

namespace Mirasys.Clients.Gateway.SDK.Recorder
{
    public enum PtzStatus { PTZ_CHANNEL_CLOSED, PTZ_CHANNEL_OPENING, PTZ_CHANNEL_OPENED }
    public enum MotionDirection { UP = 0, DOWN = 1, LEFT = 2, RIGHT = 3 }

    public class PtzCameraChannel
    {
        readonly PtzCameraNode m_camera;

        public event EventHandler<PtzCameraEventArgs> PtzEventReceived;

        public PtzStatus PtzStatus { get; private set; }

        internal PtzCameraChannel(PtzCameraNode camera)
        {
            m_camera = camera;
        }

        public void Open()
        {
            PtzStatus = PtzStatus.PTZ_CHANNEL_OPENING;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                Thread.Sleep(50);
                lock (this)
                {
                    if (PtzStatus != PtzStatus.PTZ_CHANNEL_OPENING)
                        return;
                    PtzStatus = PtzStatus.PTZ_CHANNEL_OPENED;
                }
                Raise(PtzEventType.CHANNEL_OPENED);
            });
        }

        public void Close()
        {
            lock (this)
                PtzStatus = PtzStatus.PTZ_CHANNEL_CLOSED;
            Raise(PtzEventType.CHANNEL_CLOSED);
        }

        // The speed is in degrees a second.
        public void Move(MotionDirection direction, int speed)
        {
            m_camera.Move(direction == MotionDirection.LEFT ? -speed : direction == MotionDirection.RIGHT ? speed : 0,
                direction == MotionDirection.UP ? speed : direction == MotionDirection.DOWN ? -speed : 0);
            Raise(PtzEventType.MOVE);
        }

        public void Stop()
        {
            m_camera.Move(0, 0);
            Raise(PtzEventType.STOP);
        }

        public void ZoomIn(int speed) { Zoom(speed); }
        public void ZoomOut(int speed) { Zoom(-speed); }
        public void FocusFar(int speed) { Focus(speed); }
        public void FocusNear(int speed) { Focus(-speed); }

        public void Preset(string name)
        {
            m_camera.GoTo(name);
            Raise(PtzEventType.PRESET);
        }

        void Zoom(int step)
        {
            m_camera.Step(step, 0);
            Raise(PtzEventType.ZOOM);
        }

        void Focus(int step)
        {
            m_camera.Step(0, step);
            Raise(PtzEventType.FOCUS);
        }

        void Raise(PtzEventType eventType)
        {
            PtzEventReceived?.Invoke(this, new PtzCameraEventArgs(eventType));
        }
    }
}
