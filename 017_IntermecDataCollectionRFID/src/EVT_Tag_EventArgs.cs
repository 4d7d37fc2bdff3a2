/*
 * Holds one tag event's text as given. Data converts it with SupportClass.ToByteArray on every
 * read and returns null when the text is null.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Summary description for EVT_Tag_EventArgs.
	/// </summary>
	public class EVT_Tag_EventArgs : System.EventArgs
	{
		public String DataString;
		public byte[] Data
		{
			get
			{
				if (this.DataString != null)
				{
					return SupportClass.ToByteArray(this.DataString);
				}
				return null;
			}
		}

		internal EVT_Tag_EventArgs(String tagdata)
		{
			this.DataString = tagdata;
		}
	}
}
