using System;

namespace Intermec.DataCollection.RFID{


	/// <summary> This class represents the Event arguments for the EVENT_GPIO (GPIO trigger state) event.
	///</summary>
	public class EVTADV_GPIO_EventArgs:System.EventArgs
	{
		#region Properties
		private string _TriggerNameString;
		public byte[] TriggerName
		{
			get
			{
				byte[] retValue = null;

				if (_TriggerNameString != null) 
				{
					retValue = SupportClassAdv.ToByteArray(_TriggerNameString);
				}

				return retValue;
			}
		}

		public string TriggerNameString
		{
			get 
			{
				return _TriggerNameString;
			}
		}

        private int _GPIOstate;
        public int GPIOstate
        {
            get 
            {
                return _GPIOstate;
            }
        }
        #endregion
       
        #region Constructors

		internal EVTADV_GPIO_EventArgs(System.String EventData) 
		{
			String sQuote = SupportClassAdv.ToString(BRIConstants.TRIGGER_NAME_END);

			// Find the end quote index
            int nQuoteIdx = EventData.IndexOf(sQuote);
			// The trigger name runs up to the end-quote marker. An index above 0 requires a
			// non-empty name. If the marker is missing, the name stays null and the state stays 0.
			if(nQuoteIdx > 0)
			{
				_TriggerNameString = EventData.Substring(0, nQuoteIdx);

                // Advanced BRI:
                try
                {
                    // A state that is missing or not a number leaves GPIOstate at 0.
                    String sState = EventData.Substring(nQuoteIdx + sQuote.Length + 1); // +1 for space 
                    _GPIOstate = Convert.ToInt32(sState);
                }
                catch {}
            }
        }
        #endregion
    }
}
