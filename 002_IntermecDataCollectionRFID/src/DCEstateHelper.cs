/*
 * Parses one space-separated DCE event line into typed fields. The first token picks the event
 * type, and the later tokens fill either the button fields or the device fields. All parsing
 * happens in the constructor, so callers build the object from the raw line and then read its
 * internal fields. Fields that an event type does not use keep their default values.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	internal class DCEstateHelper
	{
		/// <summary>
		/// Set on every path past the token-count check, and UNKNOWN when the first token matches
		/// none of the three event names.
		/// </summary>
		internal EVTADV_DCE_EventArgs.EVENT_TYPES   _DCEeventType ;

		internal EVTADV_DeviceConnectStateEventArgs.States _ConnStates ;
		internal EVTADV_RFIDButton_EventArgs.RFIDButtonIDs _Button ;
		internal EVTADV_RFIDButton_EventArgs.RFIDButtonStates _ButtonState ;
		/// <summary>
		/// Set alongside _ButtonState for any button, not only the center one; an unrecognized
		/// state token leaves it at its default.
		/// </summary>
		internal EVTADV_CenterTrigger_EventArgs.STATE _CenterState ;
		private string  [] Splits ;
		/// <summary>
		/// Holds the parsed second token for device events, or -1 when that token is not an
		/// integer.
		/// </summary>
		internal int DeviceID ;
		private void reporterror(string datastr, string errmess)
		{
		}
		internal DCEstateHelper(string datastring)
		{
			try
			{
				// Splitting on a single space means doubled spaces produce empty tokens, which
				// shifts every later token by one position.
				Splits =  datastring.Split(' ') ;
				if(Splits.Length<2)
				{
					reporterror(datastring, "command") ;
					// Returning here leaves every field at its default value, including
					// _DCEeventType.
					return ;
				}
			}
			catch
			{
				reporterror(datastring, "exception") ;
			}
				
			if(Splits[0] == BRIConstants.DCE_EVENT_BUTTON)
			{
				_DCEeventType = EVTADV_DCE_EventArgs.EVENT_TYPES.BUTTON ;
			}
			else if(Splits[0] == BRIConstants.DCE_EVENT_DEVICE)
			{
				_DCEeventType = EVTADV_DCE_EventArgs.EVENT_TYPES.DEVICE ;
			}
			else if(Splits[0] == BRIConstants.DCE_EVENT_SHUTDOWN)
			{
				_DCEeventType = EVTADV_DCE_EventArgs.EVENT_TYPES.SHUTDOWN ;
			}
			else
			{
				_DCEeventType = EVTADV_DCE_EventArgs.EVENT_TYPES.UNKNOWN ;
				reporterror(datastring, "Unknown DCE event") ;
			}
				
			// SHUTDOWN and UNKNOWN reach the default branch, so only the event type is recorded
			// for them.
			switch(_DCEeventType)
			{
				case EVTADV_DCE_EventArgs.EVENT_TYPES.BUTTON :
					if(Splits[1] == BRIConstants.DCE_EVENT_BUTTON_CENTER) 
					{
						_Button = EVTADV_RFIDButton_EventArgs.RFIDButtonIDs.CENTER ;
					}
					else if(Splits[1] == BRIConstants.DCE_EVENT_BUTTON_LEFT) 
					{
						_Button = EVTADV_RFIDButton_EventArgs.RFIDButtonIDs.LEFT ;
					}
						else if(Splits[1] == BRIConstants.DCE_EVENT_BUTTON_MIDDLE) 
					{
						_Button = EVTADV_RFIDButton_EventArgs.RFIDButtonIDs.MIDDLE ;
					}
						else if(Splits[1] == BRIConstants.DCE_EVENT_BUTTON_RIGHT) 
					{
						_Button = EVTADV_RFIDButton_EventArgs.RFIDButtonIDs.RIGHT ;
					}
					else 
					{
						_Button = EVTADV_RFIDButton_EventArgs.RFIDButtonIDs.UNKNOWN ;
						reporterror(datastring, "Unknown button") ;
					}

					// The third token is compared as text, so only exactly "1" or "0" is
					// recognized; "01" falls to UNKNOWN.
					if(Splits[2] == "1")
					{
						_ButtonState = EVTADV_RFIDButton_EventArgs.RFIDButtonStates.PRESSED; 
						_CenterState = EVTADV_CenterTrigger_EventArgs.STATE.PULLED ;
					}
						else if(Splits[2] == "0")
					{
						_ButtonState = EVTADV_RFIDButton_EventArgs.RFIDButtonStates.RELEASED; 
						_CenterState = EVTADV_CenterTrigger_EventArgs.STATE.RELEASED ;
					}
					else 
					{
						_ButtonState = EVTADV_RFIDButton_EventArgs.RFIDButtonStates.UNKNOWN; 
						reporterror(datastring, "Unknown button state") ;
					}
					break ;
				case EVTADV_DCE_EventArgs.EVENT_TYPES.DEVICE :
					try
					{
						// For example "7" gives 7, while "7a" throws FormatException and
						// "99999999999" throws OverflowException, and both of those end in -1
						// below.
						DeviceID = Convert.ToInt32(Splits[1]) ;
					}
					catch
					{
						reporterror(datastring, "Unknown device ID") ;
						DeviceID = -1 ;
					}		
					// The connection state is decoded independently of the ID result, so a
					// DeviceID of -1 can still come with a valid CONNECTED state.
					if(Splits[2] == BRIConstants.DCE_EVENT_DEVICE_CONNECTED)
					{
						_ConnStates = EVTADV_DeviceConnectStateEventArgs.States.CONNECTED ; 
					}
					else if(Splits[2] == BRIConstants.DCE_EVENT_DEVICE_DISCONNECTED)
					{
						_ConnStates = EVTADV_DeviceConnectStateEventArgs.States.OFFLINE ; 
					}
					else if(Splits[2] == BRIConstants.DCE_EVENT_DEVICE_RECONNECTING)
					{
						_ConnStates = EVTADV_DeviceConnectStateEventArgs.States.RECONNECTING ; 
					}
					else 
					{
						_ConnStates = EVTADV_DeviceConnectStateEventArgs.States.UNKNOWN ; 
						reporterror(datastring, "Unknown connecttion state") ;
					}
					break ;
				default :
					break ;
			}			
		}
	}
}
