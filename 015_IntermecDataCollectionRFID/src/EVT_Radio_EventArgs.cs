namespace Intermec.DataCollection.RFID
{
    using System;

	/// <summary> An event type for the radio status messages from the reader.
	/// The purpose of this event-type is to support special events in radio-enabled
	/// readers.
	/// 
	/// The event consists of an integer that becomes the RadioDutyCycleTimeleft, as well
	/// as a special qualifier.
	/// 
	/// An instance of the constructor for this class assumes the parameter has
	/// already been verified to contain the proper string</summary>
    
	public class EVT_Radio_EventArgs : EventArgs
	{
		private int _RadioDutyCycleTimeleft = 0;

        public int RadioDutyCycleTimeleft
        {
            get
            {
                return _RadioDutyCycleTimeleft;
            }
        }

		/// <summary>
		/// Constructor for a RADIO event.
		/// </summary>
		/// <param name="EventData">the original string that holds the RADIO EVENT.</param>
		internal EVT_Radio_EventArgs(String EventData) : base()
		{
			// EventData must not be null. It needs exactly three space-separated words, and the
			// third is parsed, e.g. "A B 42" gives 42. Any other word count or an unparsable
			// number leaves 0.
			String[] words = 
				  EventData.Split(new Char[]{' '});
			if ( words.Length == 3 )
			{
				try
				{
					_RadioDutyCycleTimeleft = Convert.ToInt32( words[ 2 ] );
				}
				catch
				{
				}
			}
		}
	}
}
