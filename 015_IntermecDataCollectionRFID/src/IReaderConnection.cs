using Intermec.DataCollection.RFID;
using System;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Transport for a single physical reader channel. open must come before any send or receive,
	/// and close ends the session. Failures are reported as IDLErrorException.
	/// </summary>
	internal interface IReaderConnection
	{
		///	<summary> 
		///	Opens the reader connection based on channel specific URI.
		/// </summary>
		/// <exception cref="Intermec.DataCollection.RFID.IDLErrorException">
		/// Will generate a connection specific exception when an abnormal situation is encountered. 
		/// An IDLErrorException with proper error code will be thrown.
		/// </exception>
		void open();

		/// <summary> 
		/// Sends a byte buffer to the connected reader's physical connection.
		/// </summary>
		/// <param name="sendBytes"> Byte buffer to be sent.</param>
		/// <exception cref="Intermec.DataCollection.RFID.IDLErrorException">
		/// May generate a connection specific exception when the connection dropped abnormally. 
		/// An IDLErrorException with proper error code will be thrown.
		/// </exception>
		void send(byte[] sendBytes);

		/// <summary> 
		/// Sends a byte buffer to the connected reader's physical connection.
		/// </summary>
		/// <param name="sendBytes"> String to be sent.</param>
		/// <exception cref="Intermec.DataCollection.RFID.IDLErrorException">
		/// May generate a connection specific exception when the connection dropped abnormally.
		/// An IDLErrorException with proper error code will be thrown.
		/// </exception>
		void send(string sendBytes);

		/// <summary></summary>
		/// <param name="sendBytes">Bytes to be sent</param>
		/// <exception cref="Intermec.DataCollection.RFID.IDLErrorException">
		/// May generate a connection specific exception when the connection dropped abnormally.
		/// An IDLErrorException with proper error code will be thrown.
		/// </exception>
		void sendWithDelay(byte[] sendBytes);

		/// <summary></summary>
		/// <param name="sendBytes">Bytes to be sent</param>
		/// <exception cref="Intermec.DataCollection.RFID.IDLErrorException">
		/// May generate a connection specific exception when the connection dropped abnormally.
		/// An IDLErrorException with proper error code will be thrown.
		/// </exception>
		void sendWithDelay(string sendBytes);

		/// <summary> 
		/// Receives bytes sent from the reader.
		/// </summary>
		/// <param name="recvBytes"> Buffer to read the physical layer bytes.</param>
		/// <param name="offset"> Starting offset in recvBytes buffer.</param>
		/// <returns> Returns the number of bytes actually read.</returns>
		/// <exception cref="Intermec.DataCollection.RFID.IDLErrorException">
		/// May generate a connection specific exception when the connection dropped abnormally.
		/// An IDLErrorException with proper error code will be thrown.
		/// </exception>
		int receive(byte[] recvBytes, int offset);
	
		/// <summary> 
		/// Receives bytes sent from the reader.
		/// </summary>
		/// <param name="recvBytes"> Buffer to read the physical layer bytes.</param>
		/// <param name="offset"> Starting offset in recvBytes buffer.</param>
		/// <param name="len"> Length to get from the physical layer.</param>
		/// <returns> Returns the number of bytes actually read.</returns>
		/// <exception cref="Intermec.DataCollection.RFID.IDLErrorException">
		/// May generate a connection(driver) specific exception when the connection dropped abnormally. 
		/// An IDLErrorException with proper error code will be thrown.
		/// </exception>
		int receive(byte[] recvBytes, int offset, int len);

		/// <summary> 
		/// Closes the connection.
		/// </summary>
		/// <exception cref="Intermec.DataCollection.RFID.IDLErrorException">
		/// May generate a connection(driver) specific exception when the connection dropped abnormally.
		/// An IDLErrorException with proper error code will be thrown.
		/// </exception>
		void close();
       
        /// <summary> 
        /// Returns " true " if current physical communication is working 
        /// </summary>
        /// <exception cref="Intermec.DataCollection.RFID.IDLErrorException">
        /// May generate a connection(driver) specific exception when the connection dropped abnormally.
        /// An IDLErrorException with proper error code will be thrown.
        /// </exception>
        bool IsPhyConnected();
	}
}
