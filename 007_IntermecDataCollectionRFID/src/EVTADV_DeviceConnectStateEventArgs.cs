/*
 * Parses connect-state event text of the form reader number, space, state word into a reader ID
 * and a States value. Parsing runs only when the event type is DEVICE. Otherwise readerID stays 0
 * and CnxState stays 0, which is no named state.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	public class EVTADV_DeviceConnectStateEventArgs : System.EventArgs
	{
		private States CnxState;
		public enum States
		{
			OFFLINE = 1,
			RECONNECTING = 2,
			CONNECTED = 3
		}
		public States DeviceConnectState{get{return CnxState;}}

		private int readerID=0;
		public int ReaderID{get{return readerID;}}

		internal EVTADV_DeviceConnectStateEventArgs(EVT_DCE_EventArgs EvtArgs)
		{
			if (EVTADV_DCE_EventArgs.IsDeviceConnectEvent(EvtArgs.EventType))
			{
				try
				{
					DeviceStateHelper(EvtArgs);
				}
				catch (Exception e)
				{
					// An unknown state word is rethrown as is. Any other failure becomes a
					// malformed-event error, for example a missing space, which makes Substring
					// get -1, or a non-numeric reader number.
					if (e.Message == "UNKNOWN CNX STATE")
						throw e;
					else
						throw new BRIParserException("MALFOMED CNX EVT",0);
				}
			}
		}
		private void DeviceStateHelper(EVT_DCE_EventArgs EvtArgs)
		{
			int SeparatorIndex = EvtArgs.DataString.IndexOf(' ');
			readerID = Convert.ToInt32(EvtArgs.DataString.Substring(0,SeparatorIndex));
			
			// Everything after the first space is the state word, so "2 CONNECTING" gives reader 2
			// and RECONNECTING.
			string CnxStateString = EvtArgs.DataString.Substring(SeparatorIndex+1,EvtArgs.DataString.Length-SeparatorIndex-1);
			switch (CnxStateString)
			{
				case "CONNECTED":
				{
					CnxState = States.CONNECTED;
					break;
				}
				case "DISCONNECTED":
				{
					CnxState = States.OFFLINE;
					break;
				}
				case "CONNECTING":
				{
					CnxState = States.RECONNECTING;
					break;
				}
				default:
					throw new BRIParserException("UNKNOWN CNX STATE",0);
			}
		}
	}
}
