using System;
using System.Text;
using java.io;

namespace bririlin.unity.util
{
	/// <summary>
	/// Reads and writes values on the java.io streams, big-endian as Java's DataOutputStream. A
	/// string is its UTF-8 length (-1 for null) and bytes; a byte block with its length prefix.
	/// </summary>
	public static class StreamUtil
	{
		public static void WriteByte(OutputStream os, int v)
		{
			os.Write(v & 0xff);
		}

		public static void WriteBoolean(OutputStream os, bool v)
		{
			os.Write(v ? 1 : 0);
		}

		public static void WriteInt(OutputStream os, int v)
		{
			for (int shift = 24; shift >= 0; shift -= 8) {
				os.Write((v >> shift) & 0xff);
			}
		}

		public static void WriteLong(OutputStream os, long v)
		{
			WriteInt(os, (int)(v >> 32));
			WriteInt(os, (int)v);
		}

		public static void WriteFloat(OutputStream os, float v)
		{
			WriteInt(os, BitConverter.SingleToInt32Bits(v));
		}

		public static void WriteString(OutputStream os, string s)
		{
			Write(os, s == null ? null : Encoding.UTF8.GetBytes(s));
		}

		/// <summary>Writes a block; with withLength its size goes first so that Read finds its end.</summary>
		public static void Write(OutputStream os, byte[] data, bool withLength = true)
		{
			if (withLength) {
				WriteInt(os, data == null ? -1 : data.Length);
			}
			if (data != null) {
				os.Write(data, 0, data.Length);
			}
		}

		public static int ReadByte(InputStream s)
		{
			int b = s.Read();
			if (b < 0) {
				throw new System.IO.EndOfStreamException();
			}
			return b;
		}

		public static bool ReadBoolean(InputStream s)
		{
			return ReadByte(s) != 0;
		}

		public static int ReadInt(InputStream s)
		{
			int v = 0;
			for (int i = 0; i < 4; i++) {
				v = (v << 8) | ReadByte(s);
			}
			return v;
		}

		public static long ReadLong(InputStream s)
		{
			long hi = ReadInt(s);
			return (hi << 32) | (uint)ReadInt(s);
		}

		public static float ReadFloat(InputStream s)
		{
			return BitConverter.Int32BitsToSingle(ReadInt(s));
		}

		public static string ReadString(InputStream s)
		{
			byte[] bytes = Read(s);
			return bytes == null ? null : Encoding.UTF8.GetString(bytes);
		}

		/// <summary>Reads a block written with its length; without it, the rest of the stream.</summary>
		public static byte[] Read(InputStream s, bool withLength = true)
		{
			int len = withLength ? ReadInt(s) : s.Available();
			if (len < 0) {
				return null;
			}
			byte[] bytes = new byte[len];
			for (int i = 0; i < len; i++) {
				bytes[i] = (byte)ReadByte(s);
			}
			return bytes;
		}
	}
}
