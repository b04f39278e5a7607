using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

// mono VideoHost.exe <address> <port> <user> <password>
// The viewer application's part: one Form with two view windows, the plug-in's object, and one
// plug-in call for each command line read from standard input.
static unsafe class Program
{
    static CMirasysDll* n;
    static Form form;
    static readonly Panel[] views = { new Panel { Bounds = new Rectangle(0, 0, 400, 300) }, new Panel { Bounds = new Rectangle(410, 0, 400, 300) } };

    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length != 4)
        {
            Console.Error.WriteLine("usage: VideoHost <address> <port> <user> <password>");
            return 2;
        }
        form = new Form { Text = "Video host", ClientSize = new Size(810, 300) };
        form.Controls.AddRange(views);
        n = Module1.MirasysConstruct((CMirasysDll*)Marshal.AllocHGlobal(sizeof(CMirasysDll)));
        IntPtr ip = Marshal.StringToHGlobalAnsi(args[0]), user = Marshal.StringToHGlobalAnsi(args[2]), pwd = Marshal.StringToHGlobalAnsi(args[3]);
        Module1.MirasysInit(n, (sbyte*)ip, (sbyte*)user, (sbyte*)pwd, int.Parse(args[1]));

        form.Shown += (s, e) => new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                form.Invoke((Action)(() => Run(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))));
            form.Invoke((Action)form.Close);
        }) { IsBackground = true }.Start();
        Application.Run(form);

        Module1.MirasysExit(n);
        Module1.MirasysDestruct(n);
        Marshal.FreeHGlobal((IntPtr)n);
        return 0;
    }

    static void Run(string[] c)
    {
        try
        {
            Console.WriteLine(c.Length == 0 ? "" : Call(c));
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine("? " + string.Join(" ", c));
        }
    }

    // The session id of a view is its window's.
    static int Id(string view) { return Module1.GetSessionId(views[int.Parse(view) - 1].Handle); }

    static string Call(string[] c)
    {
        switch (c[0])
        {
            case "online": return Module1.MirasysIsOnline(n).ToString();
            case "cameras": return Module1.MirasysGetMaxCamera(n).ToString();
            case "capability": return Module1.MirasysGetCapability(n, int.Parse(c[1])).ToString();
            case "live":
            case "playback":
                {
                    Panel view = views[int.Parse(c[1]) - 1];
                    tagRECT rect = new tagRECT { right = view.Width, bottom = view.Height };
                    ATL.COleDateTime odt = default;
                    int hSession;
                    if (c[0] == "live")
                        hSession = Module1.MirasysOpenLiveSession(n, &rect, (HWND__*)view.Handle, int.Parse(c[2]));
                    else
                    {
                        *(double*)&odt = DateTime.Now.AddMinutes(-double.Parse(c[3])).ToOADate(); // status valid (0) at +8
                        hSession = Module1.MirasysOpenPlaybackSession(n, &rect, (HWND__*)view.Handle, int.Parse(c[2]), odt, null);
                    }
                    return hSession != 0 ? "session " + hSession : "nothing opened";
                }
            case "close":
                if (Module1.MirasysGetSession(n, Id(c[1]))?.IsPlayBack() == true)
                    Module1.MirasysClosePlaybackSession(n, Id(c[1]));
                else
                    Module1.MirasysCloseLiveSession(n, Id(c[1]));
                return "closed";
            case "resize":
                {
                    Panel view = views[int.Parse(c[1]) - 1];
                    view.Size = new Size(int.Parse(c[2]), int.Parse(c[3]));
                    tagRECT rect = new tagRECT { right = view.Width, bottom = view.Height };
                    Module1.MirasysResizeLiveSession(n, Id(c[1]), &rect);
                    return "resized";
                }
            case "ptz": return "IsPtz " + Module1.MirasysIsPtz(n, Id(c[1]), 0) + ", PtzOpen " + Module1.MirasysPtzOpen(n, Id(c[1]));
            case "zoom": Module1.MirasysPtzZoom(n, Id(c[1]), c[2] == "in"); return "zoom " + c[2];
            case "focus": Module1.MirasysPtzFocus(n, Id(c[1]), c[2] == "far"); return "focus " + c[2];
            case "move": Module1.MirasysPtzMove(n, Id(c[1]), byte.Parse(c[2])); return "move " + c[2];
            case "stop": Module1.MirasysPtzStopMove(n, Id(c[1])); return "stopped";
            case "ptzclose": Module1.MirasysPtzClose(n, Id(c[1])); return "ptz closed";
            case "preset": Module1.MirasysPtzGotoPreset(n, Id(c[1]), int.Parse(c[2])); return "preset " + c[2];
            case "camerapreset": Module1.MirasysPtzGotoCameraPreset(n, int.Parse(c[1]), int.Parse(c[2])); return "camera preset " + c[2];
            case "play": Module1.MirasysPlaybackPlay(n, Id(c[1])); return "playing";
            case "halt": Module1.MirasysPlaybackStop(n, Id(c[1])); return "halted";
            case "rewind": Module1.MirasysPlaybackRewind(n, Id(c[1])); return "rewinding";
            case "speed": Module1.MirasysPlaybackSpeed(n, Id(c[1]), int.Parse(c[2])); return "speed " + c[2];
            case "step": Module1.MirasysPlaybackStep(n, Id(c[1]), int.Parse(c[2])); return "step " + c[2];
            default: return "? " + c[0];
        }
    }
}
