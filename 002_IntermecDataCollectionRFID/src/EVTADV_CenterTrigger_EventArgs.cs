namespace Intermec.DataCollection.RFID{

	/// <summary> This class represents the Event arguments for the EVENT_CENTER_TRIGGER
	/// (Center Button Trigger) event.
	/// </summary>
	public class EVTADV_CenterTrigger_EventArgs:System.EventArgs
	{
		/// <summary>
		/// The values start at 1, so an unset STATE (0) matches neither PULLED nor RELEASED.
		/// </summary>
		public enum STATE
		{ 
			PULLED = 1,
			RELEASED = 2
		};

		/// <summary>Parameterized constructor to allow the creation of custom event args
		/// </summary>
		internal EVTADV_CenterTrigger_EventArgs(STATE state)
		{
			CenterTriggerState = state; 
		}

		public STATE CenterTriggerState;
	}
}
