// Stand-in for the native IMV1 lens-dewarping library (a renderer, not rebuilt here). It keeps and
// checks what it is given, answers with the IMV1 API's result codes, clamps the zoom to its
// limits, and Update copies the input's frame area, scaled, into the output's: no dewarping.
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public unsafe struct IMV_Buffer
{
    public uint width;
    public uint height;
    public uint frameX;
    public uint frameY;
    public uint frameWidth;
    public uint frameHeight;
    public byte* data;
}

[StructLayout(LayoutKind.Sequential)]
public unsafe struct SLensDescription
{
    public sbyte* RPL;
    public sbyte* Name;
}

// Colour formats the stand-in accepts: pixels packed row after row, 3 or 4 bytes each.
public static class IMV_Defs
{
    public const uint RGB24 = 1, BGR24 = 2, RGB32 = 3, BGR32 = 4;
    public const uint ZoomMask = 4096;
}

[StructLayout(LayoutKind.Sequential)]
public unsafe struct IMV_CameraInterface
{
    const uint OK = 0, NO_BUFFER = 2, VIEW_TYPE = 3, CAMERA_POSITION = 4, COLOR_FORMAT = 5,
        INPUT_BUFFER = 6, OUTPUT_BUFFER = 7, VIEW_INDEX = 8, NOT_INITIALISED = 9, PARAMETER = 11;
    const int MaxViews = 4;

    IMV_Buffer* m_input;
    IMV_Buffer* m_output;
    uint m_colorFormat, m_viewType, m_cameraPosition, m_initialised;
    float m_zoomMin, m_zoomMax;
    fixed float m_pan[MaxViews], m_tilt[MaxViews], m_zoom[MaxViews];

    static SLensDescription* s_lenses;
    static readonly string[,] s_lensTable = { { "FE180", "Fisheye 180, wall" }, { "FE360", "Fisheye 360, ceiling" }, { "WA120", "Wide angle 120" } };

    public static IMV_CameraInterface* Create()
    {
        IMV_CameraInterface* p = (IMV_CameraInterface*)Marshal.AllocHGlobal(sizeof(IMV_CameraInterface));
        *p = default(IMV_CameraInterface);
        p->m_zoomMin = 1f;
        p->m_zoomMax = 8f;
        return p;
    }

    public static void Release(IMV_CameraInterface* p)
    {
        Marshal.FreeHGlobal((IntPtr)p);
    }

    public static uint CheckCameraType(IMV_CameraInterface* p, IMV_Buffer* buffer, uint rgbFormat)
    {
        if (p == null) return NOT_INITIALISED;
        if (buffer == null) return NO_BUFFER;
        if (BytesPerPixel(rgbFormat) == 0) return COLOR_FORMAT;
        return IsValid(buffer) ? OK : INPUT_BUFFER;
    }

    public static uint SetVideoParams(IMV_CameraInterface* p, IMV_Buffer* input, IMV_Buffer* output, uint colorFormat, uint viewType, uint cameraPosition)
    {
        if (p == null) return NOT_INITIALISED;
        if (input == null || output == null) return NO_BUFFER;
        if (!IsValid(input)) return INPUT_BUFFER;
        if (!IsValid(output)) return OUTPUT_BUFFER;
        if (BytesPerPixel(colorFormat) == 0) return COLOR_FORMAT;
        if (ViewCount(viewType) == 0) return VIEW_TYPE;
        if (cameraPosition > 2) return CAMERA_POSITION;
        p->m_input = input;
        p->m_output = output;
        p->m_colorFormat = colorFormat;
        p->m_viewType = viewType;
        p->m_cameraPosition = cameraPosition;
        p->m_initialised = 1;
        for (int i = 0; i < MaxViews; i++)
        {
            p->m_pan[i] = 0f;
            p->m_tilt[i] = 0f;
            p->m_zoom[i] = p->m_zoomMin;
        }
        return OK;
    }

    public static uint SetInputVideoParams(IMV_CameraInterface* p, IMV_Buffer* input)
    {
        if (p == null || p->m_initialised == 0) return NOT_INITIALISED;
        if (input == null) return NO_BUFFER;
        if (!IsValid(input)) return INPUT_BUFFER;
        p->m_input = input;
        return OK;
    }

    public static uint SetOutputVideoParams(IMV_CameraInterface* p, IMV_Buffer* output)
    {
        if (p == null || p->m_initialised == 0) return NOT_INITIALISED;
        if (output == null) return NO_BUFFER;
        if (!IsValid(output)) return OUTPUT_BUFFER;
        p->m_output = output;
        return OK;
    }

    public static uint SetViewType(IMV_CameraInterface* p, uint viewType)
    {
        if (p == null || p->m_initialised == 0) return NOT_INITIALISED;
        if (ViewCount(viewType) == 0) return VIEW_TYPE;
        p->m_viewType = viewType;
        return OK;
    }

    public static uint SetCameraPosition(IMV_CameraInterface* p, uint cameraPosition)
    {
        if (p == null || p->m_initialised == 0) return NOT_INITIALISED;
        if (cameraPosition > 2) return CAMERA_POSITION;
        p->m_cameraPosition = cameraPosition;
        return OK;
    }

    public static uint SetZoomLimits(IMV_CameraInterface* p, float zoomMin, float zoomMax)
    {
        if (p == null || p->m_initialised == 0) return NOT_INITIALISED;
        if (zoomMin <= 0f || zoomMax < zoomMin) return PARAMETER;
        p->m_zoomMin = zoomMin;
        p->m_zoomMax = zoomMax;
        for (int i = 0; i < MaxViews; i++)
            p->m_zoom[i] = Math.Min(Math.Max(p->m_zoom[i], zoomMin), zoomMax);
        return OK;
    }

    // coordinates: 0 absolute, 1 relative to the view's position; the applied values are written back.
    public static uint SetPosition(IMV_CameraInterface* p, float* pan, float* tilt, float* zoom, uint coordinates, uint viewIndex)
    {
        if (p == null || p->m_initialised == 0) return NOT_INITIALISED;
        if (pan == null || tilt == null || zoom == null || coordinates > 1) return PARAMETER;
        if (viewIndex < 1 || viewIndex > ViewCount(p->m_viewType)) return VIEW_INDEX;
        int i = (int)viewIndex - 1;
        p->m_pan[i] = coordinates == 1 ? p->m_pan[i] + *pan : *pan;
        p->m_tilt[i] = coordinates == 1 ? p->m_tilt[i] + *tilt : *tilt;
        p->m_zoom[i] = Math.Min(Math.Max(coordinates == 1 ? p->m_zoom[i] + *zoom : *zoom, p->m_zoomMin), p->m_zoomMax);
        return GetPosition(p, pan, tilt, zoom, viewIndex);
    }

    public static uint GetPosition(IMV_CameraInterface* p, float* pan, float* tilt, float* zoom, uint viewIndex)
    {
        if (p == null || p->m_initialised == 0) return NOT_INITIALISED;
        if (pan == null || tilt == null || zoom == null) return PARAMETER;
        if (viewIndex < 1 || viewIndex > ViewCount(p->m_viewType)) return VIEW_INDEX;
        *pan = p->m_pan[viewIndex - 1];
        *tilt = p->m_tilt[viewIndex - 1];
        *zoom = p->m_zoom[viewIndex - 1];
        return OK;
    }

    public static uint Update(IMV_CameraInterface* p)
    {
        if (p == null || p->m_initialised == 0) return NOT_INITIALISED;
        IMV_Buffer* src = p->m_input, dst = p->m_output;
        if (!IsValid(src)) return INPUT_BUFFER;
        if (!IsValid(dst)) return OUTPUT_BUFFER;
        uint bpp = BytesPerPixel(p->m_colorFormat);
        for (uint oy = 0; oy < dst->frameHeight; oy++)
        {
            uint sy = src->frameY + oy * src->frameHeight / dst->frameHeight;
            for (uint ox = 0; ox < dst->frameWidth; ox++)
            {
                uint sx = src->frameX + ox * src->frameWidth / dst->frameWidth;
                byte* from = src->data + (sy * src->width + sx) * bpp;
                byte* to = dst->data + ((dst->frameY + oy) * dst->width + dst->frameX + ox) * bpp;
                for (uint b = 0; b < bpp; b++)
                    to[b] = from[b];
            }
        }
        return OK;
    }

    public static int StaticGetLensDescriptionCount()
    {
        return s_lensTable.GetLength(0);
    }

    public static SLensDescription* StaticGetLensDescription()
    {
        if (s_lenses == null)
        {
            s_lenses = (SLensDescription*)Marshal.AllocHGlobal(sizeof(SLensDescription) * StaticGetLensDescriptionCount());
            for (int i = 0; i < StaticGetLensDescriptionCount(); i++)
            {
                s_lenses[i].RPL = (sbyte*)Marshal.StringToHGlobalAnsi(s_lensTable[i, 0]);
                s_lenses[i].Name = (sbyte*)Marshal.StringToHGlobalAnsi(s_lensTable[i, 1]);
            }
        }
        return s_lenses;
    }

    static uint BytesPerPixel(uint colorFormat)
    {
        return colorFormat == IMV_Defs.RGB24 || colorFormat == IMV_Defs.BGR24 ? 3u
            : colorFormat == IMV_Defs.RGB32 || colorFormat == IMV_Defs.BGR32 ? 4u : 0u;
    }

    // View types 0 PTZ, 1 quad, 2 perimeter, 4 and 5, each with or without the zoom mask; 0 for any other.
    static uint ViewCount(uint viewType)
    {
        switch (viewType & ~IMV_Defs.ZoomMask)
        {
            case 0: case 4: case 5: return 1;
            case 1: return 4;
            case 2: return 2;
            default: return 0;
        }
    }

    static bool IsValid(IMV_Buffer* b)
    {
        return b != null && b->data != null && b->frameWidth > 0 && b->frameHeight > 0
            && b->frameX + b->frameWidth <= b->width && b->frameY + b->frameHeight <= b->height;
    }
}
