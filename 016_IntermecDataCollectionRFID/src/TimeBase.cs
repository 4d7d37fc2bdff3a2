/*
 * Counts timer ticks from construction and turns them into elapsed milliseconds by multiplying by
 * the current tick interval. A System.Threading.Timer calls TickBase once per interval, and the
 * interval can be changed within fixed bounds.
 */
using System;
using System.Threading;

namespace Intermec.DataCollection.RFID
{
    internal class TimeBase
    {
        private Timer m_Timer = null;
        const UInt32 CFTickMax = 500;		// Cannot be larger than Int.MaxVal !!!!!!!!!
        const UInt32 CFTickMin = 2;      	// Cannot be less than 2
        private UInt32 CFTickInterval = 10;	// This is the interval in milliseconds

        public Int64 Ticks = 0;				// This is the number of ticks since object instancing.

        public TimeBase()
        {
            TimerCallback tcb = new TimerCallback(TickBase);
            m_Timer = new Timer(tcb, null, CFTickInterval, CFTickInterval);
        }

        private void TickBase(Object o)
        { Ticks++; }

        public Int64 Milliseconds
        {
		    // E.g. 250 ticks at the default 10 ms interval give 2500.
		    get { return Ticks*CFTickInterval; }
        }

        public UInt32 TickInterval
        {
            get { return CFTickInterval;}
            set
            {
                // Values outside 2 to 500 ms are ignored without error and leave the timer
                // unchanged.
                if ((CFTickMin <= value) && (CFTickMax >= value))
                {
                    CFTickInterval = value;
                    if (m_Timer != null) { m_Timer.Change(value, value); }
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
