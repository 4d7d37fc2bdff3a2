/*
 * Parses RFID button event text such as "LEFT 1" into a button ID and a state, only when the event
 * type is BUTTON. For any other event type, the button ID stays 0, which is no named ID, and the
 * state stays RELEASED.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	public class EVTADV_RFIDButton_EventArgs : System.EventArgs
	{
		public enum RFIDButtonIDs
		{
			CENTER=1,LEFT,RIGHT
		}
		public enum RFIDButtonStates
		{
			RELEASED=0,PRESSED,UNKNOWN=-1
		}
		
		private RFIDButtonIDs _ButtonID;
		private RFIDButtonStates _ButtonState;
		public RFIDButtonIDs ButtonID{get{return _ButtonID;}}
		public RFIDButtonStates ButtonState{get{return _ButtonState;}}

		internal EVTADV_RFIDButton_EventArgs(EVT_DCE_EventArgs EvtArgs)
		{
			if (EVTADV_DCE_EventArgs.IsRFIDButtonEvent(EvtArgs.EventType))
			{
				// With no space the index is -1, and the Substring calls below throw.
				int SeparatorIndex = EvtArgs.DataString.IndexOf(' ');
				switch(EvtArgs.DataString.Substring(0,SeparatorIndex))
				{
					case "CENTER":
					{
						_ButtonID = RFIDButtonIDs.CENTER;
						break;
					}
					case "RIGHT":
					{
						_ButtonID = RFIDButtonIDs.RIGHT;
						break;
					}
					case "LEFT":
					{
						this._ButtonID = RFIDButtonIDs.LEFT;
						break;
					}
					// An unrecognized button name falls back to CENTER instead of failing.
					default:
					{
						this._ButtonID = RFIDButtonIDs.CENTER;
						break;
					}
				}
					// Only the one character after the space is read, so "RIGHT 0" gives RELEASED
					// and "RIGHT 10" gives PRESSED. Any other character gives UNKNOWN.
					switch(EvtArgs.DataString.Substring(SeparatorIndex + 1,1))
				{
					case "0":
					{
						this._ButtonState = RFIDButtonStates.RELEASED;
						break;
					}
					case "1":
					{
						this._ButtonState = RFIDButtonStates.PRESSED;
						break;
					}
					default:
					{
						this._ButtonState = RFIDButtonStates.UNKNOWN;
						break;
					}
				}
			}
		}
	}
}
