namespace Intermec.DataCollection.RFID
{
	
	//------------------------------------------------------------------------------
	// <summary> 
	//	This class is analogous to the BasicReaderEvent class. 
	//	
	// </summary>
	//
	//------------------------------------------------------------------------------
	public class EVT_CenterTrigger_EventArgs:System.EventArgs
	{
		/// <summary>
		/// Pulled or released state of the center trigger.
		/// </summary>
		public enum STATE{PULLED = 0x1, RELEASED = 0x2};
		public STATE CenterTriggerState;
		
		internal EVT_CenterTrigger_EventArgs(STATE state)
		{
			CenterTriggerState = state;
		}
	}
}
