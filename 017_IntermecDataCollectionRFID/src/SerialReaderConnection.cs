/*
 * Connects to the reader over a serial port, defaulting to 115200 baud, 8 data bits, no parity and
 * one stop bit. open must be called before send or receive. close releases the port and also
 * closes and drops the logger. Each transfer is logged through the Logger, with direction 2 for
 * sends and 1 for receives, and library exceptions are logged and rethrown as BasicReaderException
 * codes.
 */
using System;
using System.Threading;
using System.IO.Ports;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Summary description for SerialReaderConnection.
	/// </summary>
	internal class SerialReaderConnection: IReaderConnection
	{
		private SerialPort serialPort;
		public string commPortName;
		internal int baud = 115200;
		internal int dataBits = 8;
		internal StopBits stopBits = StopBits.One;
		internal Parity parity = Parity.None;
		private Logger myLogger;

		public SerialReaderConnection(String commPortName, Logger aLogger)
		{
			this.init(commPortName, 0, aLogger);
		}

		public SerialReaderConnection(String commPortName, int baud, Logger aLogger)
		{
            this.init(commPortName, baud, aLogger);
		}

        public bool IsPhyConnected()
        {
            if (serialPort == null || !(serialPort.IsOpen))
            {
                return false;
            }
            return true;
        }

        private void init(String commPortName, int baud, Logger aLogger)
        {
			this.commPortName = commPortName;
			// A baud of zero or less, as passed by the two-argument constructor, keeps the 115200
			// default.
			if (baud > 0)
			{
				this.baud = baud;
			}
			this.myLogger = aLogger;
        }

		public virtual void open()
		{
			try
			{
				// A new port object is created on every open. Exceptions other than the two caught
				// below pass to the caller unchanged.
				serialPort = new SerialPort(commPortName, baud, parity, dataBits, stopBits);
				serialPort.Open();
			}
			catch(System.UnauthorizedAccessException e)
			{
				myLogger.logTrace("SerialReaderConnection.open UnauthorizedAccessException: "+e.Message);
				throw new BasicReaderException(-200);
			}
			catch(System.IO.IOException e1)
			{
				myLogger.logTrace("SerialReaderConnection.open IOException: "+e1.Message);
				throw new BasicReaderException(-203);
			}
		}

		public virtual void send(byte[] sendBytes)
		{
			try 
			{
				serialPort.Write(sendBytes, 0, sendBytes.Length);
				myLogger.logIO(sendBytes, 2);
			}
			catch (System.Exception e1)
			{
				myLogger.logTrace("SerialReaderConnection.send exception: "+e1.Message);
				throw new BasicReaderException(-1);
			}
		}
		public virtual void send(String strBytes)
		{
			// This overload encodes with UTF-8, whereas sendWithDelay(String) converts with
			// SupportClass.ToByteArray.
			send(System.Text.Encoding.UTF8.GetBytes(strBytes));
		}

		public virtual void sendWithDelay(byte[] sendBytes)
		{
			byte[] b = new byte[1];
			myLogger.startLogIO(2);
			for (int i=0; i<sendBytes.Length; i++)
			{
				try 
				{
					b[0] = sendBytes[i];
					send(b);
					myLogger.logIO(sendBytes[i]);
				}
				catch(Exception)
				{
					throw new BasicReaderException(-1);
				}
				// Each byte is followed by a 10 ms pause, so a 20-byte command takes at least
				// about 200 ms.
				Thread.Sleep(10);
			}
		}

		public virtual void sendWithDelay(String strBytes)
		{
			sendWithDelay(SupportClass.ToByteArray(strBytes));
		}

		public virtual int receive(byte[] recvBytes, int offset)
		{
			return receive(recvBytes, offset, recvBytes.Length - offset);
		}
		public virtual int receive(byte[] recvBytes, int offset, int len)
		{
			// An offset at or past the end of the buffer is rejected with code -60 before the port
			// is touched.
			if (offset >= recvBytes.Length)
				throw new BasicReaderException(-60);

			try 
			{
				// Returns the count actually read, which can be fewer than len, so a caller
				// wanting a full reply must keep reading.
				int trueLen = serialPort.Read(recvBytes, offset, len);
				myLogger.logIO(recvBytes, offset, trueLen, 1);
				return trueLen;
			}
			catch (System.Exception e1)
			{
				myLogger.logTrace("SerialReaderConnection.receive exception: "+e1.Message);
				throw new BasicReaderException(-1);
			}
		}

		public virtual void close()
		{
			if (serialPort != null)
			{
				try
				{
					serialPort.Close();
				}
				catch (System.Exception e1)
				{
					myLogger.logTrace("SerialReaderConnection.close exception: "+e1.Message);
				}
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
