using Mirasys.Clients.Gateway.SDK;
using Mirasys.Clients.Gateway.SDK.Core;
using Mirasys.Clients.Gateway.SDK.Events;
using Mirasys.Clients.Gateway.SDK.Recorder;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Mirasys.Clients.Gateway.SDK.Utility;

// CameraSession

internal partial class CameraSession
{
    public IntPtr m_hwnd = IntPtr.Zero;

    PtzCameraChannel m__ptzChannel = null;
    public VideoStreamingGroup m__group = null;
    public VideoStreamingChannel m__videoStream = null;
    public VideoFrameEventArgs m__lastVideoImage = null;

    public CameraNode m__camera = null;
    public int m_nCamera = 0;

    public string m__sActionInProgress = null;
    public IntPtr m_hwndTime = IntPtr.Zero; // playback: the host's window that shows the frame time

    // playback options
    public int m_nPlaybackSpeed;        //1=decoding all frames; >1=not all frames without deinterlacing, only display some frames
    public int m_nPlaybackForward = 0;  // 0=forward; 1=backward


    /// <summary>
    /// The stream is opened inside the constructor, so after construction callers test
    /// m__videoStream to tell whether a stream is running.
    /// </summary>
    public CameraSession(IntPtr hwnd, GatewayConnection _connection, VideoStreamingGroup _group, CameraNode _cam, RECT pRect)
    {
        m_hwnd = hwnd;
        m__group = _group;
        m__camera = _cam;

        Open(pRect);
    }

    public Image GetImage()
    {
        Image imgRet = null;
        if (m__lastVideoImage != null)
        {
            imgRet = m__lastVideoImage.Image;
        }

        return imgRet;
    }

    public long GetTime()
    {
        if (m__lastVideoImage == null)
            return 0;

        return m__lastVideoImage.UtcTime;
    }

    public string GetViewName()
    {
        // A preset name replaces the camera name only for a PTZ camera in a live group; playback
        // views and fixed cameras always report the node name.
        if ((m__camera.NodeType == NodeType.PTZ_CAMERA) &&
             (m__group.StreamingGroupType == StreamingGroupType.VIDEO_REALTIME_GROUP))
        {
            PtzCameraNode aPtzNode = (PtzCameraNode)m__camera;
            if (aPtzNode.CurrentPreset != null)
                return aPtzNode.CurrentPreset;
        }

        return m__camera.Name;
    }

    public void Refresh(System.Drawing.Size sizePrefered)
    {
        if (m__videoStream != null)
        {
            m__videoStream.PreferredSize = sizePrefered;
            m__videoStream.VideoStreamingType = VideoStreamingType.VIDEO_PREFERRED_SIZE;
        }
    }
    // The reverse of Close: the camera's channel in the group, at the size of the rectangle.
    public void Open(RECT pRect)
    {
        m__videoStream = m__group.CreateVideoStreamingChannel(m__camera);
        m__videoStream.VideoFrame += OnVideoFrame;
        Refresh(new System.Drawing.Size(pRect.right - pRect.left, pRect.bottom - pRect.top));
        m__videoStream.Subscribe();
    }

    /// <summary>
    /// The stream is unsubscribed before the handler is detached. Clearing the last frame makes
    /// GetImage return null and GetTime return 0 afterwards. The PTZ channel is left alone and has
    /// its own PTZ_Close.
    /// </summary>
    public void Close()
    {
        if (m__videoStream != null)
        {
            m__videoStream.Unsubscribe();
            m__videoStream.VideoFrame -= OnVideoFrame;
            m__videoStream = null;
            m__lastVideoImage = null;
        }
    }

    public void OnVideoFrame(object aSource, VideoFrameEventArgs aFrameArgs)
    {
        if (aFrameArgs.Fourcc != FOURCC.JPEG)
        {
            System.Diagnostics.Trace.WriteLine("Mirasys image format " + FOURCC.ToString(aFrameArgs.Fourcc) + " not handled");
            return;
        }

        if (aFrameArgs == null)
        {
            return;
        }

        // Any JPEG frame clears the pending-action marker, so a new play or speed request is
        // accepted once the gateway answers with a frame.
        m__sActionInProgress = null; // stops preventing new operations (play, slower,...) when gw is still processing the previous request

        // In live mode, the preferred size set by Refresh lasts only until the next frame arrives;
        // the stream then returns to shared-image mode.
        if (!IsPlayBack() && m__videoStream != null)
        {
            if (m__videoStream.VideoStreamingType == VideoStreamingType.VIDEO_PREFERRED_SIZE)
            {
                m__videoStream.VideoStreamingType = VideoStreamingType.VIDEO_SHARED_IMAGE;
            }
        }

        // The whole event args are kept; GetImage returns null and GetTime returns 0 until the
        // first frame arrives.
        m__lastVideoImage = aFrameArgs;

        // This only invalidates the host window; the frame is drawn when that window next
        // repaints.
        Module1.RedrawWindow(m_hwnd, 0, 0, 1u); // RDW_INVALIDATE
    }

    // The host window's drawing: the last image scaled to it, the view name, the pending action
    // and, for playback, the time of the frame shown, also the text of the time window.
    public void OnPaint(object sender, PaintEventArgs e)
    {
        Control wnd = (Control)sender;
        Image img = GetImage();
        if (img != null)
        {
            e.Graphics.DrawImage(img, wnd.ClientRectangle);
        }

        string sText = GetViewName();
        if (IsPlayBack() && GetTime() != 0)
        {
            string sTime = TimeConverter.ToDateTime(GetTime()).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss.f");
            sText += "\n" + sTime;
            Control wndTime = Control.FromHandle(m_hwndTime);
            if (wndTime != null && wndTime.Text != sTime)
                wndTime.Text = sTime;
        }
        if (m__sActionInProgress != null)
            sText += "\n" + m__sActionInProgress;

        SizeF size = e.Graphics.MeasureString(sText, wnd.Font);
        e.Graphics.FillRectangle(Brushes.Black, 0, wnd.ClientSize.Height - size.Height - 4, size.Width + 8, size.Height + 4);
        e.Graphics.DrawString(sText, wnd.Font, Brushes.Yellow, 4, wnd.ClientSize.Height - size.Height - 2);
    }

    public void OnPtzEventReceived(object aSource, PtzCameraEventArgs aPtzArgs)
    {
        System.Diagnostics.Trace.WriteLine("PTZ Event: " + aPtzArgs.EventType);
    }

    public int GetSessionId()
    {
        return Module1.GetSessionId(m_hwnd);
    }


    public bool IsPlayBack()
    {
        return (m__group.StreamingGroupType == StreamingGroupType.VIDEO_PLAYBACK_GROUP);
    }

    public VideoPlaybackGroup GetPlaybackGroup()
    {
        if (IsPlayBack())
            return (VideoPlaybackGroup)m__group;
        return null;
    }

    public PtzCameraChannel PTZ_GetChannel(GatewayConnection _connection)
    {
        if (m__camera.NodeType == NodeType.PTZ_CAMERA)
        {
            // The channel is created once and reused until PTZ_Close. Later calls reopen it only
            // when it is neither opened nor opening, so repeated calls do not stack Open requests.
            if (m__ptzChannel == null)
            {
                m__ptzChannel = _connection.SessionContext.RecorderService.CreatePtzCameraChannel((PtzCameraNode)m__camera);
                m__ptzChannel.PtzEventReceived += OnPtzEventReceived;
            }

            if (m__ptzChannel != null && m__ptzChannel.PtzStatus != PtzStatus.PTZ_CHANNEL_OPENED && m__ptzChannel.PtzStatus != PtzStatus.PTZ_CHANNEL_OPENING)
            {
                m__ptzChannel.Open();
            }
        }
        return m__ptzChannel;
    }

    public void PTZ_Close()
    {
        if (m__ptzChannel != null) 
        {
            m__ptzChannel.PtzEventReceived -= OnPtzEventReceived;
            m__ptzChannel.Close();
            m__ptzChannel = null; // the next PTZ_GetChannel makes a new one, with its handler
        }
    }
}
