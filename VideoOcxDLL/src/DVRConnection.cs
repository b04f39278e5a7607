/*
 * Keeps one gateway login and turns a camera number into a streaming session. Init stores the
 * address, credentials and port and drops any earlier connection. Connect builds a fresh
 * GatewayConnection, hooks its session events and polls until the user profile is loaded.
 * GetCameraNode and GetMaxCamera walk that profile, and Open uses them to build a CameraSession in
 * a new live or playback group. Disconnect, reached from Init, Connect, Dispose and the finalizer,
 * unhooks the same handlers that Connect attached; because every lookup returns nothing while
 * offline, Connect has to succeed before Open.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Mirasys;
using Mirasys.Clients.Gateway.SDK;
using Mirasys.Clients.Gateway.SDK.Core;
using Mirasys.Clients.Gateway.SDK.Recorder;
using Mirasys.Clients.Gateway.SDK.Utility;
using Mirasys.Clients.Common.Util;
using Mirasys.Clients.Gateway.SDK.Events;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// DVRConnection

internal partial class DVRConnection : IDisposable
{
    // allow only one camera by sdk
    protected int m_nPort = 0;

    /// <summary>
    /// Set by Init from native strings and read back through GetIP, GetUser and GetPwd when Connect
    /// builds a connection.
    /// </summary>
    protected String m__sIP = null;
    protected String m__sUserName = null;
    protected String m__sPassword = null;

    /// <summary>
    /// Replaced on every full Connect; Disconnect leaves the old object in place, so a later
    /// Connect still reads its Status.
    /// </summary>
    protected GatewayConnection m__connection = null;
     
    //finalizer
    ~DVRConnection()
    {
        Dispose(false);
    }

    /// <summary>
    /// Disposing and finalizing take the same path: both end in Disconnect.
    /// </summary>
    protected virtual void Dispose(bool bDisposing)
    {
        Disconnect();
    }

    public void Dispose()
    {
        Dispose(true);
        // After an explicit Dispose the finalizer is suppressed, so Disconnect does not run a
        // second time.
        GC.SuppressFinalize(this);
    }

     /// <summary>
     /// Each pointer is read as an ANSI string; a zero pointer gives a null string. The new
     /// settings take effect only at the next Connect, since the current connection is dropped
     /// here.
     /// </summary>
     public void Init(IntPtr pszIPAddress, IntPtr pszUserName, IntPtr pszPassword, int nPort)
    {
        m__sIP = Marshal.PtrToStringAnsi(pszIPAddress);
        m__sUserName = Marshal.PtrToStringAnsi(pszUserName);
        m__sPassword = Marshal.PtrToStringAnsi(pszPassword);
        m_nPort = nPort;

        Disconnect();
    }

    public int GetPort()
    {
        return m_nPort;
    }

    public String GetIP()
    {
        return m__sIP;
    }

    public String GetUser()
    {
        return m__sUserName;
    }

    public String GetPwd()
    {
        return m__sPassword;
    }

    public bool IsOnline()
    {
        // Online requires a loaded profile, not just a CONNECTED status; Connect's second wait
        // loop polls exactly this.
        if (m__connection != null && m__connection.SessionContext != null && m__connection.SessionContext.ProfileService.CurrentProfile!=null) //ok, we are connected
        {
            return true;
        }

        return false;

    }

    public bool Connect()
    {
        bool bRet = false;
        SessionContext aLocalSessionCtx = null;
        bool bConnectAndWait = true;

        // CONNECTED returns at once without rebuilding. RECONNECTING still rebuilds, but Connect
        // then returns false without waiting, and the caller can poll IsOnline to learn when it is
        // ready.
        if (m__connection!=null)
        {
            if (m__connection.Status == ConnectionStatus.CONNECTED) // already connected
                return true;
            else if (m__connection.Status == ConnectionStatus.RECONNECTING) //we dont wait if already connecting
                bConnectAndWait = false;
        }

        Disconnect();

        // Every other case, including a first call, tears down and builds a new connection from
        // the stored settings.
        m__connection = new GatewayConnection(GetIP(), GetPort(), GetUser(), GetPwd());
        m__connection.ConnectionEvent += OnConnectionEvent;

        // If the SDK connect call fails, only ConnectionEvent is hooked and false is returned.
        if (m__connection.Connect())
        {
            aLocalSessionCtx = m__connection.SessionContext;

            // Register exception handling callback
            aLocalSessionCtx.ErrorHandler.SessionExceptionThrown  += OnExceptionThrown;

            // Register request validation handling callback
            aLocalSessionCtx.RequestValidation += OnRequestValidation;

            // Register profile service handling callbacks
            aLocalSessionCtx.ProfileService.UserStatusChanged  += OnUserStatusChanged;
            aLocalSessionCtx.ProfileService.ProfileEventReceived += OnProfileEventReceived;

            // Register recorder service handling callback
            aLocalSessionCtx.RecorderService.RecorderEventReceived += OnRecorderEventReceived;

            if (!bConnectAndWait)// don't wait more
            {
                bRet = false;
            }
            else
            {

                // Two waits of up to 8 seconds each, polled every 100 ms, block the calling
                // thread: first until the status leaves CONNECTING, then until the profile loads.
                // A timeout returns false but leaves the connection and its handlers attached.
                DateTime dtWait = DateTime.Now.AddSeconds(8);

                while (m__connection.Status == ConnectionStatus.CONNECTING)
                {
                    Thread.Sleep(100);

                    if (DateTime.Now > dtWait)
                    {
                        return false;
                    }
                }

                // CONNECTING can end in a state other than CONNECTED, which counts as failure.
                if (m__connection.Status != ConnectionStatus.CONNECTED)
                {
                    bRet = false;
                }
                else
                {
                    dtWait = DateTime.Now.AddSeconds(8);
                    while (!IsOnline())
                    {
                        Thread.Sleep(100);

                        if (DateTime.Now > dtWait)
                        {
                            return false;
                        }
                    }

                    // NODE_MOVED is the only recorder event type subscribed here; those events
                    // reach OnRecorderEventReceived.
                    List<RecorderEventType> aRecorderEvents = new List<RecorderEventType>();
                    aRecorderEvents.Add(RecorderEventType.NODE_MOVED);
                    aLocalSessionCtx.RecorderService.SubscribeRecorderEvents(aRecorderEvents);

                    bRet = true;
                }
            }
        }
        else
        {
            bRet = false;
        }

        return bRet;

    }

    public void Disconnect()
    {
        if (m__connection != null)
        {
            m__connection.ConnectionEvent -= OnConnectionEvent;

            // The session handlers and the SDK disconnect are only reached when a session context
            // exists; ConnectionEvent is detached in either case.
            if (m__connection.SessionContext != null)
            {
                m__connection.SessionContext.ErrorHandler.SessionExceptionThrown -= OnExceptionThrown;
                m__connection.SessionContext.RequestValidation -= OnRequestValidation;
                m__connection.SessionContext.ProfileService.UserStatusChanged -= OnUserStatusChanged;
                m__connection.SessionContext.ProfileService.ProfileEventReceived -= OnProfileEventReceived;
                m__connection.SessionContext.RecorderService.RecorderEventReceived -= OnRecorderEventReceived;
                m__connection.Disconnect();
            }
        }
    }

    /// <summary>
    /// n is 1-based, because the count is raised before the comparison; zero or a negative n never
    /// matches. Only direct children of the first layer that holds any camera are counted. Example:
    /// layer A with no cameras, layer B with X and Y: n=2 gives Y, and n=3 returns null at the
    /// check below without looking at later layers.
    /// </summary>
    public CameraNode GetCameraNode(int n)
    {
        SiteNode aSite = null;
        SiteNode aElementsSite = null;

        if (!IsOnline())
            return null;

        // CurrentProfile is non-null here, because IsOnline has just checked it.
        aSite = m__connection.SessionContext.ProfileService.CurrentProfile;
        if (aSite.HasChildren)
        {
            for (int nLayer = 0; nLayer < aSite.Children.Count; nLayer++)
            {
                if (aSite.Children[nLayer].NodeType == NodeType.SITE) //here site==layer
                {
                    aElementsSite = (SiteNode)aSite.Children[nLayer];
                    if (aElementsSite.HasChildren)
                    {
                        int nCount = 0;
                        for (int nElement = 0; nElement < aElementsSite.Children.Count; nElement++)
                        {
                            if (aElementsSite.Children[nElement].NodeType == NodeType.CAMERA || aElementsSite.Children[nElement].NodeType == NodeType.PTZ_CAMERA)
                            {
                                nCount++;   //currently no layout support, only the 1st layer elements
                                if (nCount == n)
                                    return (CameraNode)aElementsSite.Children[nElement];
                            }
                        }

                        // A layer with children but no cameras falls through to the next layer
                        // instead of ending the search.
                        if (nCount > 0) //no camera at that index
                            return null;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Layers are scanned in the same order as GetCameraNode, and the cameras of the first layer
    /// holding any are counted. Returns 0 offline or when no layer holds a camera.
    /// </summary>
    public int GetMaxCamera()
    {
        SiteNode aSite = null;
        SiteNode aElementsSite = null;

        if (IsOnline())
        {
            aSite = m__connection.SessionContext.ProfileService.CurrentProfile;
            if (aSite.HasChildren)
            {
                for (int nLayer = 0; nLayer < aSite.Children.Count; nLayer++)
                {
                    if (aSite.Children[nLayer].NodeType == NodeType.SITE) //here site==layer
                    {
                        aElementsSite = (SiteNode)aSite.Children[nLayer];
                        if (aElementsSite.HasChildren)
                        {
                            int nCount = 0;
                            for (int nElement = 0; nElement < aElementsSite.Children.Count; nElement++)
                            {
                                if (aElementsSite.Children[nElement].NodeType == NodeType.CAMERA || aElementsSite.Children[nElement].NodeType == NodeType.PTZ_CAMERA)
                                {
                                    nCount++;   //currently no layout support, only the 1st layer elements
                                }
                            }

                            // This count is the highest n that GetCameraNode accepts, because both
                            // methods stop at the same layer.
                            if (nCount > 0)
                                return nCount;
                        }
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns null when the camera number has no node, when the user is not authorized or when an
    /// exception is thrown; each call creates its own streaming group.
    /// </summary>
    public CameraSession Open(RECT pRect, IntPtr hwnd, int nCam, bool bPlayback)
    {
        CameraSession aSess = null;
        CameraNode aCnode = null;
        IList<string> lstPresets = null;

        VideoStreamingGroup VGroup = null;
        try
        {
            aCnode = GetCameraNode(nCam);
            if (aCnode == null)
                return null;

            if (m__connection.SessionContext.ProfileService.UserStatus == UserStatus.USER_AUTHORIZED)
            {
                //Create streaming group and channel
                VideoStreamingService aVideoService = m__connection.SessionContext.RecorderService.VideoStreamingService;

                //playback
                if (bPlayback)
                    VGroup = aVideoService.CreateVideoPlaybackGroup();
                else //live
                    VGroup = aVideoService.CreateVideoRealtimeGroup();

                // The constructor already creates and subscribes the video channel at the
                // rectangle's size; the 1-based camera number is stored afterwards.
                aSess = new CameraSession(hwnd, m__connection, VGroup, aCnode, pRect);
                aSess.m_nCamera = nCam;

                //PTZ channels needs to be initialized after opening the session                
                if ((aCnode.NodeType == NodeType.PTZ_CAMERA) &&
                    bPlayback == false &&
                    aSess.m__videoStream != null) //doesn't make sense when closed to create an object
                {
                    //Check for new presets, only for new created PTZ channels
                    lstPresets = ((PtzCameraNode)aCnode).Presets;
                    // A live PTZ camera gets its PTZ channel opened right away only when its
                    // preset list is null or empty; otherwise the channel is left for a later
                    // PTZ_GetChannel call.
                    if (lstPresets == null || lstPresets.Count == 0)
                        aSess.PTZ_GetChannel(m__connection);
                }

                return aSess;
            }
        }
        catch(Exception e)
        {
            // Exceptions from group creation or from the session constructor are written to the
            // trace and turned into a null result.
            System.Diagnostics.Trace.WriteLine(e.ToString() + " in" + "DVRConnection::Open");
        }

        return null;
    }

    public GatewayConnection GetGwConnection()
    {
        return m__connection;
    }

    /// <summary>
    /// Connect attaches and Disconnect detaches these handlers; their bodies do nothing.
    /// </summary>
    public void OnConnectionEvent(object aSource, ConnectionEventArgs aArgs)
    {
    }
    public void OnExceptionThrown(object aSource, ExceptionEventArgs aArgs)
    {
    }
    public void OnRequestValidation(object aSource, RequestValidationEventArgs aArgs)
    {
    }
    public void OnUserStatusChanged(object aSource, AuthenticationEventArgs aArgs)
    {
    }
    public void OnProfileEventReceived(object aSource, ProfileEventArgs aArgs)
    {
    }

    public void OnRecorderEventReceived(object aSource, RecorderEventArgs aArgs)
    {
        // Only writes to the trace; the event type Connect subscribes is NODE_MOVED.
        System.Diagnostics.Trace.WriteLine("Recorder Event: " + aArgs.DeviceProfile.Name + " : " + aArgs.EventStatus.ToString());
    }
}
