namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// CommPortException is the exception class thrown by code in the Intermec.DataCollection.RFID
    /// that wraps around the serial port during attempts to open, initialize, read, or write to it.
    /// </summary>
	public class CommPortException : System.ApplicationException
	{
        /// <summary>
        /// The constructor for CommPortException using exception message as the class parameter.
        /// </summary>
        /// <param name="desc">Exception Message</param>
		public CommPortException(System.String desc) : base(desc)
		{
		}
        /// <summary>
        /// The constructor for CommPortException using thrown exception.
        /// </summary>
        /// <param name="e">Exception</param>
        public CommPortException(System.Exception e)
            : base("Receive Thread Exception", e)
        {
        }
	}
}
