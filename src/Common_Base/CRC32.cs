/*
 * Computes a table-driven CRC-32 checksum incrementally. Call reset to start, feed bytes through
 * either update overload in any number of calls, then read getValue. The shared 256-entry table is
 * built once, when the class is first used, from the reflected polynomial 0xedb88320.
 */
namespace Common_Base
{
    /// <summary>
    /// CRC checksum
    /// </summary>
    public class CRC32
    {
        /// <summary>
        /// Running checksum between calls. It starts at 0, which after the inversion in update
        /// gives the usual all-ones starting register.
        /// </summary>
        private uint crc;

        #region crc_table
        private static uint[] crcTable = makeCrcTable();
        
        private static uint[] makeCrcTable()
        {
            uint c;
            uint[] crcTable = new uint[256];
            for (int n = 0; n < 256; n++)
            {
                c = (uint)n;
                int k = 8;
                // Eight steps shift out one bit each, LSB first, XOR-ing in the polynomial
                // whenever the bit shifted out is 1.
                while (--k >= 0)
                {
                    if ((c & 1) != 0) 
                    {
                        c = 0xedb88320 ^ (c >> 1); 
                    }
                    else
                    {
                        c = c >> 1; 
                    }
                }
                crcTable[n] = c;
            }
            return crcTable;
        }
        #endregion

        public uint getValue()
        {
            return crc & 0xffffffff;
        }

        public void reset()
        {
            crc = 0;
        }

        public void update(byte[] buf)
        {
            uint index = 0;
            int len = buf.Length;
            // The register is inverted on entry and inverted back on exit, so consecutive calls
            // continue one checksum. An empty buffer leaves crc unchanged.
            uint c = ~crc;
            while (--len >= 0)
            {
                // Each byte selects a table entry through the low 8 bits of register XOR byte, and
                // the register shifts right by 8.
                c = crcTable[((c ^ buf[index++]) & 0xff)] ^ (c >> 8);
            }
            crc = ~c;
        }

        /// <summary>
        /// Processes len bytes starting at buf[off]. The caller must keep off + len within the
        /// buffer.
        /// </summary>
        public void update(byte[] buf, int off, int len)
        {
            uint c = ~crc;
            while (--len >= 0)
            {
                c = crcTable[(int)((c ^ buf[off++]) & 0xff)] ^ (c >> 8);
            }
            crc = ~c;
        }

    }
}
