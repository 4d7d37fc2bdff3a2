using System;
using System.Net.Sockets;

namespace Intermec.DataCollection.RFID
{
	class IrDAReaderConnection : IReaderConnection
	{
		protected IrDACommClient IrClient = null;
		private String _DeviceName = null;  // See below
		private String _ReaderProtocol = null;

        // Name of the device to connect to
        public static string IP4_DeviceName = IrDACommClient.ReaderDeviceName.IP4;
        // Reader protocol
        public static string BRI_Protocol = IrDACommClient.ReaderProtocol.BRI;

		private Logger logger = null;

		public IrDAReaderConnection(String aDeviceName, String aReaderProtocol, Logger aLogger) 
		{
			init(aDeviceName, aReaderProtocol, aLogger);
		}

		public IrDAReaderConnection (Logger aLogger)
		{
			init(null, null, aLogger);
		}

		private void init(String aDeviceName, String aReaderProtocol, Logger aLogger)
		{
			this.logger = aLogger;
			this.DeviceName = aDeviceName;
			this.ReaderProtocol = aReaderProtocol;
		}

		/***************************************************************************
		 * IReaderCommLink 
		 */
        public String DeviceName
        {
            get { return _DeviceName; }
            set { _DeviceName = value; }
        }

        public String ReaderProtocol
        {
            get { return _ReaderProtocol; }
            set { _ReaderProtocol = value; }
		}

		public bool AbortReceive
		{
			get { return IrClient.Abort; } 
			// Sets or clears the abort flag on the client.
			set { IrClient.Abort = value; }
		}

		public bool IrDASocketWasClosed
		{
			get 
			{
				if (IrClient == null) return false;
				return (IrClient.fSocketClosed && IrClient.fSocketClosed); 
			}
		}

		/// <summary>
		/// Returns -1 both on a closed socket (Recv gives 0) and on an aborted wait, so callers
		/// cannot tell the two apart.
		/// </summary>
		private int ReadInput(ref byte[] target, int start, int count)
		{
			int rc = 0;
			try
			{
				if (target == null || (target.Length == 0))
				{
					return 0;
				}
				rc = IrClient.Recv(target, start, count);
				if (rc == 0) 
				{ 
					// A zero from Recv covers a socket error as well as no data, and is reported
					// as end of stream.
					return -1; 
				}
			}
			catch (BasicReaderException e)
			{
				if (IrClient.Abort)
				{
					return -1;
				}
				else
				{
					throw e;
				}
			}
			catch (ArgumentOutOfRangeException)
			{
				throw new BasicReaderException(BasicReaderException.INVALID_ARGUMENTS);
			}
			catch (ArgumentException)
			{
				throw new BasicReaderException(BasicReaderException.UNDEFINED_ARGUMENT);
			}
			return rc;
		}
	
		/// <summary>
		/// Sends the handshake message, then collects replies into a 300-byte buffer until the
		/// expected text appears anywhere in it, compared without regard to case.
		/// </summary>
		public bool handshake(String aSenderHandshakeMsg, String aExpectedResponse, 
			long DefaultResponseTimeout)
		{
			if (IrClient == null || (!IrClient.IsConnected))
			{
				// We're in big trouble if we're here!
				throw new BasicReaderException(BasicReaderException.DEVICE_NOT_CONNECTED);
			}

			byte[] recvBytes = new byte[300];
			int loc = 0;
			int rc = 0;
			bool success = false;
			bool foundIt = false;
           
			send(aSenderHandshakeMsg);
            
			try 
			{
				do
				{
					// Start from last known position in the receive buffer
					rc = receive(recvBytes, loc, recvBytes.Length-loc, DefaultResponseTimeout);
					// A negative rc is added before the check, so loc is already decremented when
					// the loop breaks.
					loc += rc;

					if (rc < 0) 
					{ 
						// Something bad happened we think!
						break; 
					}

					// Only do this if we've returned at least the length of the 
					// message we're looking for (optimization)
					if (loc >= (aExpectedResponse.Length))
					{
						String strInput = SupportClass.ToString(recvBytes, loc).ToUpper();
						// Return the position of the last match or
						// -1 if we didn't find what we're looking for.
						int foundLocation = strInput.LastIndexOf(aExpectedResponse.ToUpper());
						foundIt = (foundLocation == -1)? false: true;
					}
				}while (!foundIt);

				if (foundIt)
				{
					success = true;

					// Strictly speaking, we shouldn't do this. handshake() should simply
					// return a boolean value indicating success or not. However,
					// the reader picks up the ACK (which we send after receiving
					// the HandshakeResult), which messes it up. So, we'll just
					// toss the ACK. We don't want to use transact() to handle the
					// ACK because transact() requires a packet, and this is an 
					// anonymous message.
					// So, here we're going to read the ACK and do nothing with it.
					receive(recvBytes, 0, recvBytes.Length, 1000);		// Get the ACK and discard it
				}
			} 
			catch (BasicReaderException e)
			{
				switch (e.ErrorCode)
				{
					case BasicReaderException.RESPONSE_TIMEOUT:
						if (success)
						{
							foundIt = true;
						}
						else
						{
							foundIt = false;
						}
						break;
					default:
						foundIt = false;
						break;
				}
			}

			return foundIt;
		}
			
		/*********************************************************
		  IReaderConnection 
		*/
		public void open()
		{
			try
			{
                // Any exception from creating or opening the client is swallowed; callers must
                // check IsPhyConnected().
                IrClient = new IrDACommClient(_DeviceName,_ReaderProtocol);
                IrClient.Open();    
			}
			catch(Exception)
			{
			}
		}

        public void close()
        {
            CFConsole.WriteLine("IrDACnx.close()...");
            // Does nothing to the client if it was never created or was already closed.
            if (IrClient != null) IrClient.Close();
            IrClient = null;            // free socket memory
            CFConsole.WriteLine("IrDACnx.close() end");
        }

		public bool IsPhyConnected()
		{
			return (IrClient != null && IrClient.IsConnected);
		}

        /*
		  Maintaining backward compatibility, also handle the string version of the same
		 */
		public virtual void send(String strSendBytes)
		{
			send(SupportClass.ToByteArray(strSendBytes));
		}

		public virtual void send(byte[] sendBytes)
		{
            CFConsole.WriteLine(String.Format("IrDACnx.send {0} bytes...", sendBytes.Length));
            // When not connected, the send is skipped silently and not logged.
            if (IrClient.IsConnected)
            {
				try 
				{
                    if (logger != null)
                    {
                        logger.logIO(sendBytes, Intermec.DataCollection.RFID.Logger.SEND);
					}
                    // A false return from IrClient.Send is ignored, so a socket failure shows up
                    // only on the next call.
                    IrClient.Send(sendBytes);   // We ignore the actual value returned
				} 
				catch(System.IO.IOException) 
				{
					throw new BasicReaderException(BasicReaderException.DEVICE_SEND_FAILURE);
				}
			}
            CFConsole.WriteLine("IrDACnx.send end");
		}

		/* IReaderConnection::sendWithDelay protected in case a derived 
		 * class wishes to override it. If not, it behaves just like send above.
		 */
		public virtual void sendWithDelay(String strSendBytes)
		{
			sendWithDelay(SupportClass.ToByteArray(strSendBytes));
		}

		public void sendWithDelay(byte[] sendBytes)
		{
            CFConsole.WriteLine("IrDACnx.sendWithDelay...");
			if (IrClient.IsConnected)
			{
				try 
				{
					if (logger != null)
					{
						logger.logIO(sendBytes, Intermec.DataCollection.RFID.Logger.SEND);
                    }
                    IrClient.Send(sendBytes);
				} 
				catch(System.IO.IOException) 
				{
					throw new BasicReaderException(BasicReaderException.DEVICE_SEND_FAILURE);
				}
			}
            CFConsole.WriteLine("IrDACnx.sendWithDelay end");
		}

		public int receive (byte[] recvBytes, int offset)
		{
			return receive(recvBytes, offset, recvBytes.Length-offset);
		}
	
		public int receive(byte[] recvBytes, int offset, int len)
		{
            CFConsole.WriteLine("IrDACnx Receive...");
			// Only the offset is checked; a len that runs past the buffer end goes to the socket,
			// and its range error is mapped by ReadInput.
			if (offset >= recvBytes.Length)
			{
				throw new BasicReaderException(BasicReaderException.UNDEFINED_ARGUMENT);
			}
			int rc;
			try 
			{
				rc = ReadInput(ref recvBytes, offset, len);
				
				if (logger != null)
				{
					// A -1 from ReadInput gives a zero-length log entry, so only the direction
					// prefix is written.
					logger.logIO(recvBytes, offset, rc, Intermec.DataCollection.RFID.Logger.RECEIVE);
				}
                CFConsole.WriteLine("IrDACnx Receive end");
				return rc;
			}
            catch (SocketException)
            {
                // see: System.Net.Sockets.SocketError
                throw new BasicReaderException(BasicReaderException.DEVICE_IO_ERROR);
            }
			catch(System.IO.IOException) 
			{
				throw new BasicReaderException(BasicReaderException.DEVICE_SEND_FAILURE);
			}
		}
	
		public virtual int receive(byte[] recvBytes, int offset, int len, long timeout)
		{
			int rc = 0;
			try 
			{
				// Polls every 500 ms. Timeout -1 waits until data arrives, the socket closes or an
				// abort is set.
				rc = IrClient.WaitForData(timeout, 500);
				if (rc > 0) 
				{
					// Now go get them
					return receive(recvBytes, offset, len);
				}
			} 
			catch (BasicReaderException e) 
			{
				// Abort receive!
				if (IrClient.Abort)
				{
					return -1;
				}
				else
				{
					throw e;
				}
			}
			catch (System.IO.IOException)
			{
				throw new BasicReaderException(BasicReaderException.DEVICE_SEND_FAILURE);
			}
			// Timeout!
			throw new BasicReaderException(BasicReaderException.RESPONSE_TIMEOUT);				
		}
	}

}
