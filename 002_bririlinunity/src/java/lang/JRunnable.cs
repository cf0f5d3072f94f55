/*
 * A unit of work that JThread can run on a background thread.
 */
namespace java.lang
{
	public interface JRunnable
	{
		void Run();
	}
}
