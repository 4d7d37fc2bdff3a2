using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Threading;

//------------------------------------------------------------------------------
// Summary:
//		Sends and receives messages including checksum
//		lowest layer in BRI/SRI protocol.
// Remarks:.
//------------------------------------------------------------------------------
namespace Intermec.DataCollection.RFID
{
    //------------------------------------------------------------------------------
    // Summary:
    //		TCP connection
    // Remarks:
    //------------------------------------------------------------------------------
    class TCPReaderConnection : IReaderConnection
    {
        #region Class-wide members
        /// <summary>
        /// Used only by the constructor that takes no port.
        /// </summary>
        internal const int DEFAULT_PORT = 2189;
        /// <summary>
        /// This value is also the per-byte sleep in sendWithDelay, i.e. 100 ms per byte.
        /// </summary>
        private const int MSG_BUFFER_SIZE = 100;
        private const int SOCKET_TIMEOUT = 1000; //ms
        #endregion
        #region Members
        private System.IO.Stream in_Renamed;
        private System.IO.Stream out_Renamed;
        private TcpClient s;

        private string ipAddress;
        private int port;
        private bool connected = false;
        private Intermec.DataCollection.RFID.Logger logger;
        private IPEndPoint ipEndPoint;
        /// <summary>
        /// Starts true; IsPhyConnected needs both this and the socket flag.
        /// </summary>
        public bool DCEconnected = true;
        #endregion
        #region Class Constructors
        //------------------------------------------------------------------------------
        // Summary:
        //		Constructor
        //------------------------------------------------------------------------------
        public TCPReaderConnection(string ipAddress, int port, Logger aLogger)
        {
            init(ipAddress, port, aLogger);
        }

        //------------------------------------------------------------------------------
        // Summary:
        //		Constructor
        //------------------------------------------------------------------------------
        public TCPReaderConnection(string ipAddress, Logger aLogger)
        {
            init(ipAddress, DEFAULT_PORT, aLogger);
        }
        #endregion
        #region Connection properties
        //------------------------------------------------------------------------------
        // Summary:
        //		Returns 
        //------------------------------------------------------------------------------
        public bool IsPhyConnected()
        {
            if (connected && DCEconnected)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //------------------------------------------------------------------------------
        // Summary:
        //		Initializes instance
        //------------------------------------------------------------------------------
        private void init(string ipAddress, int port, Logger aLogger)
        {
            this.ipAddress = ipAddress;
            this.port = port;
            this.logger = aLogger;
            try
            {
                // A numeric address makes an endpoint now. A host name leaves it null, and open
                // resolves it by name.
                IPAddress ip = IPAddress.Parse(ipAddress);
                ipEndPoint = new IPEndPoint(ip, port);
            }
            catch (System.FormatException)
            {
                ipEndPoint = null;
            }
        }
        #endregion
        #region IReaderConnection interface implementation
        //------------------------------------------------------------------------------
        // Summary:
        //		Opens a connection to a BRI/SRI reader using TCP/IP
        //------------------------------------------------------------------------------
        public virtual void open()
        {
            try
            {
                if (ipEndPoint != null)
                {
                    s = new TcpClient();
                    s.Connect(ipEndPoint);
                }
                else
                {
                    s = new TcpClient(ipAddress, port);
                }

                // Both fields point to the same network stream, so closing one closes the other.
                in_Renamed = s.GetStream();
                out_Renamed = s.GetStream();
            }
            catch (Exception se)
            {
                se.Message.ToString();
                // Every connect failure, refused or timed out included, is reported as an unknown
                // host.
                throw new BasicReaderException(BasicReaderException.BEX_UNKNOWN_HOST_EXCEPTION);
            }

            // Set only after the stream exists, so send never writes to a missing stream.
            connected = true;
        }

        //------------------------------------------------------------------------------
        // Summary:
        //		Closes a BRI connection.
        // Remarks:
        //		We need to encompass network stream closures in the cNetworkStream class and use it
        //		in the FrameHandler class. For time reasons we aren't doing it now. 01/12/2005.
        //------------------------------------------------------------------------------
        public virtual void close()
        {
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
            catch (System.IO.IOException iox)
            {
                SupportClass.WriteStackTrace(iox, CFConsole.Error);
            }

            // The logger is closed along with the socket, so a later reopen on this instance
            // cannot rely on it.
            logger.close();
            connected = false;
        }

        //------------------------------------------------------------------------------
        // Summary:
        //		Sends byte array of chars on TCP connection - secondary fcn - primary
        //		version operates with byte array primarily - wha me worry?
        // Remarks:
        //		
        //------------------------------------------------------------------------------
        public virtual void send(String strSendBytes)
        {
            byte[] sendBytes = SupportClass.ToByteArray(strSendBytes);

            send(sendBytes);
        }

        //------------------------------------------------------------------------------
        // Summary:
        //		Sends byte array of chars on TCP connection - test hook for TCP ISC.
        //      Send must be atomic but cannot cause threads to die. 
        // Remarks:
        //		No delay is added at whole-frame level.
        //------------------------------------------------------------------------------
        public virtual void send(byte[] sendBytes)
        {
            // While not connected, bytes are silently dropped and no error is raised.
            if (connected == true)
            {
                try
                {
                    out_Renamed.Write(sendBytes, 0, sendBytes.Length);
                    logger.logIO(sendBytes, Logger.DIR_SEND);
                }
                catch (System.IO.IOException)
                {
                    // Only IO errors are turned into reader codes; other exceptions from the
                    // stream pass through unchanged.
                    throw new BasicReaderException(BasicReaderException.BEX_IO_EXCEPTION);
                }
            }

        }
        //------------------------------------------------------------------------------
        // Summary:
        //		Sends byte array of chars one character at a time on TCP connection, with
        //      a BRI #2 style delay (2-3 msec) between. 
        // Remarks:
        //------------------------------------------------------------------------------
        public virtual void sendWithDelay(String strSendBytes)
        {
            byte[] sendBytes = SupportClass.ToByteArray(strSendBytes);

            sendWithDelay(sendBytes);
        }

        //------------------------------------------------------------------------------
        // Summary:
        //		Sends byte array of chars on TCP connection with a 2-3 msec delay between chars
        //		simulating BRI #2 (over USB) slow behavior. This is a test hook.
        // Remarks:
        //		No delay is added at whole-frame level.
        //------------------------------------------------------------------------------
        public virtual void sendWithDelay(byte[] sendBytes)
        {
            // The logger's TX block is started only once, at the first byte that is sent.
            bool fFirst = true;

            if (connected == true)
            {
                for (int i = 0; i < sendBytes.Length; i++)
                {
                    try
                    {
                        out_Renamed.WriteByte(sendBytes[i]);
                        out_Renamed.Flush();
                        if (fFirst == true)
                        {
                            fFirst = false;

                            logger.startLogIO(Logger.DIR_SEND);
                        }

                        logger.logIO(sendBytes[i]);
                    }
                    catch (System.IO.IOException)
                    {
                        throw new BasicReaderException(BasicReaderException.BEX_IO_EXCEPTION);
                    }

                    try
                    {
                        // Sleeps MSG_BUFFER_SIZE (100 ms) after every byte, so a 20-byte frame
                        // takes about 2 s.
                        System.Threading.Thread.Sleep(MSG_BUFFER_SIZE);
                    }
                    catch (System.Exception e)
                    {
                        SupportClass.WriteStackTrace(e, CFConsole.Error);
                        throw e;
                    }
                }
            }
        }

        //------------------------------------------------------------------------------
        // Summary:
        //		Reads back bytes from a TCP connection.
        // Remarks:
        //		
        //------------------------------------------------------------------------------

        public virtual int receive(byte[] recvBytes, int offset)
        {
            return receive(recvBytes, offset, recvBytes.Length - offset);
        }

        //------------------------------------------------------------------------------
        // Summary:
        //		Reads back bytes from a TCP connection.
        // Remarks:
        //		
        //------------------------------------------------------------------------------
        public virtual int receive(byte[] recvBytes, int offset, int len)
        {
            // An offset past the end counts as an overflow; a zero length with a valid offset is
            // allowed.
            if (offset >= recvBytes.Length)
            {
                throw new BasicReaderException(BasicReaderException.BEX_READ_BUFFER_OVERFLOW);
            }

            try
            {
                // May block until data arrives, since no timeout is applied on this path.
                int bytesRead = SupportClass.ReadInput(in_Renamed, ref recvBytes, offset, len);
                logger.logIO(recvBytes, offset, bytesRead, Logger.DIR_RECV);
                return bytesRead;
            }
            catch (System.Net.Sockets.SocketException)
            {
                throw new BasicReaderException(BasicReaderException.BEX_SOCKET_EXCEPTION);
            }
            catch (System.IO.IOException)
            {
                throw new BasicReaderException(BasicReaderException.BEX_IO_EXCEPTION);
            }
        }

        //------------------------------------------------------------------------------
        // Summary:
        //		Reads back bytes from a TCP connection, waiting up to timeout ms for data.
        // Remarks:
        //		
        //------------------------------------------------------------------------------
        public virtual int receive(byte[] recvBytes, int offset, int len, long timeout)
        {
            DateTime d = System.DateTime.Now;
            // Converts to ms since the Unix epoch; 621355968000000000 is the tick count of
            // 1970-01-01.
            long start = (d.Ticks - 621355968000000000L) / 10000L;
            long now = start;
            int avail = 0;

            // Simple busy wait. 
            while (now - start < timeout)
            {
                try
                {
                    long _av = s.Available;
                    avail = (int)_av;

                    if (avail > 0)
                    {
                        // Use one of the previous receive() methods (clearly asynch with the Read input thread)
                        return receive(recvBytes, offset, len);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(500);
                        now = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000L;
                    }
                }
                catch (System.IO.IOException)
                {
                    throw new BasicReaderException(BasicReaderException.BEX_IO_EXCEPTION);
                }
            }
            // Timing out always throws; this method never returns 0 or a negative count.
            throw new BasicReaderException(BasicReaderException.BEX_TIMEOUT_EXCEPTION);
        }
        #endregion
    }
}
