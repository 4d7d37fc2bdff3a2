namespace Intermec.DataCollection.RFID
{
	
	/// <summary>
	/// Event data for device-control events; the bytes are copied, so the caller's buffer can be
	/// reused after construction.
	/// </summary>
	public class EVT_DCE_EventArgs :System.EventArgs
	{
		public enum EVENT_TYPES{UNKNOWN = 0x1, SHUTDOWN = 0x2, BUTTON = 0x3, DEVICE = 0x4};
		internal bool fIsCenterTrigger = false;
		internal bool fTriggerPull = false;
		public byte[] Data;
		public string DataString;
		public EVENT_TYPES EventType;
		
		internal EVT_DCE_EventArgs(byte[] triggername, int triggerlen, EVENT_TYPES eventType)
		{
			// triggerlen must not exceed the source array length, or Array.Copy throws.
			Data = new byte[triggerlen];
			
			System.Array.Copy(triggername, 0, Data, 0, triggerlen);
			DataString = SupportClass.ToString(Data);
			EventType = eventType;
			// only if button, cache info for center trigger
			if (EventType == EVENT_TYPES.BUTTON)
				CenterTriggerHelper();
		}
		
		internal void  CenterTriggerHelper()
		{
			// BUTTON data must hold a space followed by at least one character; without a space,
			// Substring throws on the -1 index.
			int spacePos = DataString.IndexOf(' ');
			System.String strCenterKeyword = DataString.Substring(0, (spacePos) - (0));
			System.String strCenterTriggerState = DataString.Substring(spacePos + 1, 1);
			
			if (strCenterKeyword.Equals("CENTER"))
				fIsCenterTrigger = true;
			else
				fIsCenterTrigger = false;
			
			// Any state other than "1" counts as released.
			if (strCenterTriggerState.Equals("0"))
				fTriggerPull = false;
			else if (strCenterTriggerState.Equals("1"))
				fTriggerPull = true;
			else
				fTriggerPull = false;
		}
		
		internal enum DEVICE_CONNECT_STATES{OFFLINE = 0x1, RECONNECTING = 0x2, CONNECTED = 0x3};
		
		/// <summary>
		/// Parses the reader ID and state from text such as "EVT:DCE DEVICE 1 CONNECTED EVENT\r\n";
		/// the state runs from after the ID to the next space or carriage return, whichever comes first.
		/// </summary>
		internal static void  DeviceStateHelper(byte[] rawData, out DEVICE_CONNECT_STATES DeviceConnectState, out int ReaderID)
		{
			// Format: EVT:DCE DEVICE 1 CONNECTED EVENT\r\n
			System.String tempRawData = SupportClass.ToString(rawData);
			System.String keyword = SupportClass.ToString(BRIConstants.DCE_EVENT_DEVICE);
			int startIndex = tempRawData.IndexOf(keyword);
			int spaceFoundAt = 1 + tempRawData.IndexOf(' ', startIndex);
			// the ID is only 1 char right now, but ...
			startIndex = tempRawData.IndexOf(' ', spaceFoundAt);
			// The ID is read up to the next space, so IDs of more than one digit parse as well; a
			// non-numeric ID makes Convert throw.
			ReaderID = System.Convert.ToInt32(tempRawData.Substring(spaceFoundAt, startIndex - spaceFoundAt));
			startIndex++;
			spaceFoundAt = tempRawData.IndexOf('\r', startIndex);
			int stateEnd = tempRawData.IndexOf(' ', startIndex);
			if (stateEnd >= 0 && stateEnd < spaceFoundAt)
				spaceFoundAt = stateEnd;
			System.String dceState = tempRawData.Substring(startIndex, spaceFoundAt - startIndex);
			
			// Considered making States a class, but opted for String comparison because of the limited number and that
			// this only occurs when a DEVICE event is received. It will not happen often.
			switch (dceState)
			{
				
				case "CONNECTED":  DeviceConnectState = DEVICE_CONNECT_STATES.CONNECTED;  break;
				
				case "DISCONNECTED":  DeviceConnectState = DEVICE_CONNECT_STATES.OFFLINE;  break;
				
				case "CONNECTING":  DeviceConnectState = DEVICE_CONNECT_STATES.RECONNECTING;  break;
				
				// Any other state word throws with error code 0, which matches no BEX_ constant.
				default:  throw new BasicReaderException("MALFOMED CNX EVT", 0);
				
			}
		}
	}
}
