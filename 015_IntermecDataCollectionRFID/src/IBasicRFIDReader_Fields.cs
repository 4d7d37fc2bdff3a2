/*
 * Integer codes naming the command and response message formats a reader uses.
 */
using System.Windows.Forms;

namespace Intermec.DataCollection.RFID
{
	public struct IBasicRFIDReader_Fields
	{
		public static readonly int MSG_FORMAT_BRI = 0;
		public static readonly int MSG_FORMAT_EPCTEXT = 1;
		public static readonly int MSG_FORMAT_EPCXML = 2;
	}
}
