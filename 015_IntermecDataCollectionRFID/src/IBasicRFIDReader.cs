// ------------------------------------------------------------------------
//      Basic RFID Reader interface Source
// ------------------------------------------------------------------------
using Intermec.DataCollection.RFID;
using System;

namespace Intermec.DataCollection.RFID
{
    /// <summary>  
    /// Describes basic RFID reader interface
    /// </summary>
    public interface IBasicRFIDReader
    {
        /// <summary>  
        /// Open RFID reader to enable tag streaming and operations by specifying the reader address.<br>
        /// 
        /// The URI that specifies which REVO reader (and where that reader is connected) 
        /// should be identified by a particular process invocation.<br>
        /// This URI has a specific format; the most basic element of the URI is a scheme that 
        /// represents the sort of connection to use to reach the reader. <br>
        /// The scheme is followed by colon, URI scheme-specific details,  
        /// and "/reader" endpoint specification to indicate the target is a RFID reader.<br>
        /// 
        /// Currently defined schemes that the REVO reader understands are:<br>
        /// rfid:serial:/reader<br>
        /// rfid:tcp:<i>IP Address</i>/reader<br>
        /// rfid:dce:/reader<br>
        /// rfid:<i>ADDRESS</i>/reader (spesifies DCE)<br>
        /// rfid:/reader (default serial)<br>
        /// </summary>
        /// <param name="aReaderURI">An URI to identify the reader.</param>
        /// <exception cref="System.ArgumentException">
        /// The value of URI cannot be null, the scheme is unrecognized, or the URI is not suitable
        /// for the indicated connection type.
        /// </exception>
        /// <exception cref="System.InvalidOperationException"> 
        /// The connection is open.
        /// </exception>
        void Open(string aReaderURI);

        /// <summary>  
        /// Closes the connection.<br>
        /// Any handle acquired for the reader will be invalidated after closing the reader. 
        /// It must be popped before the reader is closed.
        /// </summary>
        /// An exception will be thrown if an error occurs in the connection. 
        /// error code will indicate the actual reason.
        /// <exception cref="Intermec.DataCollection.RFID.IDLErrorException">
        /// This method throws IDLErrorException when driver object is improperly initialized.
        /// </exception>
        void Close();

        /// <summary>
        /// Executes a reader command.
        /// The reader receives the specified command, processes it, and returns a response with command operation result.<br>
        /// 
        /// Command data format depends on the Reader command Format that is set by the 
        /// SetMessageFormat method.<br>
        /// If the reader command format is Text or Enhanced Text, this is a null terminated ASCII string 
        /// that is suitable for sending as the data portion of a TPKT over a TCP connection.<br>
        /// If the reader command format is Binary, this is a binary command unit.<br> 
        /// 
        /// The response message is returned as a string that is valid for the Response Format.<br>
        /// The result is acquired asynchronously and an exception will be thrown after Response timeout elapsed.
        /// When this should occur, a REVO client gets notification via events.<br>
        /// May generate a connection specific exception when the connection dropped abnormally.
        /// </summary>
        /// <param name="aCmdStr">ASCII null-terminated string to send to the reader.</param>
        /// <returns>String containing the reader response.</returns>
        /// <exception cref="Intermec.DataCollection.RFID.IDLErrorException">
        /// May generate a connection(driver) specific exception when an abnormal situation is encountered. 
        /// An IDLErrorException with proper error code will be thrown.
        /// </exception>
        string Execute(string aCmdStr);

        /// <summary>
        /// Executes a reader command.
        /// The reader receives the specified command, processes it, and returns a response with command operation result.<br>
        /// 
        /// Command data format depends on the Reader command Format that is set by the 
        /// SetMessageFormat method.<br>
        /// If the reader command format is Text or EnhancedText, this is a null terminated ASCII string 
        /// that is suitable for sending as the data portion of a TPKT over a TCP connection.<br>
        /// If the reader command format is Binary, this is a binary command unit.<br> 
        /// 
        /// The response message is returned as a string that is valid for the Response Format.<br>
        /// The result is acquired synchronously and an exception will be thrown after Response timeout elapsed.<br>
        /// May generate a connection specific exception when the connection dropped abnormally.<br>
        /// May throw <i>ArgumentException</i> if <paramref name="aResponseTimeout"/> is less or equal to 0.
        /// </summary>
        /// <param name="aCmdStr">ASCII null-terminated string to send to the reader.</param>
        /// <param name="aResponseTimeout">Amount of time in milliseconds to wait response from the reader. This is mandatory.</param>
        /// <returns>String containing the reader response.</returns>
        /// <exception cref="Intermec.DataCollection.RFID.IDLErrorException">
        /// May generate a connection(driver) specific exception when an abnormal situation is encountered. 
        /// An IDLErrorException with proper error code will be thrown.
        /// </exception>
        string Execute(string aCmdStr, int aResponseTimeout);

        /// <summary> 
        /// Passes a already constructed command unit to the reader.<br>
        /// The reader receives the specified command, processes it, and returns a response with command operation result.<br>
        /// 
        /// Command data format depends on the Command Format that is set by the 
        /// SetMessageFormat method.<br>
        /// If the command format is Text, this is a null terminated ASCII string 
        /// that is suitable for sending as the data portion of a TPKT over a TCP connection.<br>
        /// If the command format is Binary (default), this is a binary command and formatted in binary format. 
        /// <br>
        /// The response is formatted according to the format. <br>
        /// 
        /// If the reader command format is text, the response message is a null terminated string. <br>
        /// If the reader command format is binary, the response message buffer will
        /// contain the string for the unsolicited notifications but for responses the format is binary.
        /// <br>
        /// 
        /// If there was an error executing the command on the reader device, a non-zero error code will be returned in
        /// <paramref name="aResponseBuffer"/>.<br>
        /// 
        /// The size of <paramref name="aResponseBuffer"/> must be at least <c>512</c> bytes. The caller may actually send
        /// a larger size for <paramref name="aResponseBuffer"/>, but use the size of <paramref name="aResponseBuffer"/>
        /// as returned by the C# returned value <i>Array.Size</i> or access the readonly property <i>Lenth</i>.<br>
        /// 
        /// The result is acquired asynchronously and an exception will be thrown after Response timeout elapsed.<br>
        /// May generate a connection specific exception when the connection dropped abnormally.
        /// </summary>
        /// <remarks>
        /// Sample code: invoke getReaderProperty for property 'Name', where data length expected is 4.
        /// <example>
        /// 1) binary style:
        /// <code>
        /// 	Int32 iCmdLen = 8;
        /// 	byte[] baCmd = new byte[iCmdLen];
        /// 
        /// 	//get reader property name
        /// 	baCmd[0] = 0x87;                                // command char is 0x87
        /// 	baCmd[1] = 0x05;                                // data length
        /// 	baCmd[2] = 0x00;                                // property field
        /// 	baCmd[3] = 0x87;                                // expexted property length
        /// 	baCmd[4] = 0x36;                                // report length
        /// 	baCmd[5] = 0x04;                                // property id
        /// 	baCmd[6] = 0x4E;                                // property name
        /// 	baCmd[7] = 0x14;                                // checksum
        /// 	int iRetVal = m_IDLRFID.Execute(baCmd, baResp); // returns 0 if passed.
        /// </code>
        /// 	
        /// 2) text style:
        /// <code>
        /// 	Int32 iCmdLen = 28;
        /// 	byte[] baCmd = new byte[iCmdLen];
        /// 
        /// 	m_IDLRFID.SetMessageFormat(MSG_FORMAT.MSG_FORMAT_TEXT, MSG_FORMAT.MSG_FORMAT_TEXT);
        /// 	string sCmd = "getReaderProperty(Name)";
        /// 
        /// 	for (int iIndx=0; iIndx < sCmd.Length; iIndx++) 
        /// 	{
        /// 		baCmd[iIndx] = (byte)sCmd[iIndx];
        /// 	}
        /// 
        /// 	baCmd[iIndx] = 0x00;            // NULL terminate string
        ///
        /// 	byte[] baResp = new byte[1024]; // >= 512 bytes
        /// 	int iRetVal = m_IDLRFID.Execute(baCmd, baResp); // returns 0 if passed.
        /// </code>
        /// </example>
        /// </remarks>
        /// <param name="aCmdBuffer"> Byte buffer for the command to send to the RFID reader.</param>
        /// <param name="aResponseBuffer">Byte buffer to receive response message from the RFID reader.</param>
        /// <returns>Returns <c>0</c> if the command is executed successfully or the reader error code when it encounters a reader error.</returns>
        /// <exception cref="System.NullReferenceException">When the buffers are nulls.</exception>
        /// <exception cref="Intermec.DataCollection.RFID.IDLErrorException">
        /// May generate a connection(driver) specific exception when an abnormal situation is encountered. 
        /// An IDLErrorException with proper error code will be thrown.
        /// </exception>
        int Execute(byte[] aCmdBuffer, byte[] aResponseBuffer);

        /// <summary> 
        /// Passes a already constructed command unit to the reader.<br>
        /// The reader receives the specified command, processes it, and returns a response with command operation result.<br>
        /// 
        /// Command data format depends on the Command Format that is set by the 
        /// SetMessageFormat (set by default is MSG_FORMAT_BINARY reader command format).<br>
        /// 
        /// When Reader Command Format is Text, aCmdBuffer will contain the null terminated string commands, 
        /// that will be sent to the Reader.  An exception will be thrown if the command is invalid command. <br> 
        /// When Reader Command is Binary, aCmdBuffer will contain the byte array for commands in binary format.<br>
        /// 
        /// If Response Format is Text, aResponseBuffer will contain the null terminated string notifications and responses from the RFID Reader.<br>
        /// If Response Format is Binary, aResponseBuffer will contain a string containing the notification, and
        ///  a byte array in binary format containing the response from the RFID Reader.<br>
        /// 
        /// The size of <paramref name="aResponseBuffer"/> must be at least <c>512</c> bytes. The caller may actually send
        /// a larger size for <paramref name="aResponseBuffer"/>, but use the size of <paramref name="aResponseBuffer"/>
        ///  as returned by the C# returned value <i>Array.Size</i> or access the readonly property <i>Lenth</i>.<br>
        /// 
        /// If there was an error executing the command on the reader device, a non-zero error code corresponding to the 
        /// reader error will be returned.
        /// The result is acquired synchronously and an exception will be thrown after Response timeout elapsed.<br>
        /// May generate a connection specific exception when the connection dropped abnormally.
        /// </summary>
        /// <remarks>
        /// Sample code: invoke getReaderProperty for property 'Name', where data length expected is 4.
        /// 
        /// 1) binary style:
        /// 	Int32 iCmdLen = 8;
        /// 	byte[] baCmd = new byte[iCmdLen];
        /// 
        /// 	//get reader property name
        /// 	baCmd[0] = 0x87;                                // command char is 0x87
        /// 	baCmd[1] = 0x05;                                // data length
        /// 	baCmd[2] = 0x00;                                // property field
        /// 	baCmd[3] = 0x87;                                // expexted property length
        /// 	baCmd[4] = 0x36;                                // report length
        /// 	baCmd[5] = 0x04;                                // property id
        /// 	baCmd[6] = 0x4E;                                // property name
        /// 	baCmd[7] = 0x14;                                // checksum
        /// 	int iRetVal = m_IDLRFID.Execute(baCmd, baResp); // returns 0 if passed.
        /// 	
        /// 2) text style:
        /// 	Int32 iCmdLen = 28;
        /// 	byte[] baCmd = new byte[iCmdLen];
        /// 
        /// 	m_IDLRFID.SetMessageFormat(MSG_FORMAT.MSG_FORMAT_TEXT, MSG_FORMAT.MSG_FORMAT_TEXT);
        /// 	string sCmd = "getReaderProperty(Name)";
        /// 
        /// 	for (int iIndx=0; iIndx < sCmd.Length; iIndx++) 
        /// 	{
        /// 		baCmd[iIndx] = (byte)sCmd[iIndx];
        /// 	}
        /// 
        /// 	baCmd[iIndx] = 0x00;            // NULL terminate string
        ///
        /// 	byte[] baResp = new byte[1024]; // >= 512 bytes
        /// 	int iRetVal = m_IDLRFID.Execute(baCmd, baResp); // returns 0 if passed.
        /// 
        /// </remarks>
        /// 
        /// <param name="aCmdBuffer"> Byte buffer for the command to send to the RFID reader.</param>
        /// <param name="aResponseBuffer">Byte buffer to receive response message from the RFID reader.</param>
        /// <param name="aResponseTimeout">Amount of time in milliseconds to wait response from the reader. This is mandatory.</param>
        /// <returns>Returns <c>0</c> if the command is executed successfully or the reader error code when it encounters a reader error.</returns>
        /// <exception cref="System.NullReferenceException">When the buffers are nulls.</exception>
        /// <exception cref="Intermec.DataCollection.RFID.IDLErrorException">
        /// May generate a connection(driver) specific exception when an abnormal situation is encountered. 
        /// An IDLErrorException with proper error code will be thrown.
        /// </exception>
        int Execute(byte[] aCmdBuffer, byte[] aResponseBuffer, int aResponseTimeout);

        /// <summary>
        /// IMPORTANT! - This is a debugging function and works only for the library with the internal string lib.cfg.
        /// Returns the connection message format.
        /// Returns <c>MSG_FORMAT_BINARY</c> or <c>MSG_FORMAT_TEXT</c>.
        /// </summary>
        /// <returns>MSG_FORMAT_BINARY (default) or MSG_FORMAT_TEXT.</returns>
        int GetCommandFormat();

        /// <summary>
        /// IMPORTANT! - These is a debugging function and works only for the library with the internal string lib.cfg.
        /// Returns the response message format.
        /// Returns <c>MSG_FORMAT_BINARY</c> or <c>MSG_FORMAT_TEXT</c>.
        /// </summary>
        /// <returns>MSG_FORMAT_BINARY (default) or MSG_FORMAT_TEXT.</returns>
        int GetResponseFormat();

        /// <summary>
        /// Valid format types are:<br>
        /// <list type="table">
        /// <listheader><description>Command Format</description></listheader>
        /// <item> <term>MSG_FORMAT_TEXT = 0x00</term></item>
        /// <item> <term>MSG_FORMAT_BINARY = 0x01 (default)</term></item>
        /// </list>
        /// <list type="table">
        /// <listheader><description>Response Format</description></listheader>
        /// <item> <term>MSG_FORMAT_TEXT = 0x00</term></item>
        /// <item> <term>MSG_FORMAT_BINARY = 0x01 (default)</term></item>
        /// </list>
        /// <list type="table">
        /// <listheader><description>Other Options</description></listheader>
        /// <item> <term>MSG_FORMAT_DISABLE_RESPONSE_EVENTS = 0x02</term></item>
        /// </list>
        /// </summary>
        /// Set the protocol buffer format type for binary format or text buffer format.<br>
        /// 
        /// <param name="aCmdFormat">Set the Message Format for command. Valid format types are: string containing command/response.<br></param>
        /// <param name="aRespFormat">Set the Message Format type for response. Valid format types are: string containing command/response.<br></param>
        /// <exception cref="System.ArgumentException">when aCmdFormat or aRespFormat is invalid.</exception>
        void SetMessageFormat(int aCmdFormat, int aRespFormat);
    } // IBasicRFIDReader interface
} // Intermec.DataCollection.RFID namespace
