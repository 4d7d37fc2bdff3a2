/*
 * Holds a raw DCE event as bytes, text and a type code, plus two checks that the button and
 * connect-state argument classes use to classify an event type.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	public class EVTADV_DCE_EventArgs : System.EventArgs
	{
		public enum EVENT_TYPES
		{
			UNKNOWN=1,
			SHUTDOWN,
			BUTTON,
			DEVICE
		}
		public byte[] Data;
		public string DataString;
		public EVENT_TYPES EventType;

		/// <summary>
		/// These helpers test EVT_DCE_EventArgs.EVENT_TYPES, not this class's own EVENT_TYPES enum.
		/// </summary>
		internal static bool IsRFIDButtonEvent(EVT_DCE_EventArgs.EVENT_TYPES et){return (et==EVT_DCE_EventArgs.EVENT_TYPES.BUTTON);}
		internal static bool IsDeviceConnectEvent(EVT_DCE_EventArgs.EVENT_TYPES et){return (et==EVT_DCE_EventArgs.EVENT_TYPES.DEVICE);}

		internal EVTADV_DCE_EventArgs(byte[] data, string datastring,int eventtype)
		{
			Data = data;
			DataString = datastring ;
			// Codes start at 1, so 1 gives UNKNOWN and 4 gives DEVICE.
			EventType=(EVENT_TYPES)eventtype;
		}

	}
}
