/*
 * Turns the text of a DCE event into a kind and a payload. The first space-separated word picks
 * BUTTON, DEVICE or SHUTDOWN; anything else stays UNKNOWN. The text from the second word onward
 * becomes DataString. Data converts it with SupportClass.ToByteArray, or returns null when there
 * was no second word.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Summary description for EVT_DCE_EventArgs.
	/// </summary>
	public class EVT_DCE_EventArgs : System.EventArgs
	{
		public enum EVENT_TYPES
		{
			UNKNOWN = 1,
			SHUTDOWN = 2,
			BUTTON = 3,
			DEVICE = 4,
		}
		public EVENT_TYPES EventType;
		private String _DataString;
		public String DataString{get{return _DataString;}}
		// Returns the string passed in the event.
		internal EVT_DCE_EventArgs(String EventData)
		{
			this.EventType = EVENT_TYPES.UNKNOWN;
			if (EventData != null)
			{
				String[] words = EventData.Split((new char[]{' '}));
				if (words != null && words.Length > 0)
				{
					if (words[0] == BRIConstants.DCE_EVENT_BUTTON)
					{
						EventType = EVENT_TYPES.BUTTON;
					}
					else if (words[0] == BRIConstants.DCE_EVENT_DEVICE)
					{
						EventType = EVENT_TYPES.DEVICE;
					}
					else if (words[0] == BRIConstants.DCE_EVENT_SHUTDOWN)
					{
						EventType = EVENT_TYPES.SHUTDOWN;
					}
				}
				if (words.Length > 1)
				{
					// Example: "DEVICE CONNECTED" gives nStart 7 and DataString "CONNECTED". An
					// empty second word from a double space gives nStart 0 and leaves DataString
					// null.
					int nStart = EventData.IndexOf(words[1]);
					int nLength = EventData.Length - nStart;
					if (nStart > 0 && nLength > 0)
					{
						this._DataString = EventData.Substring(nStart, nLength);
					}
				}
			}
		}
		// Returns the string passed in the event.
		public byte[] Data{get{
								if (this._DataString != null)
								{
									return SupportClass.ToByteArray(this._DataString);
								}
								return null;
							}
		}
	}
}
