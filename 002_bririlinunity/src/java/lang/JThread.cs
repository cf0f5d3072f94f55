using System.Threading;

namespace java.lang
{
	/// <summary>Java's Thread: a background thread running a runnable or a delegate.</summary>
	public class JThread
	{
		private readonly Thread thread_;

		public JThread(JRunnable runnable) : this(new ThreadStart(runnable.Run))
		{
		}

		public JThread(ThreadStart body)
		{
			thread_ = new Thread(body);
			thread_.IsBackground = true;
		}

		public void Start()
		{
			thread_.Start();
		}

		public void Interrupt()
		{
			thread_.Interrupt();
		}

		public static void Sleep(long ms)
		{
			Thread.Sleep((int)ms);
		}
	}
}
