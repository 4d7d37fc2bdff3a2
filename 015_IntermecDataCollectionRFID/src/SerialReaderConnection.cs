using System;
using System.IO;
using System.Threading;
namespace Intermec.DataCollection.RFID
{
	
	/// <summary>
	/// This SerialReaderConnection class is used by all other expect LLRP protocol based reader implementations
	/// </summary>
	internal class SerialReaderConnection : IReaderConnection
	{
		
		public string commPortName;
		
		private SerialPort serialPort = null;

		internal int baud        = 115200;
		internal int dataBits    = 8;
		internal int stopBits    = 0;
		internal int parity      = 0;
		private Logger myLogger   = null;
		
		/// <summary> Protected Constructor, Overloads SerialReaderConnection to
		/// initializes port name.
		/// </summary>
		/// <param name="commPortName">the string contain the serial port name
		/// 
		/// </param>
		public SerialReaderConnection(string commPortName,Logger aLogger)
		{
			init(commPortName ,0,aLogger);
		}

        /// <summary>
        /// Protected Constructor, Overloads SerialReaderConnection to initializes port
        /// name and baudrate.
        /// </summary>
        /// <param name="commPortName">the string contain the serial port name</param>
        /// <param name="baud">int baudrate</param>
        /// <param name="aLogger">Logger object.</param>
		public SerialReaderConnection(string commPortName, int baud, Logger aLogger)
		{
			init(commPortName, baud, aLogger);
		}

        /// <summary>
        /// Test if port has been connected to the reader
        /// </summary>
        /// <returns>A boolean indicator true for connected and false for not connected.</returns>
        public bool IsPhyConnected()
        {
            return ((serialPort == null || !serialPort.Online) ? false : true);
        }
		
		/// <summary> 
		/// private constructor used to initialize serial port name and baudrate.
        /// </summary>
        /// <param name="commPortName">String name of Serial port.</param>
        /// <param name="baud">baudrate</param>
        private void init(string commPortName, int baud, Logger aLogger)
		{
			this.commPortName = commPortName;
			// A baud of zero or less keeps the default of 115200, which is how the one-argument
			// constructor gets its rate.
			if (baud > 0)
				this.baud = baud;
			myLogger = aLogger;
		}


        /// <summary>
        /// Set RS232 parameters
        /// </summary>
        /// <param name="baud">the baud rate to set the port to</param>
        /// <param name="dataBits">the dataBits to be set => 4,5,6,7,8</param>
        /// <param name="stopBits">the stopBits to be set => 0,1,2</param>
        /// <param name="parity">the parity to be set => 0,1,2,3,4</param>
		public virtual void  setRS232parameters(int baud, int dataBits, int stopBits, int parity)
		{
			// No range check is done here; the values reach the port unchanged when open() runs.
			this.baud         = baud;
			this.dataBits     = dataBits;
			this.stopBits     = stopBits;
			this.parity       = parity;
		}

        /// <summary>
        /// Open Connection.
        /// </summary>
		public virtual void  open()
		{
			//creat a port
			serialPort = new SerialPort();

            // before we open to make sure it is available in OS table
            switch (serialPort.IsPortAvailable(commPortName))
            {
                // The port is checked before setup so that a missing port gives -200 and an absent
                // one gives -203, instead of failing inside open.
                case SerialPort.PortStatus.unavailable:  // it is not in the OS table
                    throw new BasicReaderException(-200);
                case SerialPort.PortStatus.absent: // it is in OS table but not exist, i.e. Fascard
                    throw new BasicReaderException(-203);
                default:
                    break;
            }

            // must call close() in the caller if no exception, yes !!!
            serialPort.setSerialPortParams(commPortName, baud, dataBits, stopBits, parity);
			serialPort.open();
		}

        /// <summary>
        /// Send byte[] 
        /// </summary>
        /// <param name="sendBytes">the byte data to be sent</param>
		public virtual void send(byte[] sendBytes)
		{
            try
            {
                serialPort.send(sendBytes);
                // Traffic is logged only after the send returns, so failed writes never reach the
                // log.
                myLogger.logIO(sendBytes, 2);   // log the sent out data...                
            }
            catch (System.IO.IOException)
            {
                // Only IOException is mapped to -90; any other exception passes through unchanged.
                throw new BasicReaderException(-90);
            }
		}


        /// <summary>
        /// Send string 
        /// </summary>
        /// <param name="strBytes"></param>
		public virtual void send(System.String strBytes)
		{
			send(System.Text.Encoding.UTF8.GetBytes(strBytes));
		}

        /// <summary>
        /// Send byte[] with 10 ms delay after each byte sent. 
        /// </summary>
        /// <param name="sendBytes">byte data to be sent</param>
		public virtual void sendWithDelay(byte[] sendBytes)
		{
            byte[] aByte = new byte[1];
            myLogger.startLogIO(2);
			for (int i = 0; i < sendBytes.Length; i++)
			{
				try
				{
                    aByte[0] = sendBytes[i];
                    // Each byte goes through send(byte[]), so a failure after some bytes have gone
                    // out leaves the reader with a partial message. At 10 ms per byte, a 20-byte
                    // message takes at least 200 ms.
                    send(aByte);
                    myLogger.logIO(sendBytes[i]);   // log one byte sent out data...
				}
                catch (System.IO.IOException)
                {
                    throw new BasicReaderException(-90);
                }
				try
				{
					// If the sleep is interrupted, the stack trace goes to standard error and the
					// loop carries on with the next byte, so that byte is not paced.
					System.Threading.Thread.Sleep(10);
				}
				catch (System.Threading.ThreadInterruptedException e)
				{
                    SupportClass.WriteStackTrace(e, Console.Error);
				}
			}
		}

        /// <summary>
        /// Send string with 10ms delay after each byte is sent
        /// </summary>
        /// <param name="strBytes">the string data to be sent</param>
        public virtual void sendWithDelay(string strBytes)
        {
            sendWithDelay(SupportClass.ToByteArray(strBytes));
        }
		
        /// <summary>
        /// When receiving the bytes from serial port
        /// </summary>
        /// <param name="recvBytes">bytes array to save the receiving bytes from the reader</param>
        /// <param name="offset">The byte offset at which custom sender begins</param>
        /// <returns>The number of Bytes read.</returns>
        public virtual int receive(byte[] recvBytes, int offset)
		{
			// len is the space left after offset, so a 64-byte buffer with offset 10 reads at most
			// 54 bytes.
			return receive(recvBytes, offset, recvBytes.Length - offset);
		}


        /// <summary>
        /// Receives the specified count of bytes into the specified array, starting at the specified offset position.
        /// </summary>
        /// <param name="recvBytes">Bytes array to save the receiving bytes from the reader</param>
        /// <param name="offset">The byte offset at which custom sender begins</param>
        /// <param name="len">Maximum number of bytes to receive</param>
        /// <returns>The number of Bytes read.</returns>
        public virtual int receive(byte[] recvBytes, int offset, int len)
		{
			if (offset >= recvBytes.Length)
			{
				throw new BasicReaderException(-60);
			}
			
			try
			{
                int n = serialPort.receive(recvBytes, offset, len);
                // Only the n bytes actually received are logged, not the whole requested length.
                myLogger.logIO(recvBytes, offset, n, 1);
                return n;
			}  
			catch (System.IO.IOException)
			{
				throw new BasicReaderException(-90);
			}
		}
		
        /// <summary>
        /// called close method
        /// </summary>
		public virtual void  close()
		{
            if (serialPort != null)
            {
                serialPort.close();
                // Nulling both fields lets close() run twice without harm and makes IsPhyConnected
                // return false afterwards.
                serialPort = null;
            }

            if (myLogger != null)
            {
                myLogger.close();
                myLogger = null;
            }
		}
	}
}
