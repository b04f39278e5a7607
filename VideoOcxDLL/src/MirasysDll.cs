using System;
using System.Configuration;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

// The plug-in's start and its session controls: the native half of CMirasysDll and
// CVideoStreamCtrl, written in C# on the layouts of NativeTypes.cs. The host allocates the
// CMirasysDll block and calls MirasysConstruct on it first.
internal unsafe partial class Module1
{
	// CVideoStreamCtrl's MFC message map lives in the native half.
	[DllImport("VideoOcxDLL.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?GetThisMessageMap@CVideoStreamCtrl@@KAPBUAFX_MSGMAP@@XZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe AFX_MSGMAP* VideoStreamCtrlGetThisMessageMap();

	internal const int DefaultPtzSpeed = 5;

	internal static unsafe CMirasysDll* MirasysConstruct(CMirasysDll* n)
	{
		// A zeroed CPtrArray at +8 is the empty control list.
		memset(n, 0, (uint)sizeof(CMirasysDll));
		ConnectionRootAssign(ConnectionRootConstruct((ConnectionRoot*)((long)n + 4)), new DVRConnection());
		return n;
	}

	internal static unsafe void MirasysDestruct(CMirasysDll* n)
	{
		MirasysExit(n);
		ConnectionRootGet((ConnectionRoot*)((long)n + 4)).Dispose();
		ConnectionRootDestruct((ConnectionRoot*)((long)n + 4));
		// The control list's data pointer: the CPtrArray at +8 holds it at its +8.
		Marshal.FreeHGlobal(*(IntPtr*)((long)n + 16));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool MirasysIsOnline(CMirasysDll* n)
	{
		return ConnectionRootGet((ConnectionRoot*)((long)n + 4)).IsOnline();
	}

	internal static unsafe void MirasysExit(CMirasysDll* n)
	{
		while (PtrArrayGetSize((CPtrArray*)((long)n + 8)) > 0)
		{
			MirasysCloseSession(n, VideoStreamCtrlGetSessionId(*(CVideoStreamCtrl**)PtrArrayIndex((CPtrArray*)((long)n + 8), 0)));
		}
		ConnectionRootGet((ConnectionRoot*)((long)n + 4)).Disconnect();
	}

	internal static unsafe int MirasysOpenLiveSession(CMirasysDll* n, tagRECT* pRect, HWND__* hwnd, int nCam)
	{
		return MirasysOpenSession(n, pRect, hwnd, nCam, false);
	}

	internal static unsafe int MirasysOpenPlaybackSession(CMirasysDll* n, tagRECT* pRect, HWND__* hwnd, int nCamera, ATL.COleDateTime odtFrom, CWnd* pwndTime)
	{
		if (OleDateTimeGetStatus(&odtFrom) != ATL.COleDateTime.DateTimeStatus.valid)
		{
			return 0;
		}
		int hSession = MirasysOpenSession(n, pRect, hwnd, nCamera, true);
		CameraSession session = MirasysGetSession(n, hSession);
		if (session != null)
		{
			if (pwndTime != null)
			{
				session.m_hwndTime = (IntPtr)(*(HWND__**)((long)pwndTime + 32));
			}
			// The OLE date is local time, in days since 1899-12-30.
			session.GetPlaybackGroup().SetStartTime(DateTime.FromOADate(*(double*)&odtFrom));
		}
		return hSession;
	}

	/// <summary>
	/// Connects when not online, opens the camera, and keeps a control for its session in the list
	/// at +8: the window at +32, the session root at +84, the window's Paint drawing the session.
	/// Returns the session id, or 0 when nothing opened.
	/// </summary>
	internal static unsafe int MirasysOpenSession(CMirasysDll* n, tagRECT* pRect, HWND__* hwnd, int nCam, bool bPlayback)
	{
		DVRConnection connection = ConnectionRootGet((ConnectionRoot*)((long)n + 4));
		if (!connection.IsOnline() && !connection.Connect())
		{
			return 0;
		}
		CameraSession session = connection.Open(*pRect, (IntPtr)hwnd, nCam, bPlayback);
		if (session == null)
		{
			return 0;
		}
		CVideoStreamCtrl* p = (CVideoStreamCtrl*)Marshal.AllocHGlobal(sizeof(CVideoStreamCtrl));
		memset(p, 0, (uint)sizeof(CVideoStreamCtrl));
		*(HWND__**)((long)p + 32) = hwnd;
		SessionRootAssign(SessionRootConstruct((SessionRoot*)((long)p + 84)), session);
		Control wnd = Control.FromHandle((IntPtr)hwnd);
		if (wnd != null)
		{
			wnd.Paint += session.OnPaint;
		}
		PtrArrayAdd((CPtrArray*)((long)n + 8), p);
		return GetSessionId(hwnd);
	}

	// Closes the session whose id is hSession: its PTZ channel, its stream, its drawing, its control.
	internal static unsafe void MirasysCloseSession(CMirasysDll* n, int hSession)
	{
		CVideoStreamCtrl* p = MirasysFindControl(n, hSession);
		if (p == null)
		{
			return;
		}
		CameraSession session = VideoStreamCtrlGetSession(p);
		session.PTZ_Close();
		session.Close();
		Control wnd = Control.FromHandle(session.m_hwnd);
		if (wnd != null)
		{
			wnd.Paint -= session.OnPaint;
			wnd.Invalidate();
		}
		PtrArrayRemove((CPtrArray*)((long)n + 8), p);
		SessionRootDestruct((SessionRoot*)((long)p + 84));
		Marshal.FreeHGlobal((IntPtr)p);
	}

	// The PTZ speed of a camera: the host's setting PtzSpeed<n>, else the default.
	internal static int GetPtzSpeed(int nCamera)
	{
		string sSpeed = ConfigurationManager.AppSettings["PtzSpeed" + nCamera];
		return sSpeed != null ? int.Parse(sSpeed) : DefaultPtzSpeed;
	}

	// user32 is not there under Mono: the whole window is invalidated through Windows Forms.
	internal static int RedrawWindow(IntPtr hWnd, object lprcUpdate, object hrgnUpdate, uint flags)
	{
		Control wnd = Control.FromHandle(hWnd);
		if (wnd == null)
		{
			return 0;
		}
		wnd.Invalidate();
		return 1;
	}

	internal static unsafe int GetSessionId(IntPtr hwnd)
	{
		return GetSessionId((HWND__*)hwnd);
	}

	// MFC's CPtrArray members are not there under Mono: the list grows and shrinks here, in its
	// 64-bit layout (data pointer at +8, size at +16).
	internal static unsafe void PtrArrayAdd(CPtrArray* n, void* newElement)
	{
		int nSize = PtrArrayGetSize(n);
		IntPtr data = *(IntPtr*)((long)n + 8);
		IntPtr cb = (IntPtr)((nSize + 1) * sizeof(void*));
		*(IntPtr*)((long)n + 8) = data == IntPtr.Zero ? Marshal.AllocHGlobal(cb) : Marshal.ReAllocHGlobal(data, cb);
		*(long*)((long)n + 16) = nSize + 1;
		*PtrArrayIndex(n, nSize) = newElement;
	}

	internal static unsafe void PtrArrayRemove(CPtrArray* n, void* element)
	{
		int nSize = PtrArrayGetSize(n);
		for (int i = 0; i < nSize; i++)
		{
			if (*PtrArrayIndex(n, i) == element)
			{
				for (; i < nSize - 1; i++)
				{
					*PtrArrayIndex(n, i) = *PtrArrayIndex(n, i + 1);
				}
				*(long*)((long)n + 16) = nSize - 1;
				return;
			}
		}
	}
}
