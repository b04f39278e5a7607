// Part of the Mirasys gateway stand-in (see GatewaySite.cs): draws what a camera sends, its name,
// the time and, live, a PTZ camera's position and preset, encoded as JPEG as the gateway sends it.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Mirasys.Clients.Gateway.SDK.Recorder;
using Mirasys.Clients.Gateway.SDK.Utility;

namespace Mirasys.Clients.Common.Util
{
    public static class FrameRenderer
    {
        public const uint JPEG = 0x4745504Au;

        public static Image Draw(CameraNode camera, long utcTime, Size size, bool bLive)
        {
            int hash = 0;
            foreach (char c in camera.Name)
                hash = hash * 31 + c;
            string text = camera.Name + "\n" + TimeConverter.ToDateTime(utcTime).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss.f") + (bLive ? "" : " recorded");
            PtzCameraNode ptz = camera as PtzCameraNode;
            if (bLive && ptz != null)
                text += string.Format("\npan {0:0.0} tilt {1:0.0} zoom {2} focus {3}\npreset {4}", ptz.Pan, ptz.Tilt, ptz.Zoom, ptz.Focus, ptz.CurrentPreset ?? "-");

            using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, Math.Max(8, size.Height / 30)))
            {
                g.Clear(Color.FromArgb(40 + (hash & 0x7F), 40 + ((hash >> 7) & 0x7F), 40 + ((hash >> 14) & 0x7F)));
                g.DrawString(text, font, Brushes.White, 8, 8);
                MemoryStream jpeg = new MemoryStream();
                bitmap.Save(jpeg, ImageFormat.Jpeg);
                jpeg.Position = 0;
                return Image.FromStream(jpeg);
            }
        }
    }
}
