namespace Intermec.DataCollection.RFID{


	/// <summary> This class represents the Event arguments for the EVENT_BUTTON (RFID Button state) event.
	/// </summary>

	public class EVTADV_RFIDButton_EventArgs:System.EventArgs
	{
		/// <summary>Enumeration of the RFID button IDs
		/// </summary>
		public enum RFIDButtonIDs
		{
			UNKNOWN,
			CENTER,
			MIDDLE,
			LEFT,
			RIGHT
		};

		/// <summary>Enumeration of the RFID button states
		/// </summary>
		public enum RFIDButtonStates
		{
			/// <summary>Unknown button state
			/// </summary>
			UNKNOWN,
			/// <summary>Button is released
			/// </summary>
			RELEASED,
			/// <summary>Button is pressed (pulled or down)
			/// </summary>
			PRESSED,
			/// <summary>Old BRI constant for button is pressed
			/// </summary>
			PULLED = PRESSED,
			/// <summary>Advanced BRI constant for button is pressed
			/// </summary>
			DOWN = PRESSED,
			/// <summary>Old BRI constant for button is up
			/// </summary>
			UP = RELEASED,
			/// <summary>Generic constant 1 for button is down
			/// </summary>
			GENERIC_ON = PRESSED,
			/// <summary>Generic constant 0 for button is up
			/// </summary>
			GENERIC_OFF = RELEASED
		};

		/// <summary>
		/// PULLED, DOWN and GENERIC_ON share the value of PRESSED, and UP and GENERIC_OFF share the
		/// value of RELEASED. A comparison against any alias gives the same result, but a switch
		/// cannot list an alias and its target as separate cases.
		/// </summary>
		private RFIDButtonIDs _ButtonID;
		private RFIDButtonStates _ButtonState;

		#region Properties
		/// <summary>
		/// The ID of the RFID button that changed state.
		/// </summary>
		public RFIDButtonIDs ButtonID
		{
			get
			{
				return this._ButtonID;
			}
		}
		/// <summary>
		/// The current state of the RFID button.
		/// </summary>
		public RFIDButtonStates ButtonState
		{
			get 
			{
				return this._ButtonState;
			}
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Both values are fixed here and are read-only afterwards.
		/// </summary>
		internal EVTADV_RFIDButton_EventArgs(RFIDButtonIDs ButtonID, RFIDButtonStates ButtonState) 
		{
			// Store the button ID
			_ButtonID = ButtonID;

			// Store the button state
			_ButtonState = ButtonState;
		}
		#endregion
	}
}
