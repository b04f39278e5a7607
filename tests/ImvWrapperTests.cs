/*
 * Drives CameraInterface through setup, view steering, frame copying, lens listing and disposal,
 * and asserts the numeric code each call returns. Most buffers come from NewBuffer, whose pixels
 * encode their own coordinates, so a copied pixel shows which input pixel it came from. Buffers
 * and positions are passed by pointer, which is why the class is unsafe.
 */
using System;
using System.Runtime.InteropServices;
using DotNetIMV1Wrapper;
using Xunit;

// The IMV1 wrapper, started by new CameraInterface(), over the IMV1 stand-in.
public unsafe class ImvWrapperTests
{
    // An RGB 24 buffer whose pixels hold their own x and y.
    static IMV_Buffer NewBuffer(uint width, uint height)
    {
        // Three bytes a pixel, row by row: pixel (3, 2) of a 64-wide buffer starts at (2 * 64 + 3)
        // * 3 = 393. The byte casts wrap coordinates above 255, which the sizes used here never
        // reach.
        byte* data = (byte*)Marshal.AllocHGlobal((int)(width * height * 3));
        for (uint y = 0; y < height; y++)
            for (uint x = 0; x < width; x++)
            {
                data[(y * width + x) * 3] = (byte)x;
                data[(y * width + x) * 3 + 1] = (byte)y;
                data[(y * width + x) * 3 + 2] = 0;
            }
        // The frame area covers the whole buffer, because frameX and frameY stay 0.
        return new IMV_Buffer { width = width, height = height, frameWidth = width, frameHeight = height, data = data };
    }

    [Fact]
    public void SetsUpTheVideo()
    {
        using (CameraInterface camera = new CameraInterface())
        {
            IMV_Buffer input = NewBuffer(64, 48), output = NewBuffer(32, 24);
            Assert.Equal(0u, camera.CheckCameraType(&input, IMV_Defs.RGB24));
            // The fourth argument carries view type 0 together with the ZoomMask bit, and the call
            // must still succeed.
            Assert.Equal(0u, camera.SetVideoParams(&input, &output, IMV_Defs.RGB24, 0 | IMV_Defs.ZoomMask, 1));
            Assert.Equal(0u, camera.SetInputVideoParams(&input));
            Assert.Equal(0u, camera.SetOutputVideoParams(&output));
        }
    }

    [Fact]
    public void SteersTheViewInsideTheZoomLimits()
    {
        using (CameraInterface camera = new CameraInterface())
        {
            IMV_Buffer input = NewBuffer(64, 48), output = NewBuffer(32, 24);
            camera.SetVideoParams(&input, &output, IMV_Defs.RGB24, 0, 0);
            Assert.Equal(0u, camera.SetViewType(1)); // quad: views 1 to 4
            Assert.Equal(0u, camera.SetCameraPosition(2));
            Assert.Equal(0u, camera.SetZoomLimits(1f, 4f));

            float pan = 10f, tilt = 20f, zoom = 9f;
            // Mode 0 sets the position outright, so a zoom of 9 is clamped to the upper limit of
            // 4.
            Assert.Equal(0u, camera.SetPosition(&pan, &tilt, &zoom, 0, 2));
            Assert.Equal(4f, zoom);
            pan = 5f; tilt = -5f; zoom = -1f;
            // Mode 1 adds to the position held for view 2: (10 + 5, 20 - 5, 4 - 1) gives (15, 15,
            // 3).
            Assert.Equal(0u, camera.SetPosition(&pan, &tilt, &zoom, 1, 2));
            Assert.Equal((15f, 15f, 3f), (pan, tilt, zoom));

            Assert.Equal(0u, camera.GetPosition(&pan, &tilt, &zoom, 2));
            Assert.Equal((15f, 15f, 3f), (pan, tilt, zoom));
            // View 1 was never steered, so it reads as (0, 0, 1); each view keeps its own
            // position.
            Assert.Equal(0u, camera.GetPosition(&pan, &tilt, &zoom, 1));
            Assert.Equal((0f, 0f, 1f), (pan, tilt, zoom));
        }
    }

    [Fact]
    public void UpdateCopiesTheInputFrameAreaScaledIntoTheOutput()
    {
        using (CameraInterface camera = new CameraInterface())
        {
            IMV_Buffer input = NewBuffer(64, 48), output = NewBuffer(16, 12);
            // The 32 by 24 area at (16, 8) is scaled by half into the 16 by 12 output.
            input.frameX = 16; input.frameY = 8; input.frameWidth = 32; input.frameHeight = 24;
            camera.SetVideoParams(&input, &output, IMV_Defs.RGB24, 0, 1);
            Assert.Equal(0u, camera.Update());
            // Output pixel (0, 0) held (0, 0) before Update, so (16, 8) shows it was overwritten
            // from the area's corner.
            Assert.Equal((16, 8), (output.data[0], output.data[1]));
            // Output pixel (15, 11) reads input (16 + 15 * 2, 8 + 11 * 2) = (46, 30).
            byte* last = output.data + (11 * 16 + 15) * 3;
            Assert.Equal((46, 30), (last[0], last[1]));
        }
    }

    [Fact]
    public void ListsTheLenses()
    {
        int count = CameraInterface.StaticGetLensDescriptionCount();
        Assert.True(count > 0);
        SLensDescription* lenses = (SLensDescription*)CameraInterface.StaticGetLensDescription();
        for (int i = 0; i < count; i++)
            Assert.NotEmpty(Marshal.PtrToStringAnsi((IntPtr)lenses[i].Name));
    }

    [Fact]
    public void DisposeReleasesOnceAndLaterCallsReachTheLibraryWithNull()
    {
        CameraInterface camera = new CameraInterface();
        IMV_Buffer input = NewBuffer(8, 8), output = NewBuffer(8, 8);
        camera.SetVideoParams(&input, &output, IMV_Defs.RGB24, 0, 1);
        camera.Dispose();
        // Update after Dispose answers 9, the same code a fresh object gives before
        // SetVideoParams.
        Assert.Equal(9u, camera.Update());
        // A second Dispose must return quietly.
        camera.Dispose();
    }

    [Fact]
    public void CallsAreCheckedAndAnsweredWithTheApiCodes()
    {
        using (CameraInterface camera = new CameraInterface())
        {
            // The empty buffer has sizes but a null data pointer.
            IMV_Buffer input = NewBuffer(64, 48), output = NewBuffer(32, 24), empty = new IMV_Buffer { width = 8, height = 8, frameWidth = 8, frameHeight = 8 };
            float pan = 0f, tilt = 0f, zoom = 1f;
            Assert.Equal(9u, camera.SetViewType(0));
            Assert.Equal(9u, camera.SetPosition(&pan, &tilt, &zoom, 0, 1));

            // Each call has exactly one bad argument, so each code pins one check: null input
            // gives 2, input without data 6, output without data 7, unknown format 5, view type 3
            // gives 3, and a fifth argument of 3 gives 4.
            Assert.Equal(2u, camera.SetVideoParams(null, &output, IMV_Defs.RGB24, 0, 1));
            Assert.Equal(6u, camera.SetVideoParams(&empty, &output, IMV_Defs.RGB24, 0, 1));
            Assert.Equal(7u, camera.SetVideoParams(&input, &empty, IMV_Defs.RGB24, 0, 1));
            Assert.Equal(5u, camera.SetVideoParams(&input, &output, 99, 0, 1));
            Assert.Equal(3u, camera.SetVideoParams(&input, &output, IMV_Defs.RGB24, 3, 1));
            Assert.Equal(4u, camera.SetVideoParams(&input, &output, IMV_Defs.RGB24, 0, 3));
            Assert.Equal(0u, camera.SetVideoParams(&input, &output, IMV_Defs.RGB24, 2, 1)); // perimeter: views 1 and 2

            // View 3 lies outside the perimeter's views 1 and 2.
            Assert.Equal(8u, camera.SetPosition(&pan, &tilt, &zoom, 0, 3));
            Assert.Equal(11u, camera.SetPosition(null, &tilt, &zoom, 0, 1));
            // A lower limit above the upper limit is rejected with the same code as a null
            // pointer.
            Assert.Equal(11u, camera.SetZoomLimits(4f, 1f));
        }
    }
}
