using System;

namespace java.io
{
	/// <summary>Java's InputStream: a source of bytes; Read gives -1 at the end.</summary>
	public abstract class InputStream : IDisposable
	{
		public abstract int Read();

		/// <summary>Bytes left to read.</summary>
		public abstract int Available();

		public virtual void Close()
		{
		}

		public void Dispose()
		{
			Close();
		}
	}
}
