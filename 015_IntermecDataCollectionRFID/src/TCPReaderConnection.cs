/*
 * Talks to a reader over one TCP connection: init records the target and, when it parses as a
 * numeric IP address, a prebuilt endpoint; open connects and takes the network stream; send and
 * receive move raw bytes through it and log each transfer; close releases everything. open must
 * succeed before any transfer, since until then send does nothing and the stream and client are
 * null. The timed receive polls the socket rather than blocking.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Intermec.DataCollection.RFID
{
    internal class TCPReaderConnection : IReaderConnection
	{
		internal const int DEFAULT_PORT = 2189;
		private const int MSG_BUFFER_SIZE = 100;
		private const int SOCKET_TIMEOUT = 1000;
		private System.IO.Stream in_Renamed;
		private System.IO.Stream out_Renamed;
		private TcpClient s;
		private System.String ipAddress;
		private int port;
		/// <summary>
		/// Set only by a successful open and cleared by close; both send methods do nothing while
		/// it is false.
		/// </summary>
		bool connected = false;
		/// <summary>
		/// Starts true and is changed only from outside; IsPhyConnected needs both flags true.
		/// </summary>
		public bool DCEconnected = true;

		private Logger logger = null;
		private IPEndPoint ipEndPoint = null;

        public TCPReaderConnection(System.String ipAddress, int port, Logger aLogger)
		{
			init(ipAddress, port, aLogger);
		}
		
        public TCPReaderConnection(System.String ipAddress, Logger aLogger)
		{
			init(ipAddress, DEFAULT_PORT, aLogger);
		}
	
		public bool IsPhyConnected()
		{
			if(connected && DCEconnected){
				return true;
			}
			else{
				return false;
			}
		}

		private void init(System.String ipAddress, int port, Logger aLogger)
		{
			this.ipAddress = ipAddress;
			this.port = port;

			logger = aLogger;

            // A host name fails to parse and leaves the endpoint null, which makes open use the
            // TcpClient constructor that resolves the name.
            try
            {
                IPAddress ip = IPAddress.Parse(ipAddress);
                ipEndPoint = new IPEndPoint(ip, port);
            }
            catch (FormatException)
            {
                ipEndPoint = null;
            }
		}
		
		//Open tcp connection
        public virtual void open()
		{
			// Any failure, including a refused or unreachable connection, is reported as
			// BEX_UNKNOWN_HOST_EXCEPTION, and connected stays false.
			try
			{	// Open a socket for client/server communications.
                if (ipEndPoint != null)
                {
                    s = new TcpClient();
                    s.Connect(ipEndPoint);
                }
                else
                {
                    s = new TcpClient(ipAddress, port);
                }
				in_Renamed = s.GetStream();
				out_Renamed = s.GetStream();
			}
            catch (System.Exception e)
            {
                System.String st = e.Message.ToString();
				throw new BasicReaderException(BasicReaderException.BEX_UNKNOWN_HOST_EXCEPTION);
			}
			
			connected = true;
		}
		
		//close open read port and connection
		public virtual void  close()
		{
			// Closes output, input, then the client, nulling each so a repeated close skips them;
			// the logger is closed and the flag cleared even after a caught IOException.
			try
			{
                if (out_Renamed != null)
				{
					out_Renamed.Close();
					out_Renamed = null;
				}
				
				if (in_Renamed != null)
				{
					in_Renamed.Close();
					in_Renamed = null;
				}
				
				if (s != null)
				{
					s.Close();
					s = null;
				}
			}
			catch (System.IO.IOException e)
			{
                SupportClass.WriteStackTrace(e, CFConsole.Error);
            }
			logger.close();
			connected = false;
		}
		
		public virtual void send(System.String strSendBytes)
		{
			send(SupportClass.ToByteArray(strSendBytes));
		}
		
		public virtual void send(byte[] sendBytes)
		{
			// When not connected the bytes are dropped without an error; they are logged only
			// after a successful write.
			if (connected)
			{
				try
				{
					out_Renamed.Write(sendBytes, 0, sendBytes.Length);
					logger.logIO(sendBytes, BasicBRIReader.LoggerOptions.TransactionFlowIDs.SEND);
				}
				catch (System.IO.IOException)
				{
					throw new BasicReaderException(BasicReaderException.BEX_IO_EXCEPTION);
				}
			}
		}
		
        //This method will send a command slowly by splitting the character
		//String into individual bytes with a sleep after each. Only use it
		//after careful consideration.
		public virtual void sendWithDelay(System.String strSendBytes)
		{
			sendWithDelay(SupportClass.ToByteArray(strSendBytes));
		}
		
		public virtual void sendWithDelay(byte[] sendBytes)
		{
			bool firstpass = true;
			
			if (connected)
			{
				// Each byte is written, flushed and followed by a 100 ms sleep, so a 20-byte
				// command takes at least 2 seconds.
				for (int i = 0; i < sendBytes.Length; i++)
				{
					try
					{
						out_Renamed.WriteByte(sendBytes[i]);
						out_Renamed.Flush();
						
						//start a new log message with the first byte sent.
						if (firstpass)
						{
							firstpass = false;
							logger.startLogIO(BasicBRIReader.LoggerOptions.TransactionFlowIDs.SEND);
						}
						logger.logIO(sendBytes[i]);
					}
					catch (System.IO.IOException)
					{
						throw new BasicReaderException(BasicReaderException.BEX_IO_EXCEPTION);
					}
					
					//wait a little for the reader to keep up with the send
					try
					{
						System.Threading.Thread.Sleep(MSG_BUFFER_SIZE);
					}
					catch (System.Threading.ThreadInterruptedException te)
					{
                        SupportClass.WriteStackTrace(te, CFConsole.Error);
                    }
				}
			}
		}
		
		public virtual int receive(byte[] recvBytes, int offset)
		{
			return receive(recvBytes, offset, (recvBytes.Length - offset));
		}
		
		public virtual int receive(byte[] recvBytes, int offset, int len)
		{
			
			// An offset at or past the end of the buffer leaves no room for any byte, so it is
			// rejected before reading.
			if (offset >= recvBytes.Length)
			{
				throw new BasicReaderException(BasicReaderException.BEX_READ_BUFFER_OVERFLOW);
			}
			
			int bytesRead =0;
			try
			{
				// ReadInput returns -1 when the stream reports end of data and 0 for an empty
				// buffer; either value goes back to the caller unchanged.
				bytesRead = SupportClass.ReadInput(in_Renamed, ref recvBytes, offset, len);
				logger.logIO(recvBytes, offset, bytesRead, BasicBRIReader.LoggerOptions.TransactionFlowIDs.RECV);
                return bytesRead;
			}
            catch (System.Net.Sockets.SocketException) { throw new BasicReaderException(BasicReaderException.BEX_SOCKET_EXCEPTION); }
			catch (System.IO.IOException)
			{
				throw new BasicReaderException(BasicReaderException.BEX_IO_EXCEPTION);
			}
            
		}
		
		
		public virtual int receive(byte[] recvBytes, int offset, int len, long timeout)
		{
			
			// Times are wall-clock milliseconds, polled every 500 ms, so with a 1000 ms timeout
			// the checks fall near 0 and 500 ms before the exception; a zero or negative timeout
			// throws at once.
			long start_time = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
			long current_time = start_time;
			int bytes_available = 0;
			
			while ((current_time - start_time) < timeout)
			{
				try
				{
					long length = s.Available;
					bytes_available = (int) length;
					
					if (bytes_available > 0)
					{
						// Returns after the first read, which may deliver fewer than len bytes;
						// the handshake in BasicEPCReader loops to collect the rest.
						return receive(recvBytes, offset, len);
					}
					
					System.Threading.Thread.Sleep(500);
					current_time = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
				}
				catch (System.IO.IOException) { throw new BasicReaderException(BasicReaderException.BEX_IO_EXCEPTION); }
				catch (System.Threading.ThreadInterruptedException) { return 0; }
			}
			throw new BasicReaderException(BasicReaderException.BEX_TIMEOUT_EXCEPTION);
		}
	}
}
