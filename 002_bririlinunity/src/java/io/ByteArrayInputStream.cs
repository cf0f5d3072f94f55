/*
 * Reads a byte array in order: Read returns each byte as 0-255, then -1 at the end.
 */
namespace java.io
{
	public class ByteArrayInputStream : InputStream
	{
		private readonly byte[] data_;
		private int pos_;

		public ByteArrayInputStream(byte[] data)
		{
			data_ = data;
		}

		public override int Read()
		{
			return pos_ < data_.Length ? data_[pos_++] : -1;
		}

		public override int Available()
		{
			return data_.Length - pos_;
		}
	}
}
