/*
 * Delivers a radio duty-cycle event to handlers. The time left is passed to the internal
 * constructor and exposed as a public field.
 */
namespace Intermec.DataCollection.RFID
{
	
	//------------------------------------------------------------------------------
	// <summary> 
	// 	EVT:RADIO DUTY_CYCLE TIMELEFT [msec]/NA
	// </summary>
	//
	//------------------------------------------------------------------------------
	public class EVT_Radio_EventArgs:System.EventArgs
	{
		public int RadioDutyCycleTimeleft;
		
		internal EVT_Radio_EventArgs(int radioDutyCycleTimeleft)
		{
			RadioDutyCycleTimeleft = radioDutyCycleTimeleft;
		}
	}
}
