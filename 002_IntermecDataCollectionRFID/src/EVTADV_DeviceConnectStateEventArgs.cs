namespace Intermec.DataCollection.RFID{


	/// <summary> This class represents the Event arguments for the EVENT_DEVICE
	/// (Device Connect State) event.
	/// </summary>

	public class EVTADV_DeviceConnectStateEventArgs:System.EventArgs
	{
		/// <summary>The BRI state of connection between the reader client and the reader server.
		/// </summary>
		public enum States
		{
			UNKNOWN,
			OFFLINE,
			RECONNECTING,
			CONNECTED
		};

		/// <summary>
		/// Both values are set once in the constructor and have no setters, so a handler sees
		/// exactly the state and reader ID reported for this change.
		/// </summary>
		private States _CnxState;
		private int _ReaderID;

		#region Properties
		/// <summary>
		/// The current states of connection between the reader client and the reader server.
		/// </summary>
		public States DeviceConnectState
		{
			get
			{
				return this._CnxState;
			}
		}
		/// <summary>
		/// The ID number of the reader connection that changed state.  
		/// </summary>
		public int ReaderID
		{
			get 
			{
				return this._ReaderID;
			}
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Built only inside the library. RdrID tells handlers which reader connection changed when
		/// more than one is open.
		/// </summary>
		internal EVTADV_DeviceConnectStateEventArgs(States ConnState, int RdrID) 
		{
			// Store the connect state
			_CnxState = ConnState;

			// Store the reader ID
			_ReaderID = RdrID;
		}
		#endregion
	}
}
