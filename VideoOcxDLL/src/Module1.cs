/*
 * Connects native video-control objects to a managed recorder SDK through static functions that
 * take a raw object pointer and read its fields at fixed byte offsets. A plugin object keeps a
 * GCHandle to its DVRConnection at offset 4 and a pointer array of stream controls at offset 8.
 * Each control's window handle at offset 32 is its session id, and a GCHandle at offset 84 holds
 * its CameraSession. Playback and PTZ calls turn a handle into a session by scanning that array,
 * then act on the session's streaming group or PTZ channel, tracing any NullReferenceException.
 * The CVideoDll functions at the end are defaults that do nothing and return 0, false or -1.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
	/// <summary>
	/// Each extern below binds an entry point in the MFC runtime, the C runtime, Winsock or a
	/// Windows system library; the ThisCall ones pass p0 as the native object the call acts on.
	/// </summary>
	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??1CVideoStreamCtrl@@MAE@XZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe sbyte SimpleStringGetAt(ATL.CSimpleStringT* p0, int p1);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??1CVideoStreamCtrl@@MAE@XZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool SimpleStringIsEmpty(ATL.CSimpleStringT* p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?Format@CString@@QBAXPBDZZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* StringFormat(ATL.CStringT* p0, sbyte* p1);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "strcpy_s", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void SimpleStringCopyChars(ATL.CSimpleStringT* p0, sbyte* p1, int p2, sbyte* p3, int p4);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?DestructElements@CString@@SAXPAPAD_J@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* StringConstruct(ATL.CStringT* p0, ATL.IAtlStringMgr* p1);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?GetMgrThreadState@AtlStrings@ATL@@YAPAUAtlStringMgrThreadState@12@XZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.IAtlStringMgr* StringGetManager(ATL.CStringT* p0);

	/// <summary>
	/// Appends the null-terminated p2 to the buffer p0, whose total size in bytes is p1; it returns
	/// 0 on success and an error code when the result would not fit.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "strcat_s", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int strcat_s(sbyte* p0, uint p1, sbyte* p2);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??YCString@@QAEAAV0@PADZZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* StringAssign(ATL.CStringT* p0, char* p1);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?InitHashTable@CMapStringToString@@QAEXIH@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void** MapPtrIndex(CMapStringToPtr* p0, sbyte* p1);

	/// <summary>
	/// Converts a local broken-down time to a 64-bit time value, or returns -1 when the time cannot
	/// be represented.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_mktime64", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe long _mktime64(tm* p0);

	/// <summary>
	/// Returns nonzero on success and 0 when the variant date cannot be converted;
	/// OleDateTimeGetAsSystemTime depends on that.
	/// </summary>
	[DllImport("oleaut32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "VariantTimeToSystemTime", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int VariantTimeToSystemTime(double p0, _SYSTEMTIME* p1);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??YCString@@QAEAAV0@PAD@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* StringAssign(ATL.CStringT* p0, ATL.CStringT* p1);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?InsertAt@CPtrArray@@QAEXHHH@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void PtrArraySetSize(CPtrArray* p0, int p1, int p2);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "raise", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern int raise(int p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "AfxMessageBox", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int AfxMessageBox(sbyte* p0, uint p1, uint p2);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??1CPtrArray@@UAE@XZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void PtrArrayDestruct(CPtrArray* p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??1CPtrArray@@UAE@XZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe CPtrArray* PtrArrayConstruct(CPtrArray* p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?SetAtGrow@CPtrArray@@QAEXHPAX@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void PtrArrayRemoveAt(CPtrArray* p0, int p1, int p2);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "AfxThrowInvalidArgException", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern void AfxThrowInvalidArgException();

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?InsertAt@CPtrArray@@QAEXHPAX@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void PtrArrayInsertAt(CPtrArray* p0, int p1, void* p2);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??1CPaintDC@@UAE@XZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void PaintDCDestruct(CPaintDC* p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??0CPaintDC@@QAE@PAVCWnd@@@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe CPaintDC* PaintDCConstruct(CPaintDC* p0, CWnd* p1);

	/// <summary>
	/// Returns nonzero when the timer with that id was found and destroyed on the window.
	/// </summary>
	[DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "KillTimer", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int KillTimer(HWND__* p0, uint p1);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?UpdateWindow@CWnd@@QAEHXZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int WndDefault(CWnd* p0);

	[DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetClientRect", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetClientRect(HWND__* p0, tagRECT* p1);

	[DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "InvalidateRect", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int InvalidateRect(HWND__* p0, tagRECT* p1, int p2);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?SetTimer@CWnd@@QAEIIIP6AXPAV1@III@Z@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int WndAttach(CWnd* p0, HWND__* p1);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??Y@YGAAVCString@@AAV0@PBD@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* StringConstruct(ATL.CStringT* p0, ATL.CStringT* p1);

	/// <summary>
	/// The version APIs are used in order: GetFileVersionInfoSizeA gives the buffer size,
	/// GetFileVersionInfoA fills a buffer of that size, and VerQueryValueA reads a value out of it.
	/// </summary>
	[DllImport("version.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "VerQueryValueA", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int VerQueryValueA(void* p0, sbyte* p1, void** p2, uint* p3);

	[DllImport("version.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetFileVersionInfoA", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetFileVersionInfoA(sbyte* p0, uint p1, uint p2, void* p3);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "new", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* NewArray(uint p0);

	[DllImport("version.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetFileVersionInfoSizeA", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint GetFileVersionInfoSizeA(sbyte* p0, uint* p1);

	/// <summary>
	/// Allocate wraps this operator-new binding.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "new", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* @new(uint p0);

	/// <summary>
	/// p3 holds RDW_ flags; MirasysPtzGotoPreset passes 1, which is RDW_INVALIDATE.
	/// </summary>
	[DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "RedrawWindow", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RedrawWindow(HWND__* p0, tagRECT* p1, HRGN__* p2, uint p3);

	/// <summary>
	/// Blocks the calling thread for p0 milliseconds.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "Sleep", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern void Sleep(uint p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?Lookup@CMapStringToString@@QBEHPBDAAVCString@@@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int MapStringLookup(CMapStringToString* p0, sbyte* p1, ATL.CStringT* p2);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "atoi", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int atoi(sbyte* p0);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "isdigit", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern int isdigit(int p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??YCString@@QAEAAV0@PBD@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* StringConstruct(ATL.CStringT* p0, sbyte* p1);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?AllocBuffer@CString@@QBEPADH@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe sbyte* SimpleStringGetString(ATL.CSimpleStringT* p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?GetLength@CString@@QBEHXZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int SimpleStringGetLength(ATL.CSimpleStringT* p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?GetBuffer@CString@@QAEPADH@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe sbyte* SimpleStringGetBuffer(ATL.CSimpleStringT* p0, int p1);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "strlen", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int StringLength(sbyte* p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??YCString@@QAEAAV0@PBD@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* StringAssign(ATL.CStringT* p0, sbyte* p1);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?LookupAndRemove@CMapStringToString@@QAEHPBDAAVCString@@@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* MapStringIndex(CMapStringToString* p0, sbyte* p1);

	/// <summary>
	/// Arguments are section, key, default, destination buffer, buffer size and file; it returns
	/// the count of characters copied, not counting the terminator.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetPrivateProfileStringA", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint GetPrivateProfileStringA(sbyte* p0, sbyte* p1, sbyte* p2, sbyte* p3, uint p4, sbyte* p5);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "strcmp", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int strcmp(sbyte* p0, sbyte* p1);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "AfxThrowMemoryException", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern void AfxThrowMemoryException();

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "AfxThrowOleException", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern void AfxThrowOleException(int p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??YCString@@QAEAAV0@PBD@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CSimpleStringT* SimpleStringConstruct(ATL.CSimpleStringT* p0, ATL.IAtlStringMgr* p1);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "AfxGetStringManager", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.IAtlStringMgr* AfxGetStringManager();

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?GetPointer@CPtrArray@@QBEQAPAXXZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* StringConstruct(ATL.CStringT* p0);

	/// <summary>
	/// Fills p0 with section names, each ended by a null character, with an extra null after the
	/// last one.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetPrivateProfileSectionNamesA", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint GetPrivateProfileSectionNamesA(sbyte* p0, uint p1, sbyte* p2);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?RemoveAll@CMapStringToString@@QAEXXZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void MapStringRemoveAll(CMapStringToString* p0);

	/// <summary>
	/// A null key removes the whole section and a null value removes the key.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "WritePrivateProfileStringA", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int WritePrivateProfileStringA(sbyte* p0, sbyte* p1, sbyte* p2, sbyte* p3);

	/// <summary>
	/// Returns 0 when the path can be accessed in mode p1 and -1 when it cannot; mode 0 checks only
	/// that it exists.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_access", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int _access(sbyte* p0, int p1);

	/// <summary>
	/// Returns the length written, or the size needed when p0 is too small.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetCurrentDirectoryA", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint GetCurrentDirectoryA(uint p0, sbyte* p1);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?GetStartPosition@CMapStringToString@@QBEJXZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe CMapStringToString* MapStringConstruct(CMapStringToString* p0, int p1);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?RemoveAll@CMapStringToString@@QAEXXZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void MapStringDestruct(CMapStringToString* p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??1CString@@QAE@XZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void SimpleStringDestruct(ATL.CSimpleStringT* p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??1CString@@QAE@XZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void StringDestruct(ATL.CStringT* p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?GetSafeHwnd@CWnd@@QBEPAUHWND__@@XZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe HWND__* WndGetSafeHwnd(CWnd* p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?GetDlgItem@CWnd@@QBEPAV1@H@Z", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe CWnd* WndGetParent(CWnd* p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?RestoreAlpha@CStatic@@IAEXXZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void WndRestore(CWnd* p0);

	[DllImport("mfc140.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?OnPaint@CStatic@@IAEXXZ", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void StaticOnPaint(CStatic* p0);

	/// <summary>
	/// p1 of 0 disables and nonzero enables; the return value tells whether the window was disabled
	/// before the call.
	/// </summary>
	[DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "EnableWindow", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int EnableWindow(HWND__* p0, int p1);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "delete", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void DeleteArray(void* p0);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "delete", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void delete(void* p0);

	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetLastError", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern void SetLastError(uint p0);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "memset", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* memset(void* p0, int p1, uint p2);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "memcpy", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* memcpy(void* p0, void* p1, uint p2);

	/// <summary>
	/// Returns null when the name cannot be resolved.
	/// </summary>
	[DllImport("ws2_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "gethostbyname", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe hostent* gethostbyname(sbyte* p0);

	/// <summary>
	/// Returns INADDR_NONE when the text is not a dotted address.
	/// </summary>
	[DllImport("ws2_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "inet_addr", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint inet_addr(sbyte* p0);

	/// <summary>
	/// Winsock ignores p0; the result is the count of ready sockets, 0 on timeout, or SOCKET_ERROR.
	/// </summary>
	[DllImport("ws2_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "select", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int select(int p0, fd_set* p1, fd_set* p2, fd_set* p3, timeval* p4);

	/// <summary>
	/// Returns null when the library cannot be loaded.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "LoadLibraryA", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe HINSTANCE__* LoadLibraryA(sbyte* p0);

	/// <summary>
	/// Returns 0 on success; each successful call must later be matched by one WSACleanup, which
	/// PingDestruct makes.
	/// </summary>
	[DllImport("ws2_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "WSAStartup", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int WSAStartup(ushort p0, WSAData* p1);

	[DllImport("ws2_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "WSACleanup", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern int WSACleanup();

	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "FreeLibrary", SetLastError = true), MethodImpl(MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe int FreeLibrary(HINSTANCE__* p0);

	/// <summary>
	/// Returns n unchanged; nothing is read from p.
	/// </summary>
	internal static unsafe CVideoDll* VideoDllAssign(CVideoDll* n, CVideoDll* p)
	{
		CVideoDll* s = n;
		return s;
	}

	/// <summary>
	/// The session id is the window handle value narrowed to int, so only its low 32 bits are kept.
	/// </summary>
	internal static unsafe int GetSessionId(HWND__* hwnd)
	{
		int n = (int)hwnd;
		return n;
	}

	/// <summary>
	/// Reads the window handle stored at byte offset 32 of the control, the same slot the Wnd
	/// helpers below use.
	/// </summary>
	internal static unsafe int VideoStreamCtrlGetSessionId(CVideoStreamCtrl* n)
	{
		return GetSessionId(*(HWND__**)((long)n + 32));
	}

	/// <summary>
	/// Returns the CameraSession held by the GCHandle at offset 84; this is null until
	/// SessionRootAssign has set a target.
	/// </summary>
	internal static unsafe CameraSession VideoStreamCtrlGetSession(CVideoStreamCtrl* n)
	{
		return SessionRootValue((SessionRoot*)((long)n + 84));
	}

	/// <summary>
	/// Passes the connection settings to the DVRConnection held at offset 4; the string pointers go
	/// through as IntPtr, and the connection reads them itself.
	/// </summary>
	internal static unsafe void MirasysInit(CMirasysDll* n, sbyte* pszIPAddress, sbyte* pszUserName, sbyte* pszPassword, int nPort)
	{
		ConnectionRootGet((ConnectionRoot*)((long)n + 4)).Init((IntPtr)pszIPAddress, (IntPtr)pszUserName, (IntPtr)pszPassword, nPort);
	}

	/// <summary>
	/// Asks the connection for its camera count only while it reports online; when offline the
	/// result is 99, not 0.
	/// </summary>
	internal static unsafe int MirasysGetMaxCamera(CMirasysDll* n)
	{
		int result;
		if (ConnectionRootGet((ConnectionRoot*)((long)n + 4)).IsOnline())
		{
			result = ConnectionRootGet((ConnectionRoot*)((long)n + 4)).GetMaxCamera();
		}
		else
		{
			result = 99;
		}
		return result;
	}

	/// <summary>
	/// Live and playback sessions close the same way, keyed by the handle alone.
	/// </summary>
	internal static unsafe void MirasysCloseLiveSession(CMirasysDll* n, int hSession)
	{
		MirasysCloseSession(n, hSession);
	}

	/// <summary>
	/// Turns the live handle into its session and calls the CameraSession overload; an unmatched
	/// handle passes null, whose use there is caught and traced.
	/// </summary>
	internal static unsafe void MirasysPtzGotoPreset(CMirasysDll* n, int hLiveSession, int nPreset)
	{
		MirasysPtzGotoPreset(n, MirasysGetSession(n, hLiveSession), nPreset);
	}

	internal static unsafe void MirasysClosePlaybackSession(CMirasysDll* n, int hPlayBackSession)
	{
		MirasysCloseSession(n, hPlayBackSession);
	}

	/// <summary>
	/// The string map sits at the start of the profile object, so the map destructor runs on the
	/// same address.
	/// </summary>
	internal static unsafe void MapProfileDestruct(CMapProfile* n)
	{
		MapStringDestruct((CMapStringToString*)n);
	}

	/// <summary>
	/// The path is stored inline at byte offset 28; the caller gets a pointer into the object, not
	/// a copy.
	/// </summary>
	internal static unsafe sbyte* MapProfileGetPath(CMapProfile* n)
	{
		return (sbyte*)((long)n + 28);
	}

	/// <summary>
	/// Every instance returns the same static message map.
	/// </summary>
	internal static unsafe AFX_MSGMAP* VideoStreamCtrlGetMessageMap(CVideoStreamCtrl* n)
	{
		return VideoStreamCtrlGetThisMessageMap();
	}

	/// <summary>
	/// Returning nonzero reports the background as erased, so no erase happens and painting covers
	/// the whole client area.
	/// </summary>
	internal static unsafe int VideoStreamCtrlOnEraseBkgnd(CVideoStreamCtrl* n, CDC* dc)
	{
		int p = 1;
		return p;
	}

	/// <summary>
	/// Only timer id 1 is killed, on the control's own window handle.
	/// </summary>
	internal static unsafe void VideoStreamCtrlStopTimer(CVideoStreamCtrl* n)
	{
		WndKillTimer((CWnd*)n, 1u);
	}

	internal static unsafe void VideoStreamCtrlResize(CVideoStreamCtrl* n, tagRECT* pRect)
	{
		// Width is right minus left (offsets 8 and 0) and height is bottom minus top (offsets 12
		// and 4); a rect {10, 20, 110, 70} gives 100 by 50.
		System.Drawing.Size size = new System.Drawing.Size(*(int*)((long)pRect + 8) - *(int*)pRect, *(int*)((long)pRect + 12) - *(int*)((long)pRect + 4));
		// No catch here, so a control whose session slot has no target throws
		// NullReferenceException to the caller.
		SessionRootDereference((SessionRoot*)((long)n + 84)).Refresh(size);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool MirasysIsPtz(CMirasysDll* n, int hLiveSession, int nCamera)
	{
		// A camera counts as PTZ only when its node type is PTZ_CAMERA; nCamera is not used, and the live
		// session handle alone decides. An unknown handle makes the lookup return null and this
		// line throws NullReferenceException.
		return MirasysGetSession(n, hLiveSession).m__camera.NodeType == Mirasys.Clients.Gateway.SDK.Recorder.NodeType.PTZ_CAMERA;
	}

	internal static unsafe void MirasysResizeLiveSession(CMirasysDll* n, int hLiveSession, tagRECT* pRect)
	{
		// Takes the first control whose window-handle id matches the live handle.
		CVideoStreamCtrl* p = MirasysFindControl(n, hLiveSession);
		VideoStreamCtrlResize(p, pRect);
	}

	/// <summary>
	/// Scans the control array at offset 8 in order and returns the first control whose id matches,
	/// so with duplicate ids the earlier entry wins; null when none match.
	/// </summary>
	internal static unsafe CVideoStreamCtrl* MirasysFindControl(CMirasysDll* n, int nSessionId)
	{
		for (int i = 0; i < PtrArrayGetSize((CPtrArray*)((long)n + 8)); i++)
		{
			if (VideoStreamCtrlGetSessionId(*(CVideoStreamCtrl**)PtrArrayIndex((CPtrArray*)((long)n + 8), i)) == nSessionId)
			{
				return *(CVideoStreamCtrl**)PtrArrayIndex((CPtrArray*)((long)n + 8), i);
			}
		}
		return null;
	}

	/// <summary>
	/// Same scan as MirasysFindControl, but returns the control's session; null when no id matches,
	/// or when the matching control has no session assigned.
	/// </summary>
	internal static unsafe CameraSession MirasysGetSession(CMirasysDll* n, int nSessionId)
	{
		for (int i = 0; i < PtrArrayGetSize((CPtrArray*)((long)n + 8)); i++)
		{
			if (VideoStreamCtrlGetSessionId(*(CVideoStreamCtrl**)PtrArrayIndex((CPtrArray*)((long)n + 8), i)) == nSessionId)
			{
				return VideoStreamCtrlGetSession(*(CVideoStreamCtrl**)PtrArrayIndex((CPtrArray*)((long)n + 8), i));
			}
		}
		return null;
	}

	/// <summary>
	/// Matches on camera number instead of handle. A control without a session makes m_nCamera
	/// throw; the catch traces it and the scan ends there with null, even if a later control would
	/// have matched.
	/// </summary>
	internal static unsafe CameraSession MirasysGetSessionByCamera(CMirasysDll* n, int nCamera)
	{
		try
		{
			for (int i = 0; i < PtrArrayGetSize((CPtrArray*)((long)n + 8)); i++)
			{
				if (VideoStreamCtrlGetSession(*(CVideoStreamCtrl**)PtrArrayIndex((CPtrArray*)((long)n + 8), i)).m_nCamera == nCamera)
				{
					return VideoStreamCtrlGetSession(*(CVideoStreamCtrl**)PtrArrayIndex((CPtrArray*)((long)n + 8), i));
				}
			}
		}
		catch (NullReferenceException ex)
		{
			System.Diagnostics.Trace.WriteLine(ex.ToString() + " in" + "CMirasysDll::GetSessionByCamera");
		}
		return null;
	}

	/// <summary>
	/// _session is set from the lookup before the group type is checked, so callers get the session
	/// even for a live group; MirasysPlaybackStep uses that.
	/// </summary>
	internal static unsafe Mirasys.Clients.Gateway.SDK.Recorder.VideoPlaybackGroup MirasysGetPlaybackGroup(CMirasysDll* n, int nSessionId, ref CameraSession _session)
	{
		_session = MirasysGetSession(n, nSessionId);
		if (_session != null)
		{
			Mirasys.Clients.Gateway.SDK.Recorder.VideoStreamingGroup group = _session.m__group;
			// Only a playback group is returned. Live groups yield null, so
			// every playback call on a live handle returns without acting.
			if (group.StreamingGroupType == Mirasys.Clients.Gateway.SDK.Recorder.StreamingGroupType.VIDEO_PLAYBACK_GROUP)
			{
				return (Mirasys.Clients.Gateway.SDK.Recorder.VideoPlaybackGroup)group;
			}
		}
		return null;
	}

	/// <summary>
	/// nCap is shifted down by 2 before the switch. nCap 2, 4, 6 and 7 give 1, nCap 3 gives 16, and
	/// every other value, including anything below 2, gives 0; for example, nCap 3 becomes 1 and
	/// returns 16.
	/// </summary>
	internal static unsafe int MirasysGetCapability(CMirasysDll* n, int nCap)
	{
		int result;
		int s = nCap;
		s = s - 2;
		switch (s)
		{
			case 0:
			case 2:
			case 4:
			case 5:
				result = 1;
				break;
			case 1:
				result = 16;
				break;
			default:
				result = 0;
				break;
		}
		return result;
	}

	/// <summary>
	/// Sets the direction to forward (1) and resets the speed level, the state that
	/// MirasysPlaybackSpeed reads later.
	/// </summary>
	internal static unsafe void MirasysPlaybackPlay(CMirasysDll* n, int hPlayBackSession)
	{
		CameraSession session = null;
		Mirasys.Clients.Gateway.SDK.Recorder.VideoPlaybackGroup group = MirasysGetPlaybackGroup(n, hPlayBackSession, ref session);
		if (group == null)
		{
			return;
		}
		session.m_nPlaybackForward = 1;
		session.m_nPlaybackSpeed = 0;
		group.Play();
	}

	/// <summary>
	/// Direction 0 makes later speed calls return early until Play or Rewind sets a direction
	/// again.
	/// </summary>
	internal static unsafe void MirasysPlaybackStop(CMirasysDll* n, int hPlayBackSession)
	{
		CameraSession session = null;
		Mirasys.Clients.Gateway.SDK.Recorder.VideoPlaybackGroup group = MirasysGetPlaybackGroup(n, hPlayBackSession, ref session);
		if (group == null)
		{
			return;
		}
		session.m_nPlaybackForward = 0;
		session.m_nPlaybackSpeed = 0;
		group.Stop();
	}

	/// <summary>
	/// Direction -1 with speed level 0, so the next speed-up calls Rewind(1).
	/// </summary>
	internal static unsafe void MirasysPlaybackRewind(CMirasysDll* n, int hPlayBackSession)
	{
		CameraSession session = null;
		Mirasys.Clients.Gateway.SDK.Recorder.VideoPlaybackGroup group = MirasysGetPlaybackGroup(n, hPlayBackSession, ref session);
		if (group == null)
		{
			return;
		}
		session.m_nPlaybackForward = -1;
		session.m_nPlaybackSpeed = 0;
		group.Rewind(0);
	}

	/// <summary>
	/// Each call moves the speed level by one step; only the sign of nSpeed counts, and nSpeed 0
	/// does nothing. Starting from Play (direction 1, level 0), two calls with nSpeed 5 give
	/// Forward(2), then one with -1 gives Forward(1).
	/// </summary>
	internal static unsafe void MirasysPlaybackSpeed(CMirasysDll* n, int hPlayBackSession, int nSpeed)
	{
		CameraSession session = null;
		Mirasys.Clients.Gateway.SDK.Recorder.VideoPlaybackGroup group = MirasysGetPlaybackGroup(n, hPlayBackSession, ref session);
		if (group == null)
		{
			return;
		}
		// A stopped or stepping session has direction 0 and keeps its speed level.
		if (session.m_nPlaybackForward == 0)
		{
			return;
		}
		bool changed = false;
		// The level has no upper bound here and never goes below 0; a decrease at level 0 changes
		// nothing and sends no command.
		if (nSpeed > 0)
		{
			session.m_nPlaybackSpeed = session.m_nPlaybackSpeed + 1;
			changed = true;
		}
		else if (nSpeed < 0 && session.m_nPlaybackSpeed > 0)
		{
			session.m_nPlaybackSpeed = session.m_nPlaybackSpeed - 1;
			changed = true;
		}
		if (!changed)
		{
			return;
		}
		// The saved direction chooses between forward and rewind at the new level.
		if (session.m_nPlaybackForward > 0)
		{
			group.Forward(session.m_nPlaybackSpeed);
		}
		else
		{
			group.Rewind(session.m_nPlaybackSpeed);
		}
	}

	/// <summary>
	/// Stepping sets direction 0, which pauses speed changes; this happens before the group check,
	/// so it applies to a live session too.
	/// </summary>
	internal static unsafe void MirasysPlaybackStep(CMirasysDll* n, int hPlayBackSession, int nOffset)
	{
		CameraSession session = null;
		Mirasys.Clients.Gateway.SDK.Recorder.VideoPlaybackGroup group = MirasysGetPlaybackGroup(n, hPlayBackSession, ref session);
		if (session != null)
		{
			session.m_nPlaybackForward = 0;
		}
		if (group == null)
		{
			return;
		}
		// Only offsets -1 and 1 move a frame; any other value leaves the group as it is.
		if (nOffset == -1)
		{
			group.PreviousFrame();
		}
		else if (nOffset == 1)
		{
			group.NextFrame();
		}
	}

	/// <summary>
	/// Opens the session's PTZ channel on the gateway connection; the result is false on every
	/// path.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool MirasysPtzOpen(CMirasysDll* n, int hLiveSession)
	{
		try
		{
			MirasysGetSession(n, hLiveSession).PTZ_GetChannel(ConnectionRootGet((ConnectionRoot*)((long)n + 4)).GetGwConnection());
		}
		catch (NullReferenceException ex)
		{
			System.Diagnostics.Trace.WriteLine(ex.ToString() + " in" + "CMirasysDll::PTZ_Open");
		}
		bool result = false;
		return result;
	}

	/// <summary>
	/// An unmatched handle gives a null session; the resulting NullReferenceException is traced,
	/// not thrown.
	/// </summary>
	internal static unsafe void MirasysPtzClose(CMirasysDll* n, int hLiveSession)
	{
		try
		{
			MirasysGetSession(n, hLiveSession).PTZ_Close();
		}
		catch (NullReferenceException ex)
		{
			System.Diagnostics.Trace.WriteLine(ex.ToString() + " in" + "CMirasysDll::PTZ_Close");
		}
	}

	/// <summary>
	/// Gets the session's PTZ channel from the gateway connection and stops its motion.
	/// </summary>
	internal static unsafe void MirasysPtzStopMove(CMirasysDll* n, int hLiveSession)
	{
		try
		{
			MirasysGetSession(n, hLiveSession).PTZ_GetChannel(ConnectionRootGet((ConnectionRoot*)((long)n + 4)).GetGwConnection()).Stop();
		}
		catch (NullReferenceException ex)
		{
			System.Diagnostics.Trace.WriteLine(ex.ToString() + " in" + "CMirasysDll::PTZ_StopMove");
		}
	}

	internal static unsafe void MirasysPtzZoom(CMirasysDll* n, int hLiveSession, [MarshalAs(UnmanagedType.U1)] bool bZoom)
	{
		// session is declared outside the try so that every branch inside it can use the session
		// looked up once.
		CameraSession session = null;
		try
		{
			session = MirasysGetSession(n, hLiveSession);
			if (bZoom)
			{
				// Every PTZ command passes GetPtzSpeed(session.m_nCamera) as its second argument,
				// always worked out from the session's camera number.
				session.PTZ_GetChannel(ConnectionRootGet((ConnectionRoot*)((long)n + 4)).GetGwConnection()).ZoomIn(GetPtzSpeed(session.m_nCamera));
			}
			else
			{
				session.PTZ_GetChannel(ConnectionRootGet((ConnectionRoot*)((long)n + 4)).GetGwConnection()).ZoomOut(GetPtzSpeed(session.m_nCamera));
			}
		}
		catch (NullReferenceException ex)
		{
			System.Diagnostics.Trace.WriteLine(ex.ToString() + " in" + "CMirasysDll::PTZ_Zoom");
		}
	}

	internal static unsafe void MirasysPtzFocus(CMirasysDll* n, int hLiveSession, [MarshalAs(UnmanagedType.U1)] bool bFar)
	{
		CameraSession session = null;
		try
		{
			session = MirasysGetSession(n, hLiveSession);
			if (bFar)
			{
				session.PTZ_GetChannel(ConnectionRootGet((ConnectionRoot*)((long)n + 4)).GetGwConnection()).FocusFar(GetPtzSpeed(session.m_nCamera));
			}
			else
			{
				session.PTZ_GetChannel(ConnectionRootGet((ConnectionRoot*)((long)n + 4)).GetGwConnection()).FocusNear(GetPtzSpeed(session.m_nCamera));
			}
		}
		catch (NullReferenceException ex)
		{
			System.Diagnostics.Trace.WriteLine(ex.ToString() + " in" + "CMirasysDll::PTZ_Focus");
		}
	}

	/// <summary>
	/// cMode 0 stops; 1, 2, 4 and 8 each pick one motion direction. Every other value, including a
	/// combination such as 5, matches no case and sends nothing.
	/// </summary>
	internal static unsafe void MirasysPtzMove(CMirasysDll* n, int hLiveSession, byte cMode)
	{
		CameraSession session = null;
		try
		{
			session = MirasysGetSession(n, hLiveSession);
			switch (cMode)
			{
				case 0:
					session.PTZ_GetChannel(ConnectionRootGet((ConnectionRoot*)((long)n + 4)).GetGwConnection()).Stop();
					break;
				case 1:
					session.PTZ_GetChannel(ConnectionRootGet((ConnectionRoot*)((long)n + 4)).GetGwConnection()).Move((Mirasys.Clients.Gateway.SDK.Recorder.MotionDirection)2, GetPtzSpeed(session.m_nCamera));
					break;
				case 2:
					session.PTZ_GetChannel(ConnectionRootGet((ConnectionRoot*)((long)n + 4)).GetGwConnection()).Move((Mirasys.Clients.Gateway.SDK.Recorder.MotionDirection)3, GetPtzSpeed(session.m_nCamera));
					break;
				case 4:
					session.PTZ_GetChannel(ConnectionRootGet((ConnectionRoot*)((long)n + 4)).GetGwConnection()).Move((Mirasys.Clients.Gateway.SDK.Recorder.MotionDirection)0, GetPtzSpeed(session.m_nCamera));
					break;
				case 8:
					session.PTZ_GetChannel(ConnectionRootGet((ConnectionRoot*)((long)n + 4)).GetGwConnection()).Move((Mirasys.Clients.Gateway.SDK.Recorder.MotionDirection)1, GetPtzSpeed(session.m_nCamera));
					break;
			}
		}
		catch (NullReferenceException ex)
		{
			System.Diagnostics.Trace.WriteLine(ex.ToString() + " in" + "CMirasysDll::PTZ_Move");
		}
	}

	/// <summary>
	/// The preset number is looked up as a name first; when no preset has that number, nothing is
	/// sent and the progress text stays the same.
	/// </summary>
	internal static unsafe void MirasysPtzGotoPreset(CMirasysDll* n, CameraSession _session, int nPreset)
	{
		string presetName = null;
		try
		{
			presetName = MirasysGetPresetName(n, _session.m__camera, nPreset);
			if (presetName != null)
			{
				_session.PTZ_GetChannel(ConnectionRootGet((ConnectionRoot*)((long)n + 4)).GetGwConnection()).Preset(presetName);
				// The progress text is set after the command is sent, and the redraw that follows
				// makes the window paint it.
				_session.m__sActionInProgress = "Loading " + presetName + " ...";
				RedrawWindow(_session.m_hwnd, null, null, 1u);
			}
		}
		catch (NullReferenceException ex)
		{
			System.Diagnostics.Trace.WriteLine(ex.ToString() + " in" + "CMirasysDll::PTZ_GotoPreset");
		}
	}

	/// <summary>
	/// nPreset is zero-based here: both branches add 1 before the lookup, so nPreset 0 asks for the
	/// preset numbered 1. A camera with an open session reuses that session's channel.
	/// </summary>
	internal static unsafe void MirasysPtzGotoCameraPreset(CMirasysDll* n, int nCamera, int nPreset)
	{
		CameraSession session = MirasysGetSessionByCamera(n, nCamera);
		if (session == null)
		{
			try
			{
				Mirasys.Clients.Gateway.SDK.Recorder.CameraNode camera = ConnectionRootGet((ConnectionRoot*)((long)n + 4)).GetCameraNode(nCamera);
				if (camera != null)
				{
					// A non-PTZ camera gets no name, because MirasysGetPresetName catches the
					// failed cast, so the channel is only created for PTZ nodes.
					string presetName = MirasysGetPresetName(n, camera, nPreset + 1);
					if (presetName != null)
					{
						// A PTZ channel is made directly from the recorder service because no open
						// session holds one for this camera.
						Mirasys.Clients.Gateway.SDK.Recorder.PtzCameraChannel channel = ConnectionRootGet((ConnectionRoot*)((long)n + 4)).GetGwConnection().SessionContext.RecorderService.CreatePtzCameraChannel((Mirasys.Clients.Gateway.SDK.Recorder.PtzCameraNode)camera);
						channel.Preset(presetName);
					}
				}
				else
				{
					System.Diagnostics.Trace.WriteLine("CMirasysDll::PTZ_GotoCameraPreset" + ":Camera " + nCamera + " not found.");
				}
			}
			catch (NullReferenceException ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString() + " in" + "CMirasysDll::PTZ_GotoCameraPreset");
			}
		}
		else
		{
			MirasysPtzGotoPreset(n, session, nPreset + 1);
		}
	}

	/// <summary>
	/// Takes the first run of digits that has a non-word character or the start or end of the text
	/// on each side. "Preset 3" gives 3 and "Door-12" gives 12, but "Preset3" gives -1, because the
	/// digit follows a letter.
	/// </summary>
	internal static unsafe int MirasysGetPresetNumber(CMirasysDll* n, string sPresetName)
	{
		System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("(?:^|\\W)(\\d+)(?:\\W|$)");
		System.Text.RegularExpressions.Match match = regex.Match(sPresetName);
		if (match.Success)
		{
			try
			{
				// The pattern has only one capturing group, so this checks group 1, which is set
				// whenever the match succeeds.
				for (int i = 1; i < match.Groups.Count; i++)
				{
					if (match.Groups[i].Success)
					{
						return int.Parse(match.Groups[i].ToString());
					}
				}
			}
			catch (FormatException ex)
			{
				System.Diagnostics.Trace.Write(ex.ToString());
				return -1;
			}
		}
		// Names with no standalone number also return -1, which never equals a valid preset
		// number.
		System.Diagnostics.Trace.Write("Mirasys preset " + sPresetName + " has no number.");
		return -1;
	}

	/// <summary>
	/// Finds the preset whose number, parsed from its name, equals nPreset. The name at position
	/// nPreset-1 is tried first; then the others are scanned in order.
	/// </summary>
	internal static unsafe string MirasysGetPresetName(CMirasysDll* n, Mirasys.Clients.Gateway.SDK.Recorder.CameraNode _camera, int nPreset)
	{
		try
		{
			// A camera that is not a PTZ node gives null here, so the catch below traces it.
			System.Collections.Generic.IList<string> presets = (_camera as Mirasys.Clients.Gateway.SDK.Recorder.PtzCameraNode).Presets;
			if (nPreset <= 0)
			{
				return null;
			}
			// With presets "Home 1", "Gate 3", "Dock 2" and nPreset 2, position 1 holds "Gate 3",
			// so this test fails and the scan below finds "Dock 2".
			if (nPreset <= presets.Count && MirasysGetPresetNumber(n, presets[nPreset - 1]) == nPreset)
			{
				return presets[nPreset - 1];
			}
			for (int i = 0; i < presets.Count; i++)
			{
				// The slot already tested above is skipped.
				if (i == nPreset - 1)
				{
					continue;
				}
				if (MirasysGetPresetNumber(n, presets[i]) == nPreset)
				{
					return presets[i];
				}
			}
		}
		catch (NullReferenceException ex)
		{
			System.Diagnostics.Trace.WriteLine(ex.ToString() + " in" + "CMirasysDll::PTZ_GetPresetName");
		}
		return null;
	}

	/// <summary>
	/// Allocates a normal GCHandle with no target and stores its value in the first four bytes of
	/// the slot; Assign sets the target later, and Destruct must free it once.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe SessionRoot* SessionRootConstruct(SessionRoot* n)
	{
		var p = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
		*(int*)n = (int)p;
		return n;
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void SessionRootDestruct(SessionRoot* n)
	{
		// Freeing clears the slot to 0; a second destruct, or any read after this, turns 0 back
		// into a GCHandle and throws InvalidOperationException.
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)n);
		gCHandle.Free();
		*(int*)n = 0;
	}

	/// <summary>
	/// Replaces the handle's target in place; the handle value in the slot stays the same, so the
	/// owning control needs no update.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe SessionRoot* SessionRootAssign(SessionRoot* n, CameraSession t)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)n);
		gCHandle.Target = t;
		return n;
	}

	/// <summary>
	/// SessionRootValue and SessionRootDereference do the same thing: both return the handle's
	/// target, which is null before any Assign.
	/// </summary>
	internal static unsafe CameraSession SessionRootValue(SessionRoot* n)
	{
		CameraSession p;
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)n);
		p = (CameraSession)gCHandle.Target;
		return p;
	}

	internal static unsafe CameraSession SessionRootDereference(SessionRoot* n)
	{
		CameraSession p;
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)n);
		p = (CameraSession)gCHandle.Target;
		return p;
	}

	/// <summary>
	/// Same pattern as SessionRootConstruct, for the connection slot that the plugin's Mirasys
	/// functions read at offset 4.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe ConnectionRoot* ConnectionRootConstruct(ConnectionRoot* n)
	{
		var p = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
		*(int*)n = (int)p;
		return n;
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void ConnectionRootDestruct(ConnectionRoot* n)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)n);
		gCHandle.Free();
		*(int*)n = 0;
	}

	/// <summary>
	/// Every later ConnectionRootGet returns the DVRConnection set here.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe ConnectionRoot* ConnectionRootAssign(ConnectionRoot* n, DVRConnection t)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)n);
		gCHandle.Target = t;
		return n;
	}

	internal static unsafe DVRConnection ConnectionRootGet(ConnectionRoot* n)
	{
		DVRConnection p;
		GCHandle gCHandle = (GCHandle)new IntPtr(*(int*)n);
		p = (DVRConnection)gCHandle.Target;
		return p;
	}

	/// <summary>
	/// The destination is treated as a 261-byte buffer; the result is strcat_s's error code, 0 on
	/// success.
	/// </summary>
	internal static unsafe int StrCat(PathBuffer* _Dest, sbyte* _Source)
	{
		int n = strcat_s((sbyte*)_Dest, 261u, _Source);
		return n;
	}

	/// <summary>
	/// MapPtrIndex returns the address of the value slot for key, and the new value is written
	/// through it.
	/// </summary>
	internal static unsafe void MapPtrSetAt(CMapStringToPtr* n, sbyte* key, void* newValue)
	{
		*MapPtrIndex(n, key) = newValue;
	}

	/// <summary>
	/// A CTime here is just the 64-bit time value at offset 0.
	/// </summary>
	internal static unsafe ATL.CTime* TimeConstruct(ATL.CTime* n, long time)
	{
		*(long*)n = time;
		return n;
	}

	internal static unsafe long TimeGetTime(ATL.CTime* n)
	{
		long p = *(long*)n;
		return p;
	}

	internal static unsafe ATL.COleDateTime.DateTimeStatus OleDateTimeGetStatus(ATL.COleDateTime* n)
	{
		// The status int sits at offset 8, after the 8-byte date value.
		return (ATL.COleDateTime.DateTimeStatus)(*(int*)((long)n + 8));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool OleDateTimeGetAsSystemTime(ATL.COleDateTime* n, _SYSTEMTIME* sysTime)
	{
		// The && stops at an invalid status, so conversion is tried only for a valid date; the
		// result is true only when both checks pass.
		bool result = OleDateTimeGetStatus(n) == ATL.COleDateTime.DateTimeStatus.valid && VariantTimeToSystemTime(*(double*)n, sysTime) != 0;
		return result;
	}

	internal static unsafe void PtrArrayRemoveAll(CPtrArray* n)
	{
		PtrArraySetSize(n, 0, -1);
	}

	internal static unsafe void** PtrArrayElementAt(CPtrArray* n, int nIndex)
	{
		// Index must be in [0, size); the size is at offset 16 and the data pointer at offset 8,
		// with pointer-sized slots (64-bit layout). Out of range throws through MFC.
		if (nIndex < 0 || nIndex >= *(int*)((long)n + 16))
		{
			AfxThrowInvalidArgException();
		}
		// The address is the data pointer plus the index times the pointer size; index 3 with data
		// at D gives D + 24.
		return (void**)(*(long*)((long)n + 8) + nIndex * sizeof(void*));
	}

	internal static unsafe void** PtrArrayIndex(CPtrArray* n, int nIndex)
	{
		void** p = PtrArrayElementAt(n, nIndex);
		return p;
	}

	internal static unsafe int PtrArrayGetSize(CPtrArray* n)
	{
		// Reads the element count without any range check.
		return *(int*)((long)n + 16);
	}

	internal static unsafe void* Allocate(uint nSize)
	{
		void* n = @new(nSize);
		return n;
	}

	internal static unsafe int RectWidth(CRect* n)
	{
		return *(int*)((long)n + 8) - *(int*)n;
	}

	internal static unsafe int RectHeight(CRect* n)
	{
		return *(int*)((long)n + 12) - *(int*)((long)n + 4);
	}

	internal static unsafe CRect* RectToPointer(CRect* n)
	{
		return n;
	}

	/// <summary>
	/// Returns nonzero when timer nIDEvent existed on this window and was destroyed.
	/// </summary>
	internal static unsafe int WndKillTimer(CWnd* n, uint nIDEvent)
	{
		return KillTimer(*(HWND__**)((long)n + 32), nIDEvent);
	}

	internal static unsafe void WndOnTimer(CWnd* n, uint nIDEvent)
	{
		WndDefault(n);
	}

	/// <summary>
	/// Client coordinates start at (0, 0), so right and bottom are the width and height.
	/// </summary>
	internal static unsafe void WndGetClientRect(CWnd* n, tagRECT* lpRect)
	{
		GetClientRect(*(HWND__**)((long)n + 32), lpRect);
	}

	internal static unsafe void WndInvalidate(CWnd* n, int bErase)
	{
		// A null rect marks the whole client area; nonzero bErase asks for the background to be
		// erased at the next paint.
		InvalidateRect(*(HWND__**)((long)n + 32), null, bErase);
	}

	internal static unsafe void MapStringSetAt(CMapStringToString* n, sbyte* key, sbyte* newValue)
	{
		// Assigns newValue into the string that MapStringIndex returns for key.
		StringAssign(MapStringIndex(n, key), newValue);
	}

	internal static void ThrowHResult(int hr)
	{
		// This one code becomes an MFC memory exception; any other value, including 0, becomes an
		// OLE exception carrying hr.
		if (hr == -2147024882)
		{
			AfxThrowMemoryException();
			return;
		}
		AfxThrowOleException(hr);
	}

	internal static unsafe ATL.IAtlStringMgr* GetStringManager()
	{
		ATL.IAtlStringMgr* n = AfxGetStringManager();
		return n;
	}

	internal static unsafe void Deallocate(void* p)
	{
		delete(p);
	}

	/// <summary>
	/// These base hooks do nothing.
	/// </summary>
	internal static unsafe void ObjectSerialize(CObject* n, CArchive* ar)
	{
	}

	internal static unsafe void ObjectAssertValid(CObject* n)
	{
	}

	internal static unsafe void ObjectDump(CObject* n, CDumpContext* dc)
	{
	}

	internal static unsafe void WndDoDataExchange(CWnd* n, CDataExchange* pDX)
	{
	}

	internal static unsafe void WndDisable(CWnd* n)
	{
		// Uses the window handle at offset 32; 0 disables the window and 1 enables it below.
		EnableWindow(*(HWND__**)((long)n + 32), 0);
	}

	internal static unsafe void WndEnable(CWnd* n)
	{
		EnableWindow(*(HWND__**)((long)n + 32), 1);
	}

	/// <summary>
	/// The first field holds a loaded library handle; 0 means none is loaded.
	/// </summary>
	internal static unsafe _CPING* PingConstruct(_CPING* n)
	{
		*(int*)n = 0;
		return n;
	}

	internal static unsafe void PingDestruct(_CPING* n)
	{
		// The library is freed only when a handle was stored, and the slot is cleared so a later
		// destruct does not free it again.
		if (*(int*)n != 0)
		{
			FreeLibrary(*(HINSTANCE__**)n);
			*(int*)n = 0;
		}
		// WSACleanup runs on every destruct, whether or not a library was loaded.
		WSACleanup();
	}

	/// <summary>
	/// Returns the same pointer with no conversion.
	/// </summary>
	internal static unsafe sbyte* T2A(sbyte* lp)
	{
		sbyte* n = lp;
		return n;
	}

	internal static uint GetDefaultMode()
	{
		// The default mode is 3.
		uint n = 3u;
		return n;
	}

	internal static int _AfxInitManaged()
	{
		int n = 0;
		return n;
	}

	/// <summary>
	/// The base CVideoDll functions from here on take no action: Init and Exit do nothing, and the
	/// queries return 0 or false.
	/// </summary>
	internal static unsafe void VideoDllInit(CVideoDll* n, sbyte* pszIPAddress, sbyte* pszUserName, sbyte* pszPassword, int nPort)
	{
	}

	internal static unsafe void VideoDllExit(CVideoDll* n)
	{
	}

	internal static unsafe int VideoDllGetMaxCamera(CVideoDll* n)
	{
		int p = 0;
		return p;
	}

	internal static unsafe int VideoDllGetCapability(CVideoDll* n, int nCap)
	{
		int p = 0;
		return p;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool VideoDllIsOnline(CVideoDll* n)
	{
		bool p = false;
		return p;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool VideoDllSetNotifyWindow(CVideoDll* n, HWND__* hWnd, int nMsgBaseID)
	{
		bool p = false;
		return p;
	}

	/// <summary>
	/// Every command returns -1 in the base version.
	/// </summary>
	internal static unsafe int VideoDllCommand(CVideoDll* n, ushort wFnc, uint dwParam1, uint dwParam2, void* pData, uint dwDataLen)
	{
		int p = -1;
		return p;
	}

	/// <summary>
	/// The base version opens no session and returns 0 as the handle.
	/// </summary>
	internal static unsafe int VideoDllOpenLiveSession(CVideoDll* n, tagRECT* pRect, HWND__* hwnd, int nCam)
	{
		int p = 0;
		return p;
	}

	internal static unsafe void VideoDllCloseLiveSession(CVideoDll* n, int hSession)
	{
	}

	internal static unsafe void VideoDllResizeLiveSession(CVideoDll* n, int hLiveSession, tagRECT* pRect)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool VideoDllIsPtz(CVideoDll* n, int hLiveSession, int nCamera)
	{
		bool p = false;
		return p;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool VideoDllPtzOpen(CVideoDll* n, int hLiveSession)
	{
		bool p = false;
		return p;
	}

	internal static unsafe void VideoDllPtzClose(CVideoDll* n, int hLiveSession)
	{
	}

	internal static unsafe void VideoDllPtzZoom(CVideoDll* n, int hLiveSession, [MarshalAs(UnmanagedType.U1)] bool bZoom)
	{
	}

	internal static unsafe void VideoDllPtzFocus(CVideoDll* n, int hLiveSession, [MarshalAs(UnmanagedType.U1)] bool bFar)
	{
	}

	internal static unsafe void VideoDllPtzMove(CVideoDll* n, int hLiveSession, byte cMode)
	{
	}

	internal static unsafe void VideoDllPtzStopMove(CVideoDll* n, int hLiveSession)
	{
	}

	internal static unsafe void VideoDllPtzGotoPreset(CVideoDll* n, int hLiveSession, int nPreset)
	{
	}

	internal static unsafe void VideoDllPtzGotoCameraPreset(CVideoDll* n, int nCamera, int nPreset)
	{
	}

	internal static unsafe void VideoDllPtzSetPreset(CVideoDll* n, int hLiveSession, int nPreset)
	{
	}

	internal static unsafe void VideoDllPtzClearPreset(CVideoDll* n, int hLiveSession, int nPreset)
	{
	}

	/// <summary>
	/// No presets are added to pMap, and the result is false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool VideoDllGetPresets(CVideoDll* n, int hLiveSession, CMapStringToPtr* pMap)
	{
		bool p = false;
		return p;
	}

	/// <summary>
	/// The base version returns handle 0 for playback, just as for live.
	/// </summary>
	internal static unsafe int VideoDllOpenPlaybackSession(CVideoDll* n, tagRECT* pRect, HWND__* hwnd, int nCamera, ATL.COleDateTime odtFrom, CWnd* pwndTime)
	{
		int p = 0;
		return p;
	}

	internal static unsafe void VideoDllClosePlaybackSession(CVideoDll* n, int hPlayBackSession)
	{
	}

	internal static unsafe void VideoDllPlaybackPlay(CVideoDll* n, int hPlayBackSession)
	{
	}

	internal static unsafe void VideoDllPlaybackStop(CVideoDll* n, int hPlayBackSession)
	{
	}

	internal static unsafe void VideoDllPlaybackRewind(CVideoDll* n, int hPlayBackSession)
	{
	}

	internal static unsafe void VideoDllPlaybackSpeed(CVideoDll* n, int hPlayBackSession, int nSpeed)
	{
	}

	/// <summary>
	/// Like every base playback control, stepping has no effect here.
	/// </summary>
	internal static unsafe void VideoDllPlaybackStep(CVideoDll* n, int hPlayBackSession, int nOffset)
	{
	}
}
