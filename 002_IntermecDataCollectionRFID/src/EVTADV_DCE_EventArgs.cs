using System;

namespace Intermec.DataCollection.RFID{
	/// <summary>
	/// Event object for DCE events.
	/// </summary>
	public class EVTADV_DCE_EventArgs
		: System.EventArgs
	{
		/// <summary>
		/// Event types
		/// </summary>
		public enum EVENT_TYPES
		{
			UNKNOWN,
			SHUTDOWN,
			BUTTON,
			DEVICE
		};


		#region Properties
		/// <summary>
		/// Stays null when nothing follows the event name, and Data then returns null too.
		/// </summary>
		private string _DataString;
        /// <summary>Get the raw data returned by the DCE event.</summary>
        public byte[] Data
        {
            get
            {
                byte[] retValue = null;
                if (_DataString != null)
                {
                    // Encodes as UTF-8 and returns a new array on every call. Changing the
                    // returned bytes does not change DataString.
                    retValue = SupportClassAdv.ToByteArray(_DataString);
                }
                return retValue;
            }
        }

        /// <summary>Get the raw data returned by the DCE event.</summary>
        public string DataString
        {
            get
            {
                return _DataString;
            }
        }

		private EVENT_TYPES _EventType;
		/// <summary>
		/// Type of DCE event
		/// </summary>
		public EVENT_TYPES EventType
		{
			get
			{
				return _EventType;
			}
		}
		#endregion

		/// <summary>
		/// Determines if the received DCE event is an Advanced BRI RFID Button event.
		/// </summary>
		internal static bool IsRFIDButtonEvent(EVENT_TYPES et)
		{
			return (et == EVENT_TYPES.BUTTON);
		}
		/// <summary>
		/// Determines if the received DCE event is an Advanced BRI Device Connect event.
		/// </summary>
		internal static bool IsDeviceConnectEvent(EVENT_TYPES et)
		{
			return (et == EVENT_TYPES.DEVICE);
		}

        internal EVTADV_DCE_EventArgs(string datastring)
            : base()
        {
            // Stays UNKNOWN when the input is null or when its first word matches none of the DCE
            // event constants.
            _EventType = EVENT_TYPES.UNKNOWN;
            if (datastring != null)
            {

                char[] separators = new char[1];
                separators[0] = ' ';
                String[] parts;

                // Splits on single spaces only, so two spaces in a row give an empty part.
                parts = datastring.Split(separators);
                if (parts != null && parts.Length > 0)
                {
                    if (parts[0] == BRIConstants.DCE_EVENT_BUTTON)
                    {
                        _EventType = EVENT_TYPES.BUTTON;
                    }
                    else if (parts[0] == BRIConstants.DCE_EVENT_DEVICE)
                    {
                        _EventType = EVENT_TYPES.DEVICE;
                    }
                    else if (parts[0] == BRIConstants.DCE_EVENT_SHUTDOWN)
                    {
                        _EventType = EVENT_TYPES.SHUTDOWN;
                    }
                }
                // The first word is the event name. Everything from the second word to the end
                // becomes DataString.
                if (parts.Length > 1)
                {
                    // IndexOf finds the first place the second word's text appears. start > 0
                    // keeps the payload from beginning at the event name.
                    int start = datastring.IndexOf(parts[1]);
                    int length = datastring.Length - start;
                    if (start > 0 && length > 0)
                    {
                        // Strip the BRI protocol and keep the specific event part.
                        _DataString = datastring.Substring(start, length);
                    }
                }
            }
        }
    }
}
