/*
 * Carries a center trigger's state, pulled or released, which is fixed at construction and can
 * only be read by handlers.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Summary description for EVT_CenterTrigger_EventArgs.
	/// </summary>
	public class EVT_CenterTrigger_EventArgs : System.EventArgs
	{
		public enum STATE
		{
			PULLED = 1,
			RELEASED = 2,
		}
		private STATE _CenterTriggerState;
		public STATE CenterTriggerState{get{return _CenterTriggerState;}}
		internal EVT_CenterTrigger_EventArgs(STATE state)
		{
			_CenterTriggerState = state;
		}

	}
}
