/*
 * Wraps a tag event: the raw bytes are parsed into a Tag using the reader's field separator, and
 * the bytes and text are kept with it.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	public class EVTADV_Tag_EventArgs : System.EventArgs
	{
		public Tag Tag;
		public byte[] Data;
		public string DataString;

		internal EVTADV_Tag_EventArgs(byte[] data,string datastring)
		{
			this.Tag = BRIParser.getTag(SupportClassAdv.ToSByteArray(data),BRIReader.FIELD_SEPARATOR);
			this.Data = data;
			this.DataString= datastring;
		}
	}
}
