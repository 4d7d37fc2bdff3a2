using System;
using Intermec.DataCollection.RFID;

namespace Intermec.DataCollection.RFID
{
	/// <summary> This class represents the Event arguments for the EVENT_TAG (Tag Received) event.
	/// </summary>
	public class EVTADV_Tag_EventArgs:System.EventArgs
	{	
        #region Public properties
        /// <summary>
        /// This property represents the the string-based byte array returned directly from the underlying BasicBRI object
        /// </summary>
        public string DataString;
        /// <summary>
        /// Parses Data again on every read and returns a new Tag each time. Changes made to a
        /// returned Tag are not kept here.
        /// </summary>
        public Tag Tag
        {
            get { return BRIParser.getTag(Data, BRIConstants.FIELD_SEPARATOR); }
        }
        /// <summary>
        /// Use this byte array to determine what data block is now available from the underlying BasicBRI object
        /// </summary>
        public byte[] Data
        {
            get
            {
                byte[] retValue;
                if (DataString != null)
                {
                    // Returns a new UTF-8 array on every call, or null when DataString is null.
                    retValue = SupportClassAdv.ToByteArray(DataString);
                }
                else
                {
                    retValue = null;
                }
                return retValue;
            }
        }
        #endregion

		#region Constructors

		internal EVTADV_Tag_EventArgs(System.String datastring)
		{
            DataString = datastring;
		}
		#endregion
	}
}
