using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Mirasys;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The host's part, as a viewer application does it: a Form with two view windows and a time
// window, and the plug-in's object allocated and constructed, then initialised with the site's
// settings. Windows Forms wants the thread that made the windows, so each test makes its own.
unsafe sealed class Host : IDisposable
{
    public readonly Form Form = new Form { ClientSize = new Size(660, 280) };
    public readonly Panel View1 = new Panel { Bounds = new Rectangle(0, 0, 320, 240) };
    public readonly Panel View2 = new Panel { Bounds = new Rectangle(330, 0, 320, 240) };
    public readonly Label Time = new Label { Bounds = new Rectangle(0, 250, 320, 24) };
    public readonly CMirasysDll* N = Module1.MirasysConstruct((CMirasysDll*)Marshal.AllocHGlobal(sizeof(CMirasysDll)));

    public Host(string password = null)
    {
        Form.Controls.AddRange(new Control[] { View1, View2, Time });
        Form.Show();
        IntPtr ip = Marshal.StringToHGlobalAnsi(GatewaySite.Address), user = Marshal.StringToHGlobalAnsi(GatewaySite.User);
        IntPtr pwd = Marshal.StringToHGlobalAnsi(password ?? GatewaySite.Password);
        Module1.MirasysInit(N, (sbyte*)ip, (sbyte*)user, (sbyte*)pwd, GatewaySite.Port);
        Marshal.FreeHGlobal(ip);
        Marshal.FreeHGlobal(user);
        Marshal.FreeHGlobal(pwd);
    }

    public int OpenLive(Control view, int nCamera)
    {
        tagRECT rect = new tagRECT { right = view.Width, bottom = view.Height };
        return Module1.MirasysOpenLiveSession(N, &rect, (HWND__*)view.Handle, nCamera);
    }

    public int OpenPlayback(Control view, int nCamera, DateTime from, ATL.COleDateTime.DateTimeStatus status = ATL.COleDateTime.DateTimeStatus.valid)
    {
        tagRECT rect = new tagRECT { right = view.Width, bottom = view.Height };
        ATL.COleDateTime odt = default;
        *(double*)&odt = from.ToOADate();
        *(int*)((byte*)&odt + 8) = (int)status;
        byte* wndTime = stackalloc byte[sizeof(CWnd)];
        *(IntPtr*)(wndTime + 32) = Time.Handle;
        return Module1.MirasysOpenPlaybackSession(N, &rect, (HWND__*)view.Handle, nCamera, odt, (CWnd*)wndTime);
    }

    public CameraSession Session(int hSession)
    {
        return Module1.MirasysGetSession(N, hSession);
    }

    // Pumps the windows' messages until the condition holds, for 5 s at most.
    public static bool WaitFor(Func<bool> condition)
    {
        DateTime end = DateTime.Now.AddSeconds(5);
        while (!condition())
        {
            if (DateTime.Now > end)
                return false;
            Application.DoEvents();
            Thread.Sleep(20);
        }
        return true;
    }

    // Waits for the session's next frame and gives its time.
    public static long NextFrame(CameraSession session)
    {
        long before = session.GetTime();
        Assert.True(WaitFor(() => session.GetTime() != before && session.GetTime() != 0));
        return session.GetTime();
    }

    public void Dispose()
    {
        Module1.MirasysDestruct(N);
        Marshal.FreeHGlobal((IntPtr)N);
        Form.Dispose();
    }
}
