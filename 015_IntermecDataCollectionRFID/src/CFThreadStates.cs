/*
 * Thin static wrappers over Monitor.Wait and Monitor.Pulse; callers must hold the lock on obj.
 */
namespace Intermec.DataCollection.RFID
{
    using System;
    using System.Threading;

    class CFThreadStates
    {
        public static bool Wait(Object obj)
        {
            return Monitor.Wait(obj);
        }

        public static bool Wait(Object obj, int MsTimeout,out bool fInterruptStatus)
        {
            // Always false here; the return value is false when the timeout ends without a pulse.
            fInterruptStatus = false;
            return Monitor.Wait(obj, MsTimeout);
        }

        public static void Pulse(Object obj)
        {
            Monitor.Pulse(obj);
        }
    }

}
