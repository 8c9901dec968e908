using System;
using System.Threading;

namespace EVTADOR.Threading
{
	/// <summary>
	/// A monitor lock taken with a time limit, released when the lock is disposed:
	/// using (TimedLock.Lock(target)) { ... }
	/// </summary>
	public sealed class TimedLock : IDisposable
	{
		/// <summary>
		/// How long Lock waits for the monitor before it gives up.
		/// </summary>
		private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(10);

		private object m_target;

		private TimedLock(object target)
		{
			m_target = target;
		}

		/// <summary>
		/// Takes the monitor on the object, waiting at most ten seconds.
		/// </summary>
		/// <param name="target">The object to lock.</param>
		/// <returns>The held lock; dispose it to release the monitor.</returns>
		/// <exception cref="TimeoutException">The monitor was not obtained in time.</exception>
		public static TimedLock Lock(object target)
		{
			if (!Monitor.TryEnter(target, DefaultTimeout))
			{
				throw new TimeoutException("Timed out waiting for a lock.");
			}
			return new TimedLock(target);
		}

		/// <summary>
		/// Releases the monitor; a second call does nothing.
		/// </summary>
		public void Dispose()
		{
			object target = Interlocked.Exchange(ref m_target, null);
			if (target != null)
			{
				Monitor.Exit(target);
			}
		}
	}
}
