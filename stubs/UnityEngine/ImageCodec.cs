// Stand-in for Unity's image encoders: PNG and baseline JPEG written for real from a texture's pixels; sizes read from PNG/JPEG headers.
using System;
using System.Collections.Generic;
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
        static readonly byte[] Zig = { 0, 1, 8, 16, 9, 2, 3, 10, 17, 24, 32, 25, 18, 11, 4, 5, 12, 19, 26, 33, 40, 48, 41, 34, 27, 20, 13, 6, 7, 14, 21, 28, 35, 42, 49, 56, 57, 50, 43, 36, 29, 22, 15, 23, 30, 37, 44, 51, 58, 59, 52, 45, 38, 31, 39, 46, 53, 60, 61, 54, 47, 55, 62, 63 };
        static readonly byte[] QLum = { 16, 11, 10, 16, 24, 40, 51, 61, 12, 12, 14, 19, 26, 58, 60, 55, 14, 13, 16, 24, 40, 57, 69, 56, 14, 17, 22, 29, 51, 87, 80, 62, 18, 22, 37, 56, 68, 109, 103, 77, 24, 35, 55, 64, 81, 104, 113, 92, 49, 64, 78, 87, 103, 121, 120, 101, 72, 92, 95, 98, 112, 100, 103, 99 };
        static readonly byte[] QChr = { 17, 18, 24, 47, 99, 99, 99, 99, 18, 21, 26, 66, 99, 99, 99, 99, 24, 26, 56, 99, 99, 99, 99, 99, 47, 66, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99 };
        static readonly byte[] DcBits = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 }, AcBits = { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d };
        static readonly byte[] AcHead = { 0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07, 0x22, 0x71, 0x14, 0x32, 0x81, 0x91, 0xa1, 0x08, 0x23, 0x42, 0xb1, 0xc1, 0x15, 0x52, 0xd1, 0xf0, 0x24, 0x33, 0x62, 0x72, 0x82, 0x09, 0x0a };

        // Baseline JPEG, 4:4:4, one Huffman table pair for all components (standard code lengths).
        internal static byte[] Jpg(int w, int h, Color32[] px, int quality)
        {
            quality = Math.Clamp(quality, 1, 100);
            int sc = quality < 50 ? 5000 / quality : 200 - quality * 2;
            byte[] Q(byte[] t) { var r = new byte[64]; for (int i = 0; i < 64; i++) r[i] = (byte)Math.Clamp((t[Zig[i]] * sc + 50) / 100, 1, 255); return r; }
            var q = new[] { Q(QLum), Q(QChr) };
            var acVals = new List<byte>(AcHead);
            for (int s = 0; s < 256; s++) if ((s & 15) >= 1 && (s & 15) <= 10 && !acVals.Contains((byte)s)) acVals.Add((byte)s);
            var dcVals = new byte[12]; for (int i = 0; i < 12; i++) dcVals[i] = (byte)i;
            var dc = Codes(DcBits, dcVals); var ac = Codes(AcBits, acVals.ToArray());
            var o = new MemoryStream();
            void Seg(int marker, params byte[][] parts) { int len = 2; foreach (var p in parts) len += p.Length; o.Write(new byte[] { 0xFF, (byte)marker, (byte)(len >> 8), (byte)len }); foreach (var p in parts) o.Write(p); }
            o.Write(new byte[] { 0xFF, 0xD8 });
            Seg(0xE0, Encoding.ASCII.GetBytes("JFIF\0"), new byte[] { 1, 1, 0, 0, 1, 0, 1, 0, 0 });
            Seg(0xDB, new byte[] { 0 }, q[0], new byte[] { 1 }, q[1]);
            Seg(0xC0, new byte[] { 8, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 3, 1, 0x11, 0, 2, 0x11, 1, 3, 0x11, 1 });
            Seg(0xC4, new byte[] { 0x00 }, DcBits, dcVals, new byte[] { 0x10 }, AcBits, acVals.ToArray());
            Seg(0xDA, new byte[] { 3, 1, 0, 2, 0, 3, 0, 0, 63, 0 });
            int bitBuf = 0, bitCnt = 0;
            void Put(int code, int len)
            {
                bitBuf = (bitBuf << len) | (code & ((1 << len) - 1)); bitCnt += len;
                while (bitCnt >= 8) { byte b = (byte)(bitBuf >> (bitCnt - 8)); o.WriteByte(b); if (b == 0xFF) o.WriteByte(0); bitCnt -= 8; bitBuf &= (1 << bitCnt) - 1; }
            }
            void Num(int v, out int size, out int bits) { int a = Math.Abs(v); size = 0; while (a > 0) { size++; a >>= 1; } bits = v < 0 ? v - 1 : v; }
            var cos = new double[64]; for (int x = 0; x < 8; x++) for (int u = 0; u < 8; u++) cos[x * 8 + u] = Math.Cos((2 * x + 1) * u * Math.PI / 16) * (u == 0 ? Math.Sqrt(0.5) : 1) / 2;
            var prev = new int[3]; var blk = new double[64]; var tmp = new double[64];
            for (int by = 0; by < h; by += 8)
                for (int bx = 0; bx < w; bx += 8)
                    for (int c = 0; c < 3; c++)
                    {
                        for (int y = 0; y < 8; y++)
                            for (int x = 0; x < 8; x++)
                            {
                                var p = px[(h - 1 - Math.Min(by + y, h - 1)) * w + Math.Min(bx + x, w - 1)];
                                double r = p.r, g = p.g, b = p.b;
                                blk[y * 8 + x] = c == 0 ? 0.299 * r + 0.587 * g + 0.114 * b - 128 : c == 1 ? -0.168736 * r - 0.331264 * g + 0.5 * b : 0.5 * r - 0.418688 * g - 0.081312 * b;
                            }
                        for (int y = 0; y < 8; y++) for (int u = 0; u < 8; u++) { double s = 0; for (int x = 0; x < 8; x++) s += blk[y * 8 + x] * cos[x * 8 + u]; tmp[y * 8 + u] = s; }
                        var z = new int[64];
                        for (int v = 0; v < 8; v++) for (int u = 0; u < 8; u++) { double s = 0; for (int y = 0; y < 8; y++) s += tmp[y * 8 + u] * cos[y * 8 + v]; blk[v * 8 + u] = s; }
                        for (int i = 0; i < 64; i++) z[i] = (int)Math.Round(blk[Zig[i]] / q[c == 0 ? 0 : 1][i]);
                        Num(z[0] - prev[c], out int sz, out int bits); prev[c] = z[0];
                        Put(dc[sz].code, dc[sz].len); if (sz > 0) Put(bits, sz);
                        int run = 0;
                        for (int i = 1; i < 64; i++)
                        {
                            if (z[i] == 0) { run++; continue; }
                            while (run > 15) { Put(ac[0xF0].code, ac[0xF0].len); run -= 16; }
                            Num(z[i], out sz, out bits);
                            int sym = run << 4 | sz; Put(ac[sym].code, ac[sym].len); Put(bits, sz); run = 0;
                        }
                        if (run > 0) Put(ac[0].code, ac[0].len);
                    }
            if (bitCnt > 0) Put(0x7F, 8 - bitCnt);
            o.Write(new byte[] { 0xFF, 0xD9 });
            return o.ToArray();
        }
        static (int code, int len)[] Codes(byte[] bits, byte[] vals)
        {
            var r = new (int, int)[256]; int code = 0, k = 0;
            for (int len = 1; len <= 16; len++) { for (int i = 0; i < bits[len - 1]; i++) r[vals[k++]] = (code++, len); code <<= 1; }
            return r;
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
