using System;

namespace Intermec.DataCollection.RFID{


	/// <summary> This class represents the Event arguments for the EVENT_BATTERY (Battery state) event.
	///</summary>
	///

	public class Battery_EventArgs : EventArgs
	{
		/// <summary> Enumeration of battery states.
		/// </summary>
		public enum BatteryState
		{
			/// <summary>Unknown Battery State </summary>
			UNKNOWN,
			/// <summary>Battery is low </summary>
			LOW,
			/// <summary>Battery is in Operational Mode </summary>
			OPERATIONAL,
			/// <summary>Battery is Charged </summary>
			CHARGED
		};

		#region Properties
		private BatteryState _State;
		/// <summary>
		/// The current state of the battery as interpreted from the string returned by the module.
		/// </summary>
		public BatteryState State
		{
			get
			{
				return _State;
			}
		}

        private string _StateString;
        /// <summary>
        /// The string-based returned by the model for the current battery state.
        /// </summary>
        public string StateString
        {
            get
            {
                return _StateString;
            }
        }
		#endregion

		#region Constructors
        internal Battery_EventArgs(System.String EventData)
        {
            _StateString = EventData;
            // Requires an exact, case-sensitive match with an enum member name. StateString always
            // keeps the raw text.
            if (EventData == BatteryState.LOW.ToString())
            {
                _State = BatteryState.LOW;
            }
            else if (EventData == BatteryState.CHARGED.ToString())
            {
                _State = BatteryState.CHARGED;
            }
            else if (EventData == BatteryState.OPERATIONAL.ToString())
            {
                _State = BatteryState.OPERATIONAL;
            }
            else
            {
                // Any other text, including null or "UNKNOWN" itself, ends up here.
                _State = BatteryState.UNKNOWN;
            }
        }// end constructor
		#endregion

	}// end class

}
