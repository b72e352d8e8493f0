/*
 * Computes a CRC-32 checksum with SharpZipLib's Crc32, either over a file opened by path or over
 * an already open FileStream. Both overloads read in 1024-byte chunks until Read returns zero. On
 * any exception they log it, set the value to 0 and return false.
 */
using ICSharpCode.SharpZipLib.Checksum;
using System;
using System.IO;
using UnityEngine;

namespace SelbeRix
{
    public class CRC32Helper
    {
        public static bool Value(string filePath, out long value)
        {
            try
            {
                // FileShare.ReadWrite lets the file open even while another handle is writing to
                // it.
                using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    Crc32 crc32Stream = new Crc32();
                    byte[] buffer = new byte[1024];
                    while (true)
                    {
                        int n = fs.Read(buffer, 0, buffer.Length);
                        if (n <= 0)
                        {
                            break;
                        }
                        // Only the n bytes just read are fed in, so a short final chunk adds no
                        // leftover bytes from an earlier read.
                        crc32Stream.Update(new ArraySegment<byte>(buffer, 0, n));
                    }
                    value = crc32Stream.Value;
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                value = 0U;
                return false;
            }
        }

        public static bool Value(FileStream fs, out long value)
        {
            try
            {
                // Reads from the stream's current position to its end. The stream is neither
                // rewound nor disposed here.
                Crc32 crc32Stream = new Crc32();
                byte[] buffer = new byte[1024];
                while (true)
                {
                    int n = fs.Read(buffer, 0, buffer.Length);
                    if (n <= 0)
                    {
                        break;
                    }
                    crc32Stream.Update(new ArraySegment<byte>(buffer, 0, n));
                }
                value = crc32Stream.Value;
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                value = 0U;
                return false;
            }
        }
    }
}
