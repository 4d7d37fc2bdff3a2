using System;
using System.Text;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;


namespace Intermec.DataCollection.RFID
{
	class IrDACommClient
	{
		private bool _Abort;

		// IrLMP socket option level and the IrCOMM 9-wire mode option
		private const int SOL_IRLMP = 0xFF;
		/// <summary>
		/// Socket option values are passed straight to SetSocketOption as raw IrLMP level and
		/// option numbers.
		/// </summary>
		private const int IRLMP_9WIRE_MODE = 0x16;

		//Attributes
		public int DiscoveredDeviceCount
		{
			get{ return m_nDevicesDetected; }
		}

		public bool IsConnected
		{
			get{ return(irSock != null && irSock.Connected); }
		}
		// Members
		Socket irSock = null;
        
		private String m_TargetDeviceName = null;	// What device to connect to
		private String m_sService = null;			// Protocol to use
		IrDADeviceInfo [] DeviceInfo = null;	// Discovered IrDA devices
		byte[] m_abDevID = null;				// Actual device ID of target device
		int m_nDevicesDetected = 0;				// How many IrDA devices detected
		private bool	connected = false;		// Whether we're connected to target
        public int SendDelay = 10;              // Delay between claims we're writing to COM port and actually flushing the port with new data.
		/// <summary>
		/// One-byte buffer reused by Send, which writes commands byte by byte; it is not guarded
		/// for concurrent senders.
		/// </summary>
		byte[] abSingle = new byte[1];			// Use this to force wire reads/writes

        public bool fSocketClosed = false;      // if socket falls out of scope and closed while in use

		/* Construction
		 */
         public IrDACommClient(String aDeviceName, String aReaderProtocol)
         {
             try
             {
                 init(aDeviceName, aReaderProtocol);
             }
             catch(Exception e)
             {
                 SupportClass.WriteStackTrace(e, CFConsole.Error);
             }
		}
		
		/*********************************************************
		  IrDACommClient 
		*/
		
		private void init(String aDeviceName, String aReaderProtocol)
		{
            // Overrides the field initializer, so SendDelay is always 0 after construction.
            SendDelay = 0;

            if (irSock != null) Close();
            
			m_nDevicesDetected = 0;
			m_abDevID = null;			// Target ID if device found
			DeviceInfo = null;			// Null if no IrDA devices discovered
			m_sService = null;			// Protocol service (Null - not connected)

			connected = false;			// True if we're connected
            DeviceInfo = null;
            irSock = null;

			if (aDeviceName == null)
			{
				m_TargetDeviceName = ReaderDeviceName.IP4;
			}
			else
			{
				m_TargetDeviceName = aDeviceName;
			}
			if (aReaderProtocol == null)
			{
				m_sService = ReaderProtocol.BRI;
			}
			else
			{
				m_sService = aReaderProtocol;
			}
		}
		
        public class ReaderDeviceName
        {
            public const String IP3 = "Intellitag IP3";         // FF-FF DevID/IP3_IRDA
            public const String IP4 = "IntermecIP4";
        }

        public class ReaderProtocol
        {
            public const String BRI = "IrDA:IrCOMM";
            public const String T6 = "LSAP-SEL002";
        }
		/************************************************************
		 *	The following methods are used to fulfill the
		 *	IReaderConnection interface
		 */
		
		/*  IrDACommClient.Close()
		    Sends a terminating carriage return to the reader, then shuts down
		    and closes the socket.
		*/
		public void Close()
		{
			try 
			{ 
				if (irSock != null)
				{
					// Send the "terminate IrDA" string to the reader first
  					irSock.Send(Encoding.ASCII.GetBytes("\r"));

					// Then tell the OS we're closing the port
					irSock.Shutdown(SocketShutdown.Both);
					irSock.Close();
					irSock = null;
				}
			} 
			catch(System.IO.IOException e) 
			{ 
				SupportClass.WriteStackTrace(e, CFConsole.Error);
			} 
			catch(SocketException e) 
			{ 
				SupportClass.WriteStackTrace(e, CFConsole.Error);
				irSock.Close();
				irSock = null;
			} 
			connected = false;
		}
        
		/* IrDACommClient.Open() closes any existing socket, then discovers
		 * the reader and connects to it again.
		*/
		public bool Open()
		{
            fSocketClosed = false;
            connected = false;

            if (irSock != null)
            {
                irSock.Close();
                irSock = null;
            }

            if (!OpenIrDAPort())
            {
                return false;
            }

            return true;
		}
		
		private bool OpenIrDAPort()
		{
            CFConsole.WriteLine("IrDA.OpenIrDAPort()...");
			String DebugInfo = "not named";
			StringBuilder sbConnectStatus = new StringBuilder();;
			try
			{
				IrDAClient irClient = new IrDAClient();
				// Discovers at most 5 devices. Only the first is used, and the configured target
				// device name is never compared.
				DeviceInfo = irClient.DiscoverDevices(5);
				irClient.Close();
				irClient = null;
				if (DeviceInfo != null)
				{
					foreach (IrDADeviceInfo dev in DeviceInfo)
					{
						m_nDevicesDetected++;
						// IrDA device names may carry trailing NUL characters, which are trimmed
						// before logging.
						DebugInfo = dev.DeviceName.Trim(new char [] { (char)0x0000 } );
						m_abDevID = dev.DeviceID;
						break;
					}
				}
				//	Now we should have a valid device ID for the target device
				//	Assuming we found a source device.
				if (m_abDevID != null)
				{
					IrDAEndPoint endpoint = new IrDAEndPoint(m_abDevID, m_sService);

					irSock = new Socket(AddressFamily.Irda, SocketType.Stream, 0);
					
					// Use IrCOMM 9-wire mode and switch off lingering on close
					irSock.SetSocketOption((SocketOptionLevel)SOL_IRLMP, (SocketOptionName)IRLMP_9WIRE_MODE, 1);
					// Linger 0 makes Close drop unsent data immediately instead of blocking.
					irSock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, 0);
					
					try {
						irSock.Connect(endpoint);
						connected = irSock.Connected;
					}catch(Exception) {
						connected = false;
						irSock.Close();
						irSock = null;
					}

					if (connected) 
					{
						sbConnectStatus.Remove(0, sbConnectStatus.Length);;
						sbConnectStatus.AppendFormat(null, "Connected to {0}", DebugInfo);
					}
					else
					{
						sbConnectStatus.Remove(0, sbConnectStatus.Length);;
						sbConnectStatus.AppendFormat(null, "Not connected");
					}
				}
				else
				{
					sbConnectStatus.Remove(0, sbConnectStatus.Length);;
					sbConnectStatus.AppendFormat(null,"No IrDA devices discovered");
				}
			}
			catch (Exception e)
			{
                SupportClass.WriteStackTrace(e, CFConsole.Error);
			}
            CFConsole.WriteLine("IrDA.OpenIrDAPort() end");
			return connected;
		}
        
        public bool Send(byte[] abCmd)
        {
			bool bOk = false;

            if (irSock == null)
            {
                return false;
            }

            try
            {
                int bytesSent = 0;
                if (abCmd != null)
                {
                    foreach (byte b in abCmd)
                    {
                        abSingle[0] = b;
                        bytesSent += irSock.Send(abSingle);
                    }
                }
                // Throws NullReferenceException when abCmd is null; that exception is not a
                // SocketException and so escapes.
                bOk = bytesSent == abCmd.Length;
            }
            catch (SocketException)
            {
                if (irSock != null)
                {
                    // Marks the socket as closed so IrDASocketWasClosed reports it to the
                    // connection layer.
                    fSocketClosed = true;
                    irSock.Close();
                    irSock = null;
                }
                bOk = false;
            }
            return bOk;
        }
        	
		public bool Abort
		{
			get
			{ 
				bool rc;
				lock(this)
				{
					rc = _Abort;
				}
				return rc;
			}
			
			set
			{
				CFConsole.WriteLine("IrDA.Abort...");
				lock(this)
				{
					_Abort = value;
				}
				CFConsole.WriteLine("IrDA.Abort end");
			}
		}

		public int WaitForData(long TimeoutMs, int PollRateMs)
		{
            CFConsole.WriteLine("IrDA WaitForData()...");
			int rc = 0;

			// This first loop runs only when TimeoutMs is -1, which means wait with no time limit.
			while((TimeoutMs == -1) && (irSock != null) && (irSock.Connected) && (!_Abort) )
			{
				rc = irSock.Available;

				if (rc > 0) { break; }
                
				Thread.Sleep(PollRateMs);
			}

			while((irSock != null) && (irSock.Connected) && (!_Abort) && (TimeoutMs > 0) )
			{
				rc = irSock.Available;
				if (rc > 0) { break; }
				Thread.Sleep(PollRateMs);
				// Counts down by the poll rate, so the real wait is rounded up to a multiple of
				// PollRateMs and is never exact.
				TimeoutMs -= PollRateMs;
			}

			if (_Abort)
			{
                CFConsole.WriteLine("IrDA WaitForData() ABORTED");
				// On abort the socket is closed before throwing, so the caller must call Open()
				// again.
				Close();
				throw new BasicReaderException(BasicReaderException.ABORT_OPERATION);
			}
            
            CFConsole.WriteLine("IrDA WaitForData() end");
			return rc;
		}

		public int Recv(byte[] bOut, int Offset, int Count)
		{
			int BytesWaiting = 0;
			int BytesRead = 0; 
            
            CFConsole.WriteLine("IrDA Recv...");
			try
			{
				// Blocks until data arrives; a returned 0 means the socket closed or dropped.
				BytesRead = WaitForData(-1, 200);
				if (BytesRead > 0)
				{
					BytesRead = irSock.Receive(bOut, Offset, Count, 0);
				}
            }
            catch (SocketException e)
            {
                if (irSock != null)
                {
                    fSocketClosed = true;
                    irSock.Close();
                    irSock = null;
                }
                string m = "Recv excptn: " + e.Message.ToString() + " Error: " + e.ErrorCode;
                CFConsole.WriteLine(m);
                BytesRead = 0;
            }
			CFConsole.WriteLine("IrDA Recv end");
			return BytesRead;
		}
    	[Conditional("DEBUG")]
		public static void MsgBox(String sMsg)
		{
			try 
			{
				System.Windows.Forms.MessageBox.Show(sMsg, "IrDA Test",
					System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation,
					System.Windows.Forms.MessageBoxDefaultButton.Button1);
			} catch {}
		}

		public String ToString(byte[] bData, int iLen)
		{
			if (iLen > 0)
			{
				return new string(Encoding.ASCII.GetChars(bData, 0, iLen));
			}
			else
			{
				return null;
			}
		}
	}
}
