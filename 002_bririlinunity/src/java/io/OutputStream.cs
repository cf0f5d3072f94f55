/*
 * Subclasses supply the one-byte Write, which the array Write calls byte by byte; Dispose only
 * calls Close.
 */
using System;

namespace java.io
{
	/// <summary>Java's OutputStream: a sink of bytes.</summary>
	public abstract class OutputStream : IDisposable
	{
		public abstract void Write(int b);

		public virtual void Write(byte[] b, int off, int len)
		{
			for (int i = 0; i < len; i++) {
				Write(b[off + i]);
			}
		}

		public virtual void Close()
		{
		}

		public void Dispose()
		{
			Close();
		}
	}
}
