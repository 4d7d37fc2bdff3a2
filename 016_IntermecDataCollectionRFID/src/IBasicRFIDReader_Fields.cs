/*
 * Integer codes for the message formats BRI (0), EPCTEXT (1) and EPCXML (2).
 */
namespace Intermec.DataCollection.RFID
{
    public struct IBasicRFIDReader_Fields
    {
        public static readonly int MSG_FORMAT_BRI = 0;
        public static readonly int MSG_FORMAT_EPCTEXT = 1;
        public static readonly int MSG_FORMAT_EPCXML = 2;
    }
}
