/*
 * Gathers written bytes in memory for ToByteArray to return as a new array.
 */
using System.IO;

namespace java.io
{
	public class ByteArrayOutputStream : OutputStream
	{
		private readonly MemoryStream buffer_ = new MemoryStream();

		public override void Write(int b)
		{
			// Only the low 8 bits count: 300 becomes 44.
			buffer_.WriteByte((byte)b);
		}

		public override void Write(byte[] b, int off, int len)
		{
			buffer_.Write(b, off, len);
		}

		public byte[] ToByteArray()
		{
			return buffer_.ToArray();
		}
	}
}
