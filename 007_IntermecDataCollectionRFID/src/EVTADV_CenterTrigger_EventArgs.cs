/*
 * Carries a center trigger change; the internal constructor casts the raw integer, so 1 gives
 * PULLED and 2 gives RELEASED.
 */
using System;

namespace Intermec.DataCollection.RFID
{
    public class EVTADV_CenterTrigger_EventArgs : System.EventArgs
    {
        public enum STATE
        {
            PULLED = 1,
            RELEASED = 2
        }

        public EVTADV_CenterTrigger_EventArgs.STATE CenterTriggerState;

        internal EVTADV_CenterTrigger_EventArgs(int state)
        {
            // An enum cast does not check range, so any other integer is kept as an unnamed STATE
            // value.
            CenterTriggerState = (EVTADV_CenterTrigger_EventArgs.STATE)state;
        }
    }
 
}
