/*
 * Carries one event kind as an integer. Its six constants equal the casts of
 * BasicReaderEventArgs.EventTypes members, so handlers can compare EventType without using the
 * enum.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Summary description for EVT_Overflow_EventArgs.
	/// </summary>
	public class EVT_Overflow_EventArgs : System.EventArgs
	{
		public const int EVT_UNKNOWN = (int)BasicReaderEventArgs.EventTypes.EVT_UNKNOWN;
		public const int EVT_TRIGGER = (int)BasicReaderEventArgs.EventTypes.EVT_TRIGGER;
		public const int EVT_RADIO = (int)BasicReaderEventArgs.EventTypes.EVT_RADIO;
		public const int EVT_DCE = (int)BasicReaderEventArgs.EventTypes.EVT_DCE;
		public const int EVT_TAG = (int)BasicReaderEventArgs.EventTypes.EVT_TAG;
		public const int EVT_CENTER_TRIGGER = (int)BasicReaderEventArgs.EventTypes.EVT_CENTER_TRIGGER;

		/// <summary>
		/// Set once in the constructor; any integer is accepted, including values with no matching
		/// constant.
		/// </summary>
		int eventType;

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
