global using RECT = tagRECT; // Win32's other name for the same rectangle
using System.Runtime.InteropServices;

// The native types that Module1 names, opaque as the mixed-mode DLL's native half lays them out
// (64-bit), sized to hold the offsets Module1 reads.

[StructLayout(LayoutKind.Sequential, Size = 48)] internal struct CMirasysDll { }   // +4 connection root, +8 control list
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CVideoDll { }
[StructLayout(LayoutKind.Sequential, Size = 88)] internal struct CVideoStreamCtrl { } // +32 window, +84 session root
[StructLayout(LayoutKind.Sequential, Size = 40)] internal struct CPtrArray { }     // +8 data, +16 size
[StructLayout(LayoutKind.Sequential, Size = 56)] internal struct CMapStringToString { }
[StructLayout(LayoutKind.Sequential, Size = 56)] internal struct CMapStringToPtr { }
[StructLayout(LayoutKind.Sequential, Size = 296)] internal struct CMapProfile { }  // +28 path
[StructLayout(LayoutKind.Sequential, Size = 64)] internal struct CWnd { }          // +32 window
[StructLayout(LayoutKind.Sequential, Size = 64)] internal struct CStatic { }
[StructLayout(LayoutKind.Sequential, Size = 112)] internal struct CPaintDC { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct CDC { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CRect { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CObject { }
[StructLayout(LayoutKind.Sequential, Size = 128)] internal struct CArchive { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct CDumpContext { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct CDataExchange { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct AFX_MSGMAP { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct HWND__ { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct HRGN__ { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct HINSTANCE__ { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _SYSTEMTIME { }
[StructLayout(LayoutKind.Sequential, Size = 36)] internal struct tm { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct hostent { }
[StructLayout(LayoutKind.Sequential, Size = 520)] internal struct fd_set { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct timeval { }
[StructLayout(LayoutKind.Sequential, Size = 408)] internal struct WSAData { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _CPING { }       // +0 library handle
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct SessionRoot { }    // GCHandle of a CameraSession
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ConnectionRoot { } // GCHandle of a DVRConnection

[StructLayout(LayoutKind.Sequential)]
internal struct tagRECT
{
    public int left;
    public int top;
    public int right;
    public int bottom;
}

[StructLayout(LayoutKind.Sequential, Size = 261)] internal struct PathBuffer { }  // a path buffer, StrCat's destination

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CSimpleStringT { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CStringT { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct IAtlStringMgr { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CTime { }

    // The OLE date (days since 1899-12-30) at +0, its status at +8.
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct COleDateTime
    {
        internal enum DateTimeStatus { valid = 0, invalid = 1, @null = 2 }
    }
}
