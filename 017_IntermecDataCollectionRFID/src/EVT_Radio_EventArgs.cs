/*
 * Reads an integer from the third word of radio event text, e.g. "A B 40" gives 40. Any other word
 * count, or a number that cannot be parsed, leaves the value at 0.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Summary description for EVT_Radio_EventArgs.
	/// </summary>
	public class EVT_Radio_EventArgs : System.EventArgs
	{
		private int _RadioDutyCycleTimeleft;
		public int RadioDutyCycleTimeleft{get{return _RadioDutyCycleTimeleft;}}
		internal EVT_Radio_EventArgs(String EventData)
		{
			String[] words = EventData.Split((new char[]{' '}));
			if (words.Length == 3)
			{
				try 
				{
					_RadioDutyCycleTimeleft = System.Convert.ToInt32(words[2]);
				}
				catch{}
			}
		}
	}
}
