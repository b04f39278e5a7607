// Part of the Mirasys gateway stand-in (see GatewaySite.cs): draws what a camera sends, its name,
// the time and, live, a PTZ camera's position and preset, encoded as JPEG as the gateway sends it.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Mirasys.Clients.Gateway.SDK.Recorder;
using Mirasys.Clients.Gateway.SDK.Utility;

namespace Mirasys.Clients.Common.Util
{
    public static class FrameRenderer
    {
        public const uint JPEG = 0x4745504Au;

        // The frames are drawn on the channels' threads while the host paints on its own, and
        // libgdiplus lays text out through pango, which crashes when two threads draw text at once.
        // So the text is set pixel by pixel from this table: the printable ASCII characters, ' ' to
        // '~', of the public-domain misc-fixed 6x10 font, ten rows a glyph, two hex digits a row,
        // the leftmost pixel in the top bit.
        const string Glyphs =
            "000000000000000000000020202020200020000000505050000000000000005050F850F850500000002070A07028702000000048A8502050A89000000040A0A040A89068000000202020000000000000" +
            "001020404040201000000040201010102040000000008850F8508800000000002020F820200000000000000000003020400000000000F800000000000000000000002070200000080810204080800000" +
            "00205088888850200000002060A0202020F8000000708808304080F8000000F808103008887000000010305090F81010000000F880B0C8088870000000304080B0C88870000000F80810102040400000" +
            "0070888870888870000000708898680810600000000020702000207020000000207020003020400000081020402010080000000000F800F8000000000040201008102040000000708810202000200000" +
            "00708898A8B0807000000020508888F88888000000F04848704848F000000070888080808870000000F04848484848F0000000F88080F08080F8000000F88080F0808080000000708880809888700000" +
            "00888888F888888800000070202020202070000000381010101090600000008890A0C0A09088000000808080808080F80000008888D8A88888880000008888C8A8988888000000708888888888700000" +
            "00F08888F08080800000007088888888A870080000F08888F0A0908800000070888070088870000000F82020202020200000008888888888887000000088888850505020000000888888A8A8D8880000" +
            "008888502050888800000088885020202020000000F80810204080F80000007040404040407000000080804020100808000000701010101010700000002050880000000000000000000000000000F800" +
            "2010000000000000000000000070087888780000008080B0C888C8B0000000000070888088700000000808689888986800000000007088F88070000000304840F0404040000000000078888878088870" +
            "008080B0C8888888000000200060202020700000000800180808084848300080808890E09088000000602020202020700000000000D0A8A8A8880000000000B0C8888888000000000070888888700000" +
            "000000B0C888C8B0808000000068988898680808000000B0C8808080000000000070807008F00000004040F040404830000000000088888898680000000000888850502000000000008888A8A8500000" +
            "0000008850205088000000000088889868088870000000F8102040F800000018201060102018000000202020202020200000006010201820106000000048A890000000000000";
        // The table's rows as bytes, read once and not for every frame.
        static readonly byte[] GlyphRows = Enumerable.Range(0, Glyphs.Length / 2).Select(i => Convert.ToByte(Glyphs.Substring(i * 2, 2), 16)).ToArray();

        public static Image Draw(CameraNode camera, long utcTime, Size size, bool bLive)
        {
            int hash = 0;
            foreach (char c in camera.Name)
                hash = hash * 31 + c;
            string text = camera.Name + "\n" + TimeConverter.ToDateTime(utcTime).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss.f") + (bLive ? "" : " recorded");
            PtzCameraNode ptz = camera as PtzCameraNode;
            if (bLive && ptz != null)
                text += string.Format("\npan {0:0.0} tilt {1:0.0} zoom {2} focus {3}\npreset {4}", ptz.Pan, ptz.Tilt, ptz.Zoom, ptz.Focus, ptz.CurrentPreset ?? "-");

            int[] pixels = new int[size.Width * size.Height];
            int background = Color.FromArgb(40 + (hash & 0x7F), 40 + ((hash >> 7) & 0x7F), 40 + ((hash >> 14) & 0x7F)).ToArgb();
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = background;
            // One font pixel is scale x scale frame pixels, so the text grows with the frame.
            int scale = Math.Max(1, size.Height / 240), x = 8, y = 8, white = Color.White.ToArgb();
            foreach (char c in text)
            {
                if (c == '\n')
                {
                    x = 8;
                    y += 11 * scale;
                    continue;
                }
                int glyph = (c >= ' ' && c <= '~' ? c : '?') - ' ';
                for (int row = 0; row < 10; row++)
                {
                    int bits = GlyphRows[glyph * 10 + row];
                    for (int column = 0; column < 6; column++)
                        if ((bits & (0x80 >> column)) != 0)
                            for (int py = y + row * scale; py < y + (row + 1) * scale && py < size.Height; py++)
                                for (int px = x + column * scale; px < x + (column + 1) * scale && px < size.Width; px++)
                                    pixels[py * size.Width + px] = white;
                }
                x += 6 * scale;
            }

            using (Bitmap bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppRgb))
            {
                BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, size), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
                Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
                bitmap.UnlockBits(data);
                MemoryStream jpeg = new MemoryStream();
                bitmap.Save(jpeg, ImageFormat.Jpeg);
                jpeg.Position = 0;
                return Image.FromStream(jpeg);
            }
        }
    }
}
