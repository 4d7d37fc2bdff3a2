using System;
using System.Threading;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// PocketPC has a 10ms timer resolution. Hard coded 10 ms.
	/// </summary>
	internal class TimeBase
	{
		const uint CFTickMax = 500;  // limit the overhead of the timer.
		const uint CFTickMin = 2;    // limit for determining time-outs. ( = Environment.TickCount)

		private uint CFTickInterval = 10; // ms
		// each tick is equal to.
		private System.Threading.Timer m_Timer = null;
		/// <summary>
		/// Incremented from the timer thread without synchronization.
		/// </summary>
		public long Ticks;					// 10ms ticks since start.

		public TimeBase()
		{
			TimerCallback timerDelegate = new TimerCallback(TickBase);

			// Create a timer that calls TickBase
			m_Timer = new System.Threading.Timer(timerDelegate, null, 
				CFTickInterval, CFTickInterval);
		}

		private void TickBase(Object o)
		{
			Ticks ++;
		}

		public long Milliseconds
		{
			// Uses the current interval, so after TickInterval changes, ticks counted at the old
			// rate are scaled by the new one.
			get {return Ticks * CFTickInterval;}
		}

		public UInt32 TickInterval
		{
			get
			{
				return CFTickInterval;
			}
			set	
			{
				// Values outside 2 to 500 ms are ignored silently.
				if (value >= CFTickMin && value <= CFTickMax)
				{
					CFTickInterval = value;
					if (m_Timer != null)
						m_Timer.Change(value, value);
				}
			}
		}

		public void Dispose()
		{
			try
			{
				if (m_Timer != null)
				{
					m_Timer.Dispose();
					m_Timer = null;
				}
			}
			catch {}
		}
	}
}
