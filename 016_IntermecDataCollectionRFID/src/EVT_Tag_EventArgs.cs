/*
 * Copies the first triggerlen bytes of a tag event buffer into Data, and keeps their string form
 * in DataString.
 */
namespace Intermec.DataCollection.RFID
{
	
	public class EVT_Tag_EventArgs :System.EventArgs
	{
		public byte[] Data;
		public string DataString;
		
		internal EVT_Tag_EventArgs(byte[] triggername, int triggerlen)
		{
			Data = new byte[triggerlen];
			
			System.Array.Copy(triggername, 0, Data, 0, triggerlen);
			DataString = SupportClass.ToString(Data);
		}
	}
}
