/*
 * Carries reader event data to handlers: a tag event keeps its text and builds UTF-8 bytes from it
 * on each Data read, returning null for null text, and an overflow event keeps only an integer
 * type.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	
    public class EVT_Tag_EventArgs : EventArgs
	{
		public System.String DataString;
		public byte[] Data
		{
			get
			{
				if (DataString != null)
					return SupportClass.ToByteArray(DataString);
				
				return null;
			}
		}
		
		internal EVT_Tag_EventArgs(System.String tagdata)
		{
			DataString = tagdata;
		}
    }

	public class EVT_Overflow_EventArgs : EventArgs
	{
		public const int EVT_UNKNOWN = 1;
		public const int EVT_TRIGGER = 2;
		public const int EVT_RADIO = 3;
		public const int EVT_DCE = 4;
		public const int EVT_TAG = 5;
		/// <summary>
		/// These values equal the same-named members of BasicReaderEventArgs.EventTypes, where 6 is
		/// EVT_READER_RECONNECTED.
		/// </summary>
		public const int EVT_CENTER_TRIGGER = 7;

	    private int eventType;
		
        internal EVT_Overflow_EventArgs(int aEventType)
		{
			eventType = aEventType;
		}
		
        public virtual int EventType
		{
			get
			{
				return eventType;
			}
		}
	}
}
