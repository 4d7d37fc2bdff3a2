namespace Intermec.DataCollection.RFID
{
    using System;

	/// <summary> An event type for the DCE event reporting status messages from the reader.
	/// The purpose of this event-type is to support special events in DCE-BRIreaders</summary>
    [Serializable]
	public class EVT_DCE_EventArgs : EventArgs
	{
		/// <summary>
		/// Values start at 1. UNKNOWN stays set when EventData is null or its first field is not a
		/// known keyword.
		/// </summary>
		public enum EVENT_TYPES 
		{
			UNKNOWN = 1,
			SHUTDOWN = 2,
			BUTTON = 3,
			DEVICE = 4,
		};
		public EVENT_TYPES EventType;

		private String _DataString = null;
		// Data read by the internal parser, a string from 
		// the event, at the location following the first whitepace
		// Value can be null
		public String DataString
		{
			get 
			{
				return _DataString;
			}
		}

		/// <summary>
		/// Constructor for an EVT_DCE event. Parameter EventData 
		/// can be null.
		/// 
		/// Utilize the internal parser to set _DataString to the
		/// data of the event following the event-type keyword
		/// and field separator (whitespace).
		/// </summary>
		/// <param name="EventData">the original string that holds the DCE EVENT.</param>
		internal EVT_DCE_EventArgs(String EventData) : base()
		{
			EventType = EVENT_TYPES.UNKNOWN;
			
			if (EventData != null)
			{
				String[] feilds = 
					  EventData.Split(new Char[]{' '});
				if (null != feilds && feilds.Length > 0)
				{
					if (feilds[0] == BRIConstants.DCE_EVENT_BUTTON)
					{
						EventType = EVENT_TYPES.BUTTON;
					}
					else if  (feilds[0] == BRIConstants.DCE_EVENT_DEVICE)
					{
						EventType = EVENT_TYPES.DEVICE;
					}
					else if  (feilds[0] == BRIConstants.DCE_EVENT_SHUTDOWN)
					{
						EventType = EVENT_TYPES.SHUTDOWN;
					}
				}
				// look for more data fields.
				if (feilds.Length > 1)
				{
					// Data is everything from the second field on, e.g. "BUTTON CENTER" gives
					// startIndex 7, length 6 and "CENTER". With two spaces in a row, feilds[1] is
					// empty, IndexOf returns 0, and DataString stays null.
					int startIndex = EventData.IndexOf(feilds[1]);
					int length = EventData.Length - startIndex;
					if (startIndex > 0 && length > 0)
					{
						_DataString = EventData.Substring(startIndex, length);
					}
				}

			}
		}
		
		/// <summary>
		/// Returns a new array on each read, or null when there was no data field.
		/// </summary>
		public byte[] Data
		{
			get 
			{
				if (null != _DataString)
				{
					return SupportClass.ToByteArray(_DataString);
				}
				else
				{
					return null;
				}
			}
		}
	}
}
