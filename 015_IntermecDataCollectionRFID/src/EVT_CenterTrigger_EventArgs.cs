namespace Intermec.DataCollection.RFID
{
    using System;

	/// <summary> An event type for the center trigger event.</summary>
	public class EVT_CenterTrigger_EventArgs : EventArgs
	{
		/// <summary>
		/// Values start at 1, so the default 0 is not a named state.
		/// </summary>
		public enum STATE {
			PULLED = 1,
			RELEASED = 2
		};
		private STATE _CenterTriggerState;

		public STATE CenterTriggerState
		{
			get
			{
				return _CenterTriggerState;
			}
		}

		internal EVT_CenterTrigger_EventArgs(STATE state) : base()
		{
			_CenterTriggerState = state;
		}
	}
}
