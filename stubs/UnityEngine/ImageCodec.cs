// Stand-in for Unity's image encoders: PNG written for real from a texture's pixels; sizes read from PNG/JPEG headers.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    static class ImageCodec
    {
        internal static byte[] Png(int w, int h, Color32[] px)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = h - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < w; x++) { var c = px[y * w + x]; z.WriteByte(c.r); z.WriteByte(c.g); z.WriteByte(c.b); z.WriteByte(c.a); }
                }
            var o = new MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            Be(ihdr, 0, w); Be(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(o, "IHDR", ihdr); Chunk(o, "IDAT", raw.ToArray()); Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }
        static void Be(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
        static void Chunk(Stream o, string type, byte[] data)
        {
            var len = new byte[4]; Be(len, 0, data.Length); o.Write(len);
            var td = new byte[4 + data.Length]; Encoding.ASCII.GetBytes(type).CopyTo(td, 0); data.CopyTo(td, 4);
            o.Write(td);
            uint crc = 0xFFFFFFFF;
            foreach (var b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            var c = new byte[4]; Be(c, 0, (int)~crc); o.Write(c);
        }
        internal static bool Size(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 137 && d[1] == 'P') { w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19]; h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]; return true; }
            if (d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) { i++; continue; }
                int m = d[i + 1], len = d[i + 2] << 8 | d[i + 3];
                if (m >= 0xC0 && m <= 0xC3) { h = d[i + 5] << 8 | d[i + 6]; w = d[i + 7] << 8 | d[i + 8]; return true; }
                i += 2 + len;
            }
            return false;
        }
    }
}
