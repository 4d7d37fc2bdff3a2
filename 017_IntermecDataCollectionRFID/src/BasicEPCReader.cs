using System;
namespace Intermec.DataCollection.RFID
{
    //------------------------------------------------------------------------------
    // Summary:
    //		EPC Reader implementation. This class utilizes the "EPC Mannequin protocol".
    //		Assumes that this interface always has singulation ON 
    //		so EM1 codes are meaningless and not handled. Use of EM2 error
    //		codes in the SERVICE command is allowed; basically we're being
    //		LB compatible. Also LE-prefixed error codes are meaningless and
    //		not supported (but noted). LA-prefixed codes have also been removed.
    // Remarks:
    //		This class/file is non-ActiveX specific.
    //
    //		2006-12-08, TE-29753:
    //		4.1 Changes to the Interface
    //		When using the RF interface to the Power Packs (false) if a Service level Inventory is issued and the Power Pak 
    //		isn't being read, then a LB00 will be returned without error.  Please add an error response in this case.
    //		This means no AUTH nor SERVICE commands are allowed unless the reader 
    //		is inventorying (i.e. RP20 is ON).
    //------------------------------------------------------------------------------

    [Obsolete]
    public class BasicEPCReader : BasicBRIReader
    {
        // Overrides from BasicBRIReader
        // Sender handshake message construction, TE-39022:
        //
        // In EPC-text mode message 'changeover' always results in sending an XML-mode 
        // sender handshake and expecting an XML-mode receiver handshake regardless of 
        // transport type. Therefore, when doing an EPC-text open and handshake, hard-wire 
        // the passed in sender handshake and expected response to be "XML" variants.
        // Also, in EPC-text mode have the read-thread switch to XML after the open/handshake. 
        private const string SENDER_HANDSHAKE_TEXTFORMAT = "RPS110T1T1NA0000END1";
        /// <summary>
        /// In this class SenderHandshakeMsg always returns the text variant, so these three strings
        /// are not picked by the handshake.
        /// </summary>
        private const string SENDER_HANDSHAKE_XMLFORMAT = "RPS110X1X1NA0000END1";
        private const string SENDER_HANDSHAKE_T1X1 = "RPS110T1X1NA0000END1";
        private const string SENDER_HANDSHAKE_X1T1 = "RPS110X1T1NA0000END1";

        /// <summary>
        /// Its length fixes how many bytes handshake reads before comparing, so the reply must be
        /// exactly this long.
        /// </summary>
        private const string RECEIVER_HANDSHAKE_TEXTFORMAT = "RPR1OK10T1T1OK00END1";

        //------------------------------------------------------------------------------
        // Summary:
        //		Returns the sender handshake string to be used.
        //------------------------------------------------------------------------------
        private string SenderHandshakeMsg
        {
            get
            {
                // The handshake always uses text format here, whatever format is set for commands.
                return SENDER_HANDSHAKE_TEXTFORMAT;
            }

        }

        //------------------------------------------------------------------------------
        // Summary:
        //		Returns the sender handshake string to be used.
        //------------------------------------------------------------------------------
        private string ReceiverHandshakeMsg
        {
            get
            {
                return RECEIVER_HANDSHAKE_TEXTFORMAT;
            }

        }

        //------------------------------------------------------------------------------
        // Summary:
        //		Class constructors. Rely upon base class ctors
        //------------------------------------------------------------------------------
        public BasicEPCReader(System.Windows.Forms.Control OwnerCaller) : base(OwnerCaller)
        {
            // Command and response formats are both set to EPC text, matching what
            // SetMessageFormat accepts.
            m_CommandFormat = IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT;
            m_ResponseFormat = IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT;
            // This port is set only by the one-argument constructor; the buffer-size constructor
            // keeps whatever the base class sets.
            m_DefaultTCPPort = 4684;
        }

        public BasicEPCReader(System.Windows.Forms.Control OwnerCaller, int aReadBufferSize) : base(OwnerCaller, aReadBufferSize)
        {
            m_CommandFormat = IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT;
            m_ResponseFormat = IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT;
        }

        #region Reader IO Methods

        // The URI scheme is EPCReaderIO
        // otherwise same as BasicRFID
        public override void Open(string aReaderURI)
        {
            // A second Open on the same instance is refused while a connection object exists.
            if (conn != null)
            {
                throw new BasicReaderException(BasicReaderException.BEX_READER_ALREADY_OPEN);
            }

            // A fresh ConnectionInfo is built before parsing, so fields from an earlier URI do not
            // carry over.
            connInfo = new BasicBRIReader.ConnectionInfo(this);

            parseURI(aReaderURI);

            this.openConnection();
        }

        // There are restrictions in EPC-TEXT mode.
        // Only 0/0 formats allowed.
        public override void SetMessageFormat(int aCmdFormat, int aRespFormat)
        {
            // Both formats must be EPC text; any other pair is rejected. A valid call changes
            // nothing, since the formats are already fixed.
            if ((aCmdFormat != IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT) || (aRespFormat != IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT))
            {
                throw new BasicReaderException(BasicReaderException.BEX_MSG_FORMAT_UNSUPPORTED);
            }
        }

        //------------------------------------------------------------------------------
        // Summary:
        //		Implementation of the IO.Reader reopen() method.
        //      After a reopen so much state is lost that I'm not sure how anyone recovers 
        //      from it. Application at this point would have to destroy the INSTANCE of 
        //      this class and re-instantiate it (because reader side buffers, mem-map and 
        //      various other registers are reset/edited during a reopen).
        //			
        // Remarks: 2006-10-17,TE-33027, expectation that normally one calls 
        //          IO.Reader::close() before creating a new instance if the connect string
        //          is the same.
        //------------------------------------------------------------------------------
        internal override IReaderConnection reopen()
        {
            // The base reopen re-establishes the transport; the handshake then runs on the new
            // connection.
            conn = base.reopen(); // Re-establish tcp/serial connection
            if (conn != null)
            {
                // A handshake failure is only logged, so the caller gets the connection back even
                // if the reader never confirmed it.
                try
                {
                    // Perform handshake, establish Read thread via open()
                    if (!this.handshake(this.SenderHandshakeMsg, this.ReceiverHandshakeMsg))
                    {
                        logger.logTrace("BasicEPCReader - reopen handshaking failed",
                                            BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
                    }
                }
                catch (BasicReaderException br)
                {
                    logger.logTrace("BasicEPCReader - reopen handshaking error, " + br.Message,
                                            BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
                }
            }
            // This may be null when the base reopen returned no connection.
            return conn;
        }
        #endregion
        #region Local and protected members
        // NOTE: All other Reader methods are in the base class (BasicBRIReader)
        #endregion
        #region Helper routines
        //------------------------------------------------------------------------------
        // Summary:
        //		Performs the ISC handshake. This switches to XML message format after                     
        //		Handshake operations (Reader connection and Receiver Handshake).
        //	
        // 2006-11-13, 34411, Reader produce a slightly different receiver handshake than
        // what is specified in the proprietary Manual 4.1
        // aExpectedResponse = 'RPR1OK100000OK00' (at the end - instead of "RPR1OK10T1T1OK00END1") 
        // Remarks:
        //		Commands aren't System.String, we use char[]s so we can obey
        //		unicode encodings because BRI/SRI is 8-bit per char
        //		This must get blocked until proper response is received.
        //------------------------------------------------------------------------------
        private bool handshake(string aSenderHandshakeMsg, string aExpectedResponse)
        {
            // The lock keeps the send and the reply read from interleaving with other users of
            // this instance.
            lock (this)
            {										// synchronize io-counter StatusBit access
                if (conn == null)
                {
                    throw new BasicReaderException(BasicReaderException.BEX_NO_CONNECTION);
                }
                // The buffer is exactly the expected reply's length, so a longer reply leaves
                // bytes unread for the read thread.
                byte[] response = new byte[aExpectedResponse.Length];
                int offset = 0;

                // send handshake message; 
                // unwrap if necessary
                conn.send(SupportClass.ToByteArray(aSenderHandshakeMsg));

                // Loops until the buffer is full, since TCP can deliver the reply in several
                // pieces.
                while (offset < response.Length)
                {
                    // A timed-out wait throws BEX_TIMEOUT_EXCEPTION out of this method instead of
                    // returning false.
                    int rlen = ((TCPReaderConnection)conn).receive(response, offset, response.Length - offset, DefaultResponseTimeout);
                    // A negative count ends the wait, and the short buffer then makes the
                    // handshake fail.
                    if (rlen < 0)
                    {
                        // error
                        break;
                    }
                    offset += rlen;
                }

                if (offset == response.Length)
                {
                    string rbuff = System.Text.Encoding.ASCII.GetString(response, 0, response.Length);
                    // The comparison ignores case, so a reply differing only in letter case still
                    // passes.
                    return rbuff.ToUpper().Equals(aExpectedResponse.ToUpper());
                }

                return false;
            }
        }

        //------------------------------------------------------------------------------
        // Summary:
        //		Establishes communications threads, handles retries 
        //		pending the connection becoming available.  This also
        //		handles the handshake fpr opening an ISC/LSR reader.
        //------------------------------------------------------------------------------
        private void openConnection()
        {
            // Only TCP is handled; every other protocol type is refused.
            if (connInfo.iProtocolType == PROTOCOL_TCP)
            {
                // don't need to check for port already in use (?)
                conn = new TCPReaderConnection(connInfo.sAddress, connInfo.iPortNumber, logger);
            }
            else
            {
                throw new BasicReaderException(BasicReaderException.BEX_UNSUPPORTED_TRANSPORT);
            }



            try
            {
                conn.open();
                // Perform handshake, establish Read thread via ReadProcessor/start()
                if (this.handshake(this.SenderHandshakeMsg, this.ReceiverHandshakeMsg))
                {
                    // The event queue must exist before either thread starts, since both may touch it
                    // at once.
                    eventQueue = new System.Collections.ArrayList();

                    // start event thread
                    eventProcessor = new EventProcessor(this);

                    // start read thread
                    readProcessor = new ReadProcessor(this);
                    // Cleared before start so only the read thread setting it to true counts as a
                    // successful startup.
                    ReadThreadStatus = false;
                    readProcessor.start();

                    try
                    {
                        // Polls up to 100 times at 100 ms, roughly 10 s, before giving up on the read
                        // thread.
                        int i = 100;
                        while ((ReadThreadStatus == false) && (0 < i--))
                        {
                            System.Threading.Thread.Sleep(100); // time enough for thread startup
                        }
                        if (ReadThreadStatus == false)
                        {
                            throw new BasicReaderException(BasicReaderException.BEX_READ_THREAD_FAILED_STARTUP);
                        }
                        // Time is counted in sleeps, e.g. 3 sleeps give 300 ms. On success the loop
                        // runs one step past its last sleep, so a thread that never needed to wait is
                        // logged as -100 ms.
                        System.Console.WriteLine("Read Thread startup time = {0}ms", (100 - i) * 100);
                    }
                    catch (System.Exception excp)
                    {
                        SupportClass.WriteStackTrace(excp, CFConsole.Error);
                        // Rethrown after logging so Open fails; the connection is then closed below.
                        throw (excp);
                    }

                    // The event thread starts only after the read thread is confirmed, and gets the
                    // same roughly 10 s limit.
                    EventThreadStatus = false;
                    eventProcessor.start();

                    try
                    {
                        int i = 100;
                        while ((EventThreadStatus == false) && (0 < i--))
                        {
                            System.Threading.Thread.Sleep(100); // time enough for thread startup
                        }
                        if (EventThreadStatus == false)
                        {
                            throw new BasicReaderException(BasicReaderException.BEX_EVENT_THREAD_FAILED_STARTUP);
                        }
                        System.Console.WriteLine("Event Thread startup time = {0}ms", (100 - i) * 100);
                    }
                    catch (System.Exception excp)
                    {
                        SupportClass.WriteStackTrace(excp, CFConsole.Error);
                        throw (excp);
                    }
                }
                else
                {
                    // A failed handshake is reported; the connection is then closed below.
                    throw new BasicReaderException(BasicReaderException.BEX_READER_HANDSHAKE_FAILED);
                }
            }
            catch
            {
                try { conn.close(); } catch { }
                conn = null;
                throw;
            }
        }

        #endregion

        internal static readonly byte[] EOM = SupportClass.ToByteArray(">");

    }
}
