/*
 * Carries the radio duty cycle time left, stored as given.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	public class EVTADV_Radio_EventArgs : System.EventArgs
	{
		public int RadioDutyCycleTimeleft;
		
		internal EVTADV_Radio_EventArgs(int radioDutyCycleTimeleft)
		{
			this.RadioDutyCycleTimeleft = radioDutyCycleTimeleft;
		}
	}
}
