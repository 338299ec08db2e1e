/*
 * Blocks the calling thread for the given number of milliseconds through Thread.Sleep.
 */
using System.Threading;

namespace Eclipse.Plugin.Threading
{
	public class ThreadHelper : IThreadHelper
	{
		public void Sleep (int ms)
		{
			Thread.Sleep (ms);
		}
	}
}
