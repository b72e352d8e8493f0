/*
 * Wraps a MemoryStream with a BinaryWriter or a BinaryReader to build and parse binary messages. A
 * buffer made without data can only write, and one made from a byte array can only read, because
 * the other helper stays null. Integers use BinaryWriter's little-endian order. Floats and doubles
 * are byte-reversed on write and again on read, so the two steps undo each other. Strings and byte
 * arrays carry a length prefix that the matching read method consumes first.
 */
using System;
using System.IO;
using System.Text;
using System.Net;

namespace Framework.Utility
{
    /// <summary>
    /// 封装系统类，已支持写大端法，该类非线程安全，需要注意
    /// </summary>
    public class ByteBuffer
    {
        /// <summary>
        /// Shared by whichever of writer or reader the constructor creates. Close disposes it and
        /// nulls all three fields, so any later call throws.
        /// </summary>
        MemoryStream stream = null;
        BinaryWriter writer = null;
        BinaryReader reader = null;

        public ByteBuffer()
        {
            stream = new MemoryStream();
            writer = new BinaryWriter(stream);
        }

        public ByteBuffer(byte[] data)
        {
            // A null array falls back to an empty writable buffer instead of a reader.
            if (data != null)
            {
                stream = new MemoryStream(data);
                reader = new BinaryReader(stream);
            }
            else
            {
                stream = new MemoryStream();
                writer = new BinaryWriter(stream);
            }
        }

		public void Close()
		{
			if (writer != null)	writer.Close();
			if (reader != null)	reader.Close();

			stream.Close();
			writer = null;
			reader = null;
			stream = null;
		}

        // Write	
        public void WriteByte(byte v)
        {
            writer.Write(v);
        }

        public void WriteInt(int v)
        {
            writer.Write(v);
        }

        public void WriteShort(ushort v)
        {
            writer.Write(v);
        }

        public void WriteLong(long v)
        {
            writer.Write(v);
        }

        public void WriteFloat(float v)
        {
            // BitConverter uses host byte order, so on a little-endian host the reversal puts the
            // bytes in big-endian order. Rebuilding a float from them makes BinaryWriter emit that
            // reversed sequence.
            byte[] temp = BitConverter.GetBytes(v);
            Array.Reverse(temp);
            writer.Write(BitConverter.ToSingle(temp, 0));
        }

        public void WriteDouble(double v)
        {
            byte[] temp = BitConverter.GetBytes(v);
            Array.Reverse(temp);
            writer.Write(BitConverter.ToDouble(temp, 0));

        }

        public void WriteString(string v)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(v);
            // The prefix is the UTF-8 byte count, not the character count: "héllo" writes 6 as a
            // two-byte value, then 6 bytes.
            writer.Write((ushort)bytes.Length);
            writer.Write(bytes);
        }

        public void WriteBytes(byte[] v)
        {
            // Unlike WriteString, the prefix here is a four-byte int, which ReadBytes() reads
            // back.
            writer.Write(v.Length);
            writer.Write(v);
        }

        //Read

        public byte ReadByte()
        {
            return reader.ReadByte();
        }

        public int ReadInt()
        {
            return reader.ReadInt32();
        }

        public UInt16 ReadShort()
        {
            return (UInt16)reader.ReadInt16();
        }

        public long ReadLong()
        {
            return reader.ReadInt64();
        }

        public float ReadFloat()
        {
            // Reverses the bytes again, undoing the reversal applied by WriteFloat.
            byte[] temp = BitConverter.GetBytes(reader.ReadSingle());
            Array.Reverse(temp);
            return BitConverter.ToSingle(temp, 0);
        }

        public double ReadDouble()
        {
            byte[] temp = BitConverter.GetBytes(reader.ReadDouble());
            Array.Reverse(temp);
            return BitConverter.ToDouble(temp, 0);
        }

        public string ReadString()
        {			
            // Reads the two-byte prefix written by WriteString, then exactly that many bytes.
            ushort len = ReadShort();

            byte[] buffer = new byte[len];
            buffer = reader.ReadBytes(len);

            return System.Text.Encoding.UTF8.GetString(buffer);
        }

        public byte[] ReadBytes()
        {
            int len = ReadInt();
            return reader.ReadBytes(len);
        }

        public byte[] ToBytes()
        {
            // Flushing moves buffered writes into the stream. ToArray then returns the whole
            // content, whatever the stream position. This only works on a write buffer, since
            // writer is null otherwise.
            writer.Flush();
            return stream.ToArray();
        }

        public void Flush()
        {
            writer.Flush();
        }
        /// <summary>
        /// 单独写入字节数组
        /// </summary>
        public void WriteBytesOnly(byte[] v)
        {
            // Writes no length prefix, so the reader must already know the size, for example by
            // calling ReadBytes(int).
            writer.Write(v);
        }

        public void WriteStringOnly(string v)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(v);
            writer.Write(bytes);
        }
        /// <summary>
        /// 读取出固定长度的字节
        /// </summary>
        public byte[] ReadBytes(int len)
        {
            return reader.ReadBytes(len);
        }

        public long ReadLongNetworkToHostOrder()
        {
            // Reads eight bytes as little-endian, then NetworkToHostOrder swaps them on a
            // little-endian host, so the bytes are taken as big-endian.
            return IPAddress.NetworkToHostOrder(reader.ReadInt64());
        }
    }
}
