/*
 * Integer codes 0, 1 and 2 name three message formats, exposed as static fields.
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
