/*
 * Takes the trigger name from between the first two double quotes and the trimmed remainder as
 * MacroOutput; with fewer than two quotes, all properties keep their defaults (null, null, false).
 */
using System;

namespace Intermec.DataCollection.RFID{
	/// <summary>
	/// Event data for TriggerNotifytrigger()
	/// </summary>
	public class TriggerAction_EventArgs:System.EventArgs
	{
		public string TriggerName
		{
			get 
			{
				return this._TriggerName; 
			} 
		}
		public string MacroOutput
		{
			get 
			{
				return this._MacroOutput; 
			} 
		}
		public bool MacroComplete
		{
			get 
			{
				return this._MacroComplete;
			} 
		}

		private string _TriggerName;
		private string _MacroOutput;
		private bool _MacroComplete;
		
		internal TriggerAction_EventArgs(string EventData)
		{
			// Pull out the trigger name
			int Idx1 = EventData.IndexOf( '"');
			if(Idx1 >= 0)
			{
				int Idx2 = EventData.IndexOf('"', Idx1+1);
				if(Idx2 > Idx1)
				{
					// For example, TRIGGER "t1" OK> gives Idx1=8 and Idx2=11, so the name is "t1",
					// and " OK>" trims to "OK>", which sets MacroComplete.
					_TriggerName = EventData.Substring(Idx1+1, Idx2 - Idx1 - 1);
					_MacroOutput = EventData.Substring(Idx2+1).Trim();
					if (MacroOutput == "OK>")
					{
						_MacroComplete = true;
						_MacroOutput = MacroOutput;
					}
					else
					{
						_MacroComplete = false;
                    }
                }
            }
        }
    }
}
