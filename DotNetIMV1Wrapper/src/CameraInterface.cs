/*
 * Wraps one native camera interface handle, created in the constructor, so .NET code can call its
 * functions. Each instance method passes that handle as the first argument to the matching static
 * IMV_CameraInterface call, casts any void* buffer to IMV_Buffer*, and returns the native uint
 * result unchanged. Dispose releases the handle and clears the field. The two lens-description
 * methods are static and need no instance.
 */
using System;
using System.Runtime.InteropServices;

namespace DotNetIMV1Wrapper
{
    // Helper methods for working with the IMV Camera Interface in .NET languages
    public class CameraInterface : IDisposable
    {
        /// <summary>
        /// Owned by this instance: set once by the constructor and cleared to null after release.
        /// Every wrapped instance method passes it through as-is, so calls made after Dispose pass
        /// null.
        /// </summary>
        protected unsafe IMV_CameraInterface* _cameraInterface;

        // The start: a new native camera interface, released by Dispose.
        public unsafe CameraInterface()
        {
            _cameraInterface = IMV_CameraInterface.Create();
        }

        // Call when closing the camera interface.
        // Do not call more than once.
        private unsafe void DisableAndReleaseCameraInterface()
        {
            // Release the camera interface if not already released
            if (_cameraInterface != null)
            {
                IMV_CameraInterface* _cameraInterfaceTemp = _cameraInterface;

                // Clearing the field right after this release means a repeat call sees null and
                // skips the release.
                IMV_CameraInterface.Release(_cameraInterfaceTemp);

                // Clear the pointer in this scope
                _cameraInterface = null;
            }
        }

        ///////////// Wrapped functions

        // Inspects an IMV_Buffer to determine camera type
        public unsafe uint CheckCameraType(void* buffer, uint rgbFormat)
        {
            // The cast does no checking, so the caller must pass the address of a real IMV_Buffer.
            IMV_Buffer* bufferConverted = (IMV_Buffer*)buffer;

            uint returnValue = IMV_CameraInterface.CheckCameraType(this._cameraInterface, bufferConverted, rgbFormat);
            return returnValue;
        }

        // Set up the params for interpreting the video coming from a camera
        public unsafe uint SetVideoParams(void* inputBuffer, void* outputBuffer, uint colorFormat, uint viewType, uint cameraPosition)
        {
            IMV_Buffer* inputBufferConverted = (IMV_Buffer*)inputBuffer;
            IMV_Buffer* outputBufferConverted = (IMV_Buffer*)outputBuffer;
            // Sets input buffer, output buffer, color format, view type and camera position in one
            // call; the setters below change single parts.
            uint returnValue = IMV_CameraInterface.SetVideoParams(this._cameraInterface, inputBufferConverted, outputBufferConverted, colorFormat, viewType, cameraPosition);
            return returnValue;
        }

        public unsafe uint SetInputVideoParams(void* inputBuffer)
        {
            IMV_Buffer* inputBufferConverted = (IMV_Buffer*)inputBuffer;
            uint returnValue = IMV_CameraInterface.SetInputVideoParams(this._cameraInterface, inputBufferConverted);
            return returnValue;
        }

        public unsafe uint SetOutputVideoParams(void* outputBuffer)
        {
            IMV_Buffer* outputBufferConverted = (IMV_Buffer*)outputBuffer;
            uint returnValue = IMV_CameraInterface.SetOutputVideoParams(this._cameraInterface, outputBufferConverted);
            return returnValue;
        }

        public unsafe uint SetViewType(uint viewType)
        {
            uint returnValue = IMV_CameraInterface.SetViewType(this._cameraInterface, viewType);
            return returnValue;
        }

        /// <summary>
        /// The caller supplies the float storage for pan, tilt and zoom; viewIndex picks the view
        /// they apply to.
        /// </summary>
        public unsafe uint SetPosition(float* pan, float* tilt, float* zoom, uint coordinates, uint viewIndex)
        {
            uint returnValue = IMV_CameraInterface.SetPosition(this._cameraInterface, pan, tilt, zoom, coordinates, viewIndex);
            return returnValue;
        }

        public unsafe uint SetCameraPosition(uint cameraPosition)
        {
            uint returnValue = IMV_CameraInterface.SetCameraPosition(this._cameraInterface, cameraPosition);
            return returnValue;
        }

        public unsafe uint SetZoomLimits(float zoomMin, float zoomMax)
        {
            uint returnValue = IMV_CameraInterface.SetZoomLimits(this._cameraInterface, zoomMin, zoomMax);
            return returnValue;
        }

        public unsafe uint Update()
        {
            uint returnValue = IMV_CameraInterface.Update(this._cameraInterface);
            return returnValue;
        }

        /// <summary>
        /// Same pointer-per-value shape as SetPosition, with the camera handle and viewIndex
        /// selecting what is read.
        /// </summary>
        public unsafe uint GetPosition(float* pan, float* tilt, float* zoom, uint viewIndex)
        {
            uint returnValue = IMV_CameraInterface.GetPosition(this._cameraInterface, pan, tilt, zoom, viewIndex);
            return returnValue;
        }

        /// <summary>
        /// Static, so it can be called before any instance is built or after one is disposed.
        /// </summary>
        public static int StaticGetLensDescriptionCount()
        {
            int returnValue = IMV_CameraInterface.StaticGetLensDescriptionCount();
            return returnValue;
        }

        public static unsafe sbyte* StaticGetLensDescription()
        {
            // The native result is cast to sbyte*, the C# form of a C char pointer.
            sbyte* returnValue = (sbyte*)IMV_CameraInterface.StaticGetLensDescription();
            return returnValue;
        }

        // IDisposable
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only the disposing == true path releases the handle; with false this method does
            // nothing.
            if (disposing)
            {
                DisableAndReleaseCameraInterface();
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // The handle is already released here, so finalization of this object is skipped.
            GC.SuppressFinalize(this);
        }
    }
}
