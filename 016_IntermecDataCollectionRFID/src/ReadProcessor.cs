/*
 * Runs a background receive loop that fills a circular byte buffer from a reader connection and
 * splits its contents into event messages and command responses. Run receives into the free
 * region, then calls parseNextMsg repeatedly. Each successful call consumes one message: an event
 * is parsed into the event queue's tail node and usually queued, while a prompt-terminated command
 * response is copied to a waiting caller or skipped. The position helpers (seek, compare,
 * findMsgEnd, copyData, getDataLength) all read m_iDataStartIndex, m_iDataEndIndex and
 * totalLength, and mostly treat the data as wrapped when the end index is below the start index.
 * Connection loss and similar errors are reported through the response buffer and lead to a
 * reconnect attempt. The loop ends when stop is called or a reconnect fails.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Text;
using Intermec.DataCollection.RFID.BarcodeEngine;
using Intermec.DeviceManagement.SmartSystem;

namespace Intermec.DataCollection.RFID
{
    /// <summary> Process incoming responses from the reader
    /// </summary>
    internal class ReadProcessor : IThreadRunnable
    {
        /// <summary>
        /// Reports isRunning, which Run sets when the thread begins and which stop or a failed
        /// reconnect clears; whether the thread has actually exited is tracked separately through
        /// owner.ReadThreadStatus.
        /// </summary>
        virtual public bool Running
        {
            get
            {
                return isRunning;
            }
            
        }
        /// <summary>
        /// Sets the default prompt; the constructor calls this first because it may then replace
        /// the prompt with the EPC text end-of-message marker.
        /// </summary>
        private void  InitBlock()
        {
            prompt = BRIConstants.PROMPT;
        }
        /// <summary>
        /// Thread running Run; start creates it only while this is null, so a later start call,
        /// even after the thread has exited, launches nothing.
        /// </summary>
        public Thread myThread;

        /// <summary>
        /// Loop flag for Run, checked only between receives; the catch blocks in Run skip error
        /// handling once it is false, so errors raised during shutdown are not treated as failures.
        /// </summary>
        internal bool isRunning = false;
        /// <summary>
        /// Serializes both processEvent overloads, which each fill the event queue's tail node
        /// through brEvent, so a center-trigger event and a parsed reader event never fill the same
        /// node at once.
        /// </summary>
        private object SyncRoot = new object(); // prevent custom extension event conflict

        /// <summary>
        /// Connection that Run receives from; reconnect replaces it with the one returned by
        /// owner.reopen.
        /// </summary>
        private IReaderConnection conn;
        /// <summary>
        /// Supplies the connection, shared buffers, logger and reopen; stop also sends its empty
        /// command through it.
        /// </summary>
        private BasicBRIReader owner; 

        // Read buffer holding raw data from reader
        private byte[] rawReadBuffer;
        
        // Indices of the logical response data start and end
        private int m_iDataStartIndex;	    
        /// <summary>
        /// Both indices are inclusive positions in rawReadBuffer; when the end is below the start
        /// the data wraps past the buffer end, e.g. start 90 and end 9 in a 100-byte buffer hold
        /// 90..99 and then 0..9.
        /// </summary>
        private int m_iDataEndIndex;        

        // total length of raw data received 
        private int totalLength;
        
        /// <summary>
        /// Capacity of rawReadBuffer, taken once from owner.ReadBufferSize; all wrap arithmetic
        /// works against this value, and every helper treats a zero totalLength as an empty buffer
        /// whatever the indices hold.
        /// </summary>
        private int readBufferSize; 
        /// <summary>
        /// Shared with the owner: a command caller waits on it, and this class fills it with the
        /// response, an error, or completion; removeMessage also uses its dataBuffer as scratch
        /// space.
        /// </summary>
        private ResponseBuffer responseBuffer;
        /// <summary>
        /// Shared event queue: code here fills TailNode and then calls queue() to publish it.
        /// </summary>
        private EventQueue eventQueue;
        
        // Use EventQueue tail node to format incoming event data
        private BasicReaderEvent brEvent;
        /// <summary>
        /// Byte sequence that ends a command response; processCommandResponse searches for it with
        /// findMsgEnd.
        /// </summary>
        private byte[] prompt;
        
        // global constants
        static private readonly byte[] eventTriggerStart;
        static private readonly byte[] eventRadioStart;
        /// <summary>
        /// Primary and alternate event terminators; processEvent tries eventEnd first and
        /// eventEndInvert only if that fails, and the field parsers subtract eventEnd.Length to
        /// keep the terminator out of field lengths.
        /// </summary>
        static private readonly byte[] eventEnd;
        static private readonly byte[] eventEndInvert;
        /// <summary>
        /// Delimiter that follows a trigger name and precedes its GPIO value.
        /// </summary>
        static private readonly byte[] triggerNameEnd;
        
        /// <summary> Constructor
        /// 
        /// </summary>
        /// <param name="owner">basic reader instance
        /// </param>
        public ReadProcessor(BasicBRIReader owner)
        {
            InitBlock();
            this.owner = owner;
            this.conn = owner.conn;
            this.responseBuffer = owner.responseBuffer;
            this.eventQueue = owner.eventQueue;
            this.readBufferSize = owner.ReadBufferSize;
            
            // Allocated once at construction; its size stays fixed for the life of this processor,
            // and a reconnect reuses it.
            rawReadBuffer = new byte[readBufferSize];
            
            m_iDataStartIndex = 0;
            m_iDataEndIndex = 0;
            totalLength = 0;
            brEvent = null;
            // In EPC text response format, command responses end with BasicEPCReader.EOM instead
            // of the standard prompt.
            if (owner.GetResponseFormat() == IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT)
            {
                prompt = BasicEPCReader.EOM;
            }
        }

        /// <summary> Starts with the processing of the reader events/responses
        /// 
        /// </summary>
        public virtual void  start()
        {
            // Guarded so repeated calls create at most one thread; isRunning is set by Run itself,
            // so Running can still be false just after start returns.
            if (myThread == null)
            {
                myThread = new Thread(new ThreadStart(this.Run));
                myThread.Start();
            }
        }
        
        /// <summary> Stop the processor
        /// 
        /// </summary>
        public virtual void  stop()
        {
            // Clearing the flag first means errors raised while Run is unwinding are not passed to
            // handleError. Run only checks the flag between receives, so this alone does not wake
            // a blocked receive; the empty command sent through the owner follows, and if it fails
            // the failure is only logged.
            isRunning = false;
            try
            {
                owner.Execute("");
            }
            catch (BasicReaderException e)
            {
                owner.logger.logTrace("ReaderProcessor - stop exception, " + e.Message);
            }
        }
        
        /// <summary> Main thread routine to process response data from the reader
        /// </summary>
        public virtual void  Run()
        {
            int aReadLength;
            int offset = 0;

            isRunning = true;
            totalLength = 0;
            // Lets the owner see that the thread is alive; it is cleared just before Run returns.
            owner.ReadThreadStatus = true;
            
            while (isRunning)
            {
                try
                {
                    int aLen = 0;
                    owner.logger.logTrace("ReadProcessor - wait", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);

                    // Empty buffer: reset both indices and receive into the whole buffer from
                    // position 0.
                    if (0 == totalLength)
                    {
                        m_iDataEndIndex = m_iDataStartIndex = offset = 0;
                        aReadLength = readBufferSize;
                    }
                    else if (m_iDataEndIndex >= m_iDataStartIndex)
                    {
                        // Unwrapped data: use the free space after the end index first; e.g. size
                        // 100 with data at 10..59 receives up to 40 bytes at offset 60.
                        aReadLength = readBufferSize - m_iDataEndIndex - 1;
                        if (aReadLength > 0)
                        {
                            offset = m_iDataEndIndex + 1;
                        }
                        else if (m_iDataStartIndex > 0)
                        {
                            // No room after the end but space before the start: receive into
                            // 0..start-1, which makes the data wrap; e.g. data at 30..99 receives
                            // up to 30 bytes at offset 0.
                            aReadLength = m_iDataStartIndex;
                            offset = 0;
                        }
                        else
                        {
                            // buffer full!
                            m_iDataStartIndex = m_iDataEndIndex = 0;
                            // No free space and no complete message: the whole buffer is
                            // discarded, and the exception goes to the catch below and on to
                            // handleError, which only records it, so the loop goes on receiving.
                            totalLength = 0;
                            throw new BasicReaderException(BasicReaderException.READ_BUFFER_FULL);
                        }
                    }
                    else
                    {
                        // Wrapped data: the free gap lies between end and start; e.g. start 50 and
                        // end 19 receive up to 50 - 19 - 1 = 30 bytes at offset 20, filling
                        // 20..49.
                        aReadLength = m_iDataStartIndex - m_iDataEndIndex - 1;
                        if (aReadLength > 0)
                        {
                            offset = m_iDataEndIndex + 1;
                        }
                        else
                        {
                            // buffer full!
                            m_iDataStartIndex = m_iDataEndIndex = 0;
                            // No gap left between the wrapped end and the start: the buffer is
                            // emptied and the same READ_BUFFER_FULL path is taken.
                            totalLength = 0;
                            throw new BasicReaderException(BasicReaderException.READ_BUFFER_FULL);
                        }
                    }

                    do
                    {
                        try
                        {
                            // A return of 0 is a timeout and is retried with the same offset and
                            // length; a negative return is handled below as a closed connection.
                            aLen = conn.receive(rawReadBuffer, offset, aReadLength);
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    } while (0 == aLen);        // retry if timeout

                    if (aLen > 0)
                    {
                        // A receive at offset 0 begins a new run at the buffer start, whether the
                        // buffer was empty or the data is wrapping, so the end index is set rather
                        // than advanced; e.g. 25 bytes at offset 0 give end 24.
                        totalLength += aLen;
                        if (offset == 0)
                        {
                            m_iDataEndIndex = aLen - 1;
                        }
                        else
                        {
                            m_iDataEndIndex += aLen;
                        }

                        // Parse as many complete messages as the buffer holds; parseNextMsg
                        // returns false when the buffer is empty or the next message is
                        // incomplete, and the partial bytes wait for the next receive.
                        do
                        {
                            // try_again==true ; more messages left to be parsed in buffer
                        } while (parseNextMsg() == true);
                    }
                    else
                    {
                        // closed
                        owner.logger.logTrace("ReadProcessor - connection closed", BasicBRIReader.LoggerOptions.TraceSeverityLevels.INFO);
                        // A closed connection is handled only while running, so a close that
                        // follows stop does not start a reconnect.
                        if (isRunning)
                        {
                            handleError(new BasicReaderException(BasicReaderException.READER_CONNECTION_LOST));
                        }
                    }
                }
                catch (BasicReaderException e)
                {
                    // Failures stay inside the loop: handleError records them on the response
                    // buffer and decides whether to keep running.
                    if (isRunning)
                    {
                        owner.logger.logTrace("ReadProcessor - Run BasicReaderException, " + e.Message, BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
                        handleError(e);
                    }
                }
                catch (Exception e)
                {
                    if (isRunning)
                    {
                        // Logged through the logger when enabled, otherwise to the console; any
                        // exception that is not a reader exception, including the trigger parse
                        // error, is reported as READER_UNKNOWN_ERROR.
                        if (owner.logger.logEnabled)
                        {
                            owner.logger.logTrace("ReadProcessor - Run Exception, " + e.ToString(), BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
                        }
                        else
                        {
                            CFConsole.Out.WriteLine("ReadProcessor - Run Exception, " + e.ToString());
                        }
                        handleError(new BasicReaderException(BasicReaderException.READER_UNKNOWN_ERROR));
                    }
                }
            }
            owner.ReadThreadStatus = false;
            owner.logger.logTrace("ReadProcessor - thread exits", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
        }

        internal virtual void  handleError(BasicReaderException ex)
        {
            int aErrCode;

            // Every error is recorded on the response buffer first, so a caller waiting for a
            // command response can see it.
            responseBuffer.setError(ex);
            aErrCode = ex.ErrorCode;

            switch (aErrCode)
            {
                // These three codes release any waiting caller and try a reconnect; any other code
                // only records the error and the loop keeps receiving.
                case BasicReaderException.READER_CONNECTION_LOST:
                case BasicReaderException.BUFFER_TIMEOUT:
                case BasicReaderException.READER_OUT_OF_MEMORY:
                    {
                        // exit read loop when one of the above conditions occur and reconnecting fails
                        if (responseBuffer.responseReady())
                        {
                            // Completing the pending response ends that command with the error set
                            // above instead of leaving it waiting on the lost connection.
                            responseBuffer.responseComplete();
                        }

                        if (this.reconnect() == false)
                        {
                            // A failed reconnect ends Run after the current iteration.
                            isRunning = false;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Methd to reconnect to the reader connection if connection closed
        /// </summary>
        /// <returns>true if the connection is re-established successfully; false otherwise</returns>
        private bool reconnect()
        {
            IReaderConnection newConn;
            // owner.reopen returns the new connection, or null when reopening fails.
            if ((newConn = owner.reopen()) != null)
            {
                conn = newConn;

                // queue a connection-established event
                m_iDataStartIndex = m_iDataEndIndex = 0;
                // Any partial message from the old connection is dropped by emptying the buffer
                // before the new connection is read.
                totalLength = 0;
                brEvent = eventQueue.TailNode;
                brEvent.clear();
                brEvent.eventType = BasicReaderEvent.EVENT_CONNECT_ESTABLISHED;
                try
                {
                    // A queueing failure is only logged; the reconnect still counts as successful.
                    eventQueue.queue();
                }
                catch (BasicReaderException e)
                {
                    owner.logger.logTrace("ReadProcessor - reconnect queuing event error, " + e.Message, BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
                }
                return true;
            }

            if (owner.logger.logEnabled)
            {
                owner.logger.logTrace("ReadProcessor - reconnect failed",BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
            }
            else
            {
                CFConsole.Out.WriteLine("ReadProcessor - reconnect failed");
            }
            return false;
        }
        
        /// <summary> Compare the data in the read buffer for a match with the specified pattern. A match constitutes
        /// all of the data in the pattern should appear in its entirety from the start position to the
        /// end position in the read buffer, which may wrap around in the read buffer. If a mismatch is
        /// found then -1 is returned; otherwise return the end position that matches the pattern.
        /// </summary>
        /// <param name="pattern">array of data to match
        /// </param>
        /// <param name="index"> the start position in the read buffer
        /// </param>
        /// <returns> -1 if there's a mismatch; >= 0 if they match, the corresponding location
        /// in the buffer where the pattern ends is returned
        /// </returns>
        private int compare(byte[] pattern, int index)
        {
            // The result is the inclusive index of the last matched byte, wrapped into the buffer.
            int aEnd = -1;
            
            // An empty pattern, or one longer than the bytes from index to the data end, cannot
            // match; e.g. with 3 bytes left a 4-byte pattern gives -1 without reading the buffer.
            if ((pattern.Length == 0) || (pattern.Length > getDataLength(index, m_iDataEndIndex)))
            {
                return -1;
            }
            
            int i;
            // The pattern fits before the buffer end, so it is compared in one run; e.g. index 10
            // and length 4 check 10..13 and return 13.
            if ((index + pattern.Length) <= readBufferSize)
            {
                for (i = 0; i < pattern.Length; i++)
                {
                    if (pattern[i] != rawReadBuffer[index + i])
                    {	
                        // Mismatch.  Bail out!!
                        return -1;
                    }
                }
                aEnd = index + i - 1;
            }
            else
            {
                // The pattern crosses the buffer end: compare the k bytes up to the end, then the
                // rest from 0; e.g. size 100, index 98 and length 4 check 98, 99, 0 and 1 and
                // return 1.
                int k = readBufferSize - index;
                for (i = 0; i < k; i++)
                {
                    if (pattern[i] != rawReadBuffer[index + i])
                    {
                        // Mismatch. Bail out!!
                        return -1;
                    }
                }
                for (i = 0; i < pattern.Length - k && i <= m_iDataEndIndex; i++)
                {
                    if (pattern[k + i] != rawReadBuffer[i])
                    {
                        // Mismatch. Bail out!!
                        return -1;
                    }
                }
                aEnd = i - 1;
            }
            return aEnd;
        }
        
        /// <summary> Find the end position of the pattern match in the read buffer from the specified
        /// start position
        /// </summary>
        /// <param name="aMsgStartIndex">position to start searching for a match
        /// </param>
        /// <param name="eom">pattern to match
        /// </param>
        /// <returns> location of the end of the pattern match, -1 otherwise
        /// </returns>
        private int findMsgEnd(int aMsgStartIndex, byte[] eom)
        {
            // Returns the end index of the first occurrence of eom at or after aMsgStartIndex,
            // scanning no further than the data end; the first-byte check means compare runs only
            // at candidate positions.
            int i;
            int index = -1;
            if (0 == totalLength)
            {
                return -1;
            }
            
            // Unwrapped data is scanned as one run; wrapped data is scanned from the start
            // position to the buffer end and then from 0 to the data end.
            if (m_iDataEndIndex >= m_iDataStartIndex)
            {
                for (i = aMsgStartIndex; i <= m_iDataEndIndex; i++)
                {
                    if (rawReadBuffer[i] == eom[0])
                    {
                        if ((index = compare(eom, i)) != -1)
                            return index;
                    }
                }
            }
            else
            {
                for (i = aMsgStartIndex; i < readBufferSize; i++)
                {
                    if (rawReadBuffer[i] == eom[0])
                    {
                        if ((index = compare(eom, i)) != -1)
                            return index;
                    }
                }
                // Second leg of a wrapped scan; a pattern that starts near the buffer end and
                // finishes here has already been matched by compare during the first leg.
                for (i = 0; i <= m_iDataEndIndex; i++)
                {
                    if (rawReadBuffer[i] == eom[0])
                    {
                        if ((index = compare(eom, i)) != -1)
                            return index;
                    }
                }
            }
            return -1;
        }
        /// <summary> check if a byte is a digit (range of 48 to 57 inclusive)
        /// 
        /// </summary>
        /// <param name="b">the incoming byte
        /// </param>
        /// <returns> true if the incoming byte is digit, false otherwise
        /// </returns>
        private bool isDigit(byte b)
        {
            if (b >= 48 && b <= 57)
                return true;
            
            return false;
        }
        /// <summary> Extracts positive integers and ignores possible signs.
        /// Since the positive integers in the reader responses are received in ASCII,
        /// they need to be converted first.
        /// 
        /// </summary>
        /// <param name="index">the position where the starting search for the
        /// positive integers
        /// </param>
        /// <returns> a positive integer
        /// </returns>
        private int parseInt(int index)
        {
            int n = 0;
            // An empty buffer gives 0.
            if (0 == totalLength)
            {
                return 0;
            }

            int i;
            if (m_iDataEndIndex >= m_iDataStartIndex)
            {
                // Digits are accumulated until the first non-digit or the data end, following the
                // wrap; e.g. bytes '1', '2', '5', ' ' give 1, then 12, then 125. A non-digit at
                // index gives 0.
                for (i = index; i <= m_iDataEndIndex; i++)
                {
                    if (!isDigit(rawReadBuffer[i]))
                    {
                        // reached non-numeric, end of the integer
                        return n;
                    }
                    n = n * 10 + (rawReadBuffer[i] - (byte)'0'); //extract the int one char at a time
                }
            }
            else
            {
                for (i = index; i < readBufferSize; i++)
                {
                    if (!isDigit(rawReadBuffer[i]))
                    {
                        // reached non-numeric, end of the integer
                        return n;
                    }
                    n = n * 10 + (rawReadBuffer[i] - (byte)'0'); //extract the int one char at a time
                }
                for (i = 0; i <= m_iDataEndIndex; i++)
                {
                    if (!isDigit(rawReadBuffer[i]))
                    {
                        // reached non-numeric, end of the integer
                        return n;
                    }
                    n = n * 10 + (rawReadBuffer[i] - (byte)'0'); //extract the int one char at a time
                }
            }
            return n;
        }
        
        /// <summary> parse out the relevant fields in the trigger event</summary>
        /// <param name="aMsgStartIndex">
        /// </param>
        /// <param name="aMsgEndIndex">
        /// </param>
        private void parseTriggerFields(int aMsgStartIndex, int aMsgEndIndex)
        {
            // Called under SyncRoot with brEvent already cleared; aMsgEndIndex is the last byte of
            // the event terminator found by processEvent.
            brEvent.eventType = BasicReaderEvent.EVENT_TRIGGER;
            // Skip the keyword, which is matched at the event tag position, plus one separator
            // byte to reach the trigger name.
            int aOffset = seek(aMsgStartIndex, BRIConstants.EVT_TRIGGER_KEYWORD.Length + 1);

            if (aOffset != -1)
            {
                // move to start of trigger name
                if (isInRange(aOffset, aMsgEndIndex))
                {
                    // aStart is the index of the last byte of triggerNameEnd, not a start
                    // position; it must fall inside this message, or a delimiter from a later
                    // message would be used.
                    int aStart = findMsgEnd(aOffset, triggerNameEnd);
                    // move to trigger name end
                    if (aStart != -1 && isInRange(aStart, aMsgEndIndex))
                    {
                        // The name length is the span up to the delimiter's last byte minus the
                        // delimiter; e.g. a name at 10..11 and a 2-byte delimiter at 12..13 give 4
                        // - 2 = 2. Longer names are cut to the triggerName capacity.
                        brEvent.triggerNameLen = getDataLength(aOffset, aStart) - triggerNameEnd.Length;
                        if (brEvent.triggerNameLen > 0)
                        {
                            if (brEvent.triggerNameLen > brEvent.triggerName.Length)
                            {
                                brEvent.triggerNameLen = brEvent.triggerName.Length;
                            }
                            // The clamp above keeps the length within triggerName, which is the
                            // only case in which copyData throws.
                            try
                            {
                                copyData(brEvent.triggerName, aOffset, brEvent.triggerNameLen);
                            }
                            catch (BasicReaderException)
                            {
                            }
                        }

                        // move to gpio state
                        int k = seek(aStart, 2);
                        // The GPIO number is read two bytes past the delimiter's last byte; if
                        // that lies past the data end, gpioState keeps its cleared value.
                        if (k != -1)
                        {
                            brEvent.gpioState = parseInt(k);
                        }
                    }
                    else
                    {
                        // trigger with name but no gpio data
                        brEvent.triggerNameLen = getDataLength(aOffset, aMsgEndIndex) - eventEnd.Length;
                        // No delimiter inside this message: the name runs to the message end, less
                        // the event terminator length.
                        if (brEvent.triggerNameLen > 0)
                        {
                            if (brEvent.triggerNameLen > brEvent.triggerName.Length)
                            {
                                brEvent.triggerNameLen = brEvent.triggerName.Length;
                            }
                            try
                            {
                                copyData(brEvent.triggerName, aOffset, brEvent.triggerNameLen);
                            }
                            catch (BasicReaderException)
                            {
                            }
                        }
                    }

                    // Reached once the name is parsed; falling through to the exception below
                    // means the name start lay beyond the message, and the exception leaves the
                    // message in the buffer and reaches Run's general catch as
                    // READER_UNKNOWN_ERROR.
                    return ;
                }
            }
            
            // no match for start of trigger name ; need to read more
            throw new System.SystemException("Trigger event parse error");
        }

        
        /// <summary> parse out the relevant fields in the radio event</summary>
        /// <param name="aMsgStartIndex">
        /// </param>
        /// <param name="aMsgEndIndex">
        /// </param>
        private void  parseRadioFields(int aMsgStartIndex, int aMsgEndIndex)
        {
            // Only the prefix lengths are used: the value is read at a fixed distance from the
            // message start, and the prefix text itself is not compared.
            brEvent.eventType = BasicReaderEvent.EVENT_RADIO;
            // handle one special case where in the msg format, the "duty=" does not have the
            // reserved space between the '=' and it value field
            int aOffset = seek(aMsgStartIndex, BRIConstants.EVENT_RADIO_MSG_PREFIX_ALT.Length);
            // Alternate layout first: its value is taken only if a digit sits right after the
            // shorter prefix; otherwise the standard layout is tried.
            if (aOffset != -1)
            {
                // move to start of radio data
                if (isInRange(aOffset, aMsgEndIndex))
                {
                    if (isDigit(rawReadBuffer[aOffset]))
                    {
                        brEvent.radioDutyCycleTimeleft = parseInt(aOffset);
                        return;
                    }

                }
            }

            // typical message format => "duty= 0 ms "
            aOffset = seek(aMsgStartIndex, BRIConstants.EVENT_RADIO_MSG_PREFIX.Length);
            // Standard layout; parseInt gives 0 if no digit is found there. If neither offset lies
            // in the message, radioDutyCycleTimeleft keeps its cleared value.
            if (aOffset != -1)
            {
                if (isInRange(aOffset, aMsgEndIndex))
                {
                    brEvent.radioDutyCycleTimeleft = parseInt(aOffset);
                    return;
                }
            }
        }

        /// <summary> parse out the relevant fields in the DCE event</summary>
        /// <param name="aMsgStartIndex">
        /// </param>
        /// <param name="aMsgEndIndex">
        /// </param>
        private void parseDCEFields(int aMsgStartIndex, int aMsgEndIndex)
        {
            // Splits the event body into a subtype word and the data after the first space; known
            // subtypes set dceEventType, and NOOP subtypes are later dropped by processEvent
            // without being queued.
            brEvent.eventType = BasicReaderEvent.EVENT_DCE;
            // offset2 below keeps this start of the subtype word, while aOffset is reused for the
            // position of the space.
            int aOffset = seek(aMsgStartIndex, BRIConstants.EVT_DCE_KEYWORD.Length + 1);
            if (aOffset != -1)
            {
                // move to start of dce data
                if (isInRange(aOffset, aMsgEndIndex))
                {
                    // move to end of dce data
                    byte[] delim = new byte[]{(byte)' '};
                    int strLength = 0;
                    int dataLength = 0;
                    int dataIndex = 0; // index to the start of event data
                    int bytesLeft = 0;
                    int offset2 = 0;
                    offset2 = aOffset;
                    // The first space ends the subtype word; this search is not limited to this
                    // message, hence the range check that follows.
                    aOffset = searchChars(aOffset, delim, true, null);
                    if (aOffset != -1)
                    {
                        if (isInRange(aOffset, aMsgEndIndex))
                        {
                            // The subtype length excludes the space; e.g. a word at 20..24 with
                            // the space at 25 gives 6 - 1 = 5. The data starts one byte after the
                            // space and runs to the message end, less the terminator.
                            strLength = getDataLength(offset2, aOffset) - 1;
                            bytesLeft = seek(aOffset, 1);
                            if (bytesLeft != -1)
                            {
                                if (isInRange(bytesLeft, aMsgEndIndex))
                                {
                                    dataLength = getDataLength(bytesLeft, aMsgEndIndex) - eventEnd.Length;
                                    dataIndex = bytesLeft; 
                                }
                            }
                        }
                        else
                        {
                            // The space lies beyond this message: the whole body is the subtype,
                            // less the terminator.
                            strLength = getDataLength(offset2, aMsgEndIndex) - eventEnd.Length;
                        }
                    } 
                    else 
                    {
                        // no space til end of msg
                        strLength = getDataLength(offset2, aMsgEndIndex) - eventEnd.Length;
                    }
                    
                    // check for special cases
                    if (strLength > 0)
                    {
                        // Subtypes are matched by prefix at offset2 in this order, and the first
                        // match wins; compare does not check that the word ends where the constant
                        // ends.
                        if (compare(BRIConstants.DCE_EVENT_BUTTON, offset2) != -1)
                        {
                            brEvent.dceEventType = EVT_DCE_EventArgs.EVENT_TYPES.BUTTON;
                        }
                        else if (compare(BRIConstants.DCE_EVENT_HEARTBEAT, offset2) != -1)
                        {
							// Heartbeat, reader info, fixed attribute and version events are
							// marked NOOP, so no data is copied and processEvent does not queue
							// them.
							brEvent.dceEventType = EVT_DCE_EventArgs.EVENT_TYPES.NOOP ;
                        }
                        else if (compare(BRIConstants.DCE_EVENT_READERINFO, offset2) != -1)
                        {
							brEvent.dceEventType = EVT_DCE_EventArgs.EVENT_TYPES.NOOP ;
                        }
                        else if (compare(BRIConstants.DCE_EVENT_FIXEDATTRIB, offset2) != -1)
                        {
							brEvent.dceEventType = EVT_DCE_EventArgs.EVENT_TYPES.NOOP ;
                        }
                        else if (compare(BRIConstants.DCE_EVENT_DCEVERSION, offset2) != -1)
                        {
							brEvent.dceEventType = EVT_DCE_EventArgs.EVENT_TYPES.NOOP ;
                        }
						else if (compare(BRIConstants.DCE_EVENT_SHUTDOWN, offset2) != -1)
						{
							brEvent.dceEventType = EVT_DCE_EventArgs.EVENT_TYPES.SHUTDOWN ;
						}
                        else if (compare(BRIConstants.DCE_EVENT_DEVICE, offset2) != -1)
                        {
                            // Device event: its connect state is passed on to the connection as
                            // well as queued.
                            brEvent.dceEventType = EVT_DCE_EventArgs.EVENT_TYPES.DEVICE;

                            // TCPReaderConnection needs to know the DCE status
                            try
                            {
                                EVT_DCE_EventArgs.DEVICE_CONNECT_STATES devCntState;
                                int port = 0;
                                // The helper receives the whole raw buffer, not an offset into
                                // this message.
                                EVT_DCE_EventArgs.DeviceStateHelper(rawReadBuffer, out devCntState, out port);
                                // If conn is not a TCPReaderConnection the cast throws, and the
                                // catch below logs it as a warning; the event is still queued.
                                if (devCntState == EVT_DCE_EventArgs.DEVICE_CONNECT_STATES.CONNECTED)
                                {
                                    ((TCPReaderConnection)conn).DCEconnected = true;
                                    owner.logger.logTrace("DCEconnected = true", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
                                }
                                else
                                {
                                    ((TCPReaderConnection)conn).DCEconnected = false;
                                    owner.logger.logTrace("DCEconnected = false", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
                                }
                            }
                            catch (System.Exception e)
                            {
                                // log exception, but continue
                                owner.logger.logTrace("Device-event exception: " + e.Message, BasicBRIReader.LoggerOptions.TraceSeverityLevels.WARNING);
                            }
                        }
                        else
                        {
							// Unknown subtype: the copied text starts at the subtype word and
							// covers the word, the space and the data; e.g. a 5-byte word and 10
							// data bytes give 10 + 5 + 1 = 16 bytes from offset2.
							brEvent.dceEventType = EVT_DCE_EventArgs.EVENT_TYPES.UNKNOWN ;
                            
                            // Copy out the entire raw string to the trigger name field
                            dataLength += (strLength + 1);
                            dataIndex = offset2;
                        }

                        // Data goes into triggerName, cut to its capacity; triggerNameLen is set
                        // even if the copy fails.
                        if (dataLength > 0 && brEvent.dceEventType != EVT_DCE_EventArgs.EVENT_TYPES.NOOP)
                        {
                            // copy out the data (in ASCII, need to convert later)
                            if (dataLength > brEvent.triggerName.Length)
                            {
                                dataLength = brEvent.triggerName.Length;
                            }
                            try
                            {
                                copyData(brEvent.triggerName, dataIndex, dataLength);
                            }
                            catch (BasicReaderException)
                            {
                            }
                            brEvent.triggerNameLen = dataLength;
                        }
                    } // else; nothing to do
                    
                    return ;
                }
            }
        }
        
        /// <summary> parse out the relevant fields in the tag data event</summary>
        /// <param name="aMsgStartIndex">
        /// </param>
        /// <param name="aMsgEndIndex">
        /// </param>
        private void  parseTagData(int aMsgStartIndex, int aMsgEndIndex)
        {
            // Tag data is stored in the triggerName buffer, from one byte past the keyword to the
            // message end less the terminator; e.g. data from 30 with a 2-byte terminator ending
            // at 55 gives 26 - 2 = 24 bytes, cut to the buffer's capacity if longer.
            brEvent.eventType = BasicReaderEvent.EVENT_TAGDATA;
            int aOffset = seek(aMsgStartIndex, BRIConstants.EVT_TAG_KEYWORD.Length + 1);
            if (aOffset != -1)
            {
                // move to start of tag data
                if (isInRange(aOffset, aMsgEndIndex))
                {
                    // find end of data
                    int aLength = getDataLength(aOffset, aMsgEndIndex) - eventEnd.Length;
                    // An empty or missing body leaves triggerNameLen at its cleared value; the
                    // event is still queued.
                    if (aLength > 0)
                    {
                        if (aLength > brEvent.triggerName.Length)
                        {
                            aLength = brEvent.triggerName.Length;
                        }								
                        try
                        {
                            copyData(brEvent.triggerName, aOffset, aLength);
                        }
                        catch (BasicReaderException)
                        {
                        }
                        brEvent.triggerNameLen = aLength;
                    }
                    return ;
                }
            }
        }
        
        /// <summary>
        /// Used when the message sits at the data start: the start moves to the first byte after
        /// the message that is not CR or LF, so line breaks between messages are skipped.
        /// totalLength is not reduced here; it returns to 0, with both indices, only when nothing
        /// but line breaks remains.
        /// </summary>
        private void  advanceToNextMessage(int aMsgEndIndex)
        {
            // advance until CRLF or end of buffer
            byte[] charSet = new byte[]{(byte) '\r', (byte) '\n'};
            m_iDataStartIndex = searchChars(aMsgEndIndex + 1, charSet, false, null);
            if (- 1 == m_iDataStartIndex)
            {
                //end of buffer - no more new messages 
                m_iDataStartIndex = m_iDataEndIndex = 0;
                totalLength = 0;
            }
        }
        
        /// <summary>
        /// Used when the message is not at the data start, so bytes before it, such as an
        /// unfinished command response, are kept; the bytes after the message are moved down over
        /// it and the end index is pulled back.
        /// </summary>
        private void  removeMessage(int aMsgStartIndex, int aMsgEndIndex)
        {
            // remove message from buffer by squeezing out the inactive space
            // after the removal
            int aLength = getDataLength(aMsgStartIndex, aMsgEndIndex);
            if (owner.logger != null && owner.logger.logEnabled)
            {
                StringBuilder sb = new StringBuilder(64);
                sb.Append("ReadProcessor-remove MsgStart=");
                sb.Append(aMsgStartIndex);
                sb.Append(" MsgEnd=");
                sb.Append(aMsgEndIndex);
                sb.Append(" len=");
                sb.Append(aLength);
                owner.logger.logTrace(sb.ToString(), BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
            }

            // The message ends at the data end, so nothing follows it: only the end index moves
            // back to the byte before the message, wrapping to the last buffer byte when the
            // message starts at 0 in wrapped data.
            if (aMsgEndIndex == m_iDataEndIndex)
            {
                // trim end index
                if (m_iDataEndIndex >= m_iDataStartIndex)
                {
                    // normal
                    if (aMsgStartIndex > 0)
                    {
                        m_iDataEndIndex = aMsgStartIndex - 1;
                    }
                    else
                    {
                        m_iDataEndIndex = 0;
                    }
                }
                else
                {
                    // wrapped
                    if (aMsgStartIndex > 0)
                    {
                        m_iDataEndIndex = aMsgStartIndex - 1;
                    }
                    else
                    {
                        m_iDataEndIndex = readBufferSize - 1;
                    }
                }
            }
            else
            {
                // adjust start index to valid position
                // copy data one full length over the message
                if (m_iDataEndIndex >= m_iDataStartIndex)
                {
                    // Unwrapped: shift the bytes after the message down over it; e.g. a message at
                    // 10..19 with data end 29 moves 20..29 to 10..19 and sets the end to 19.
                    // Array.Copy copies overlapping ranges within one array correctly.
                    int leftover = m_iDataEndIndex - aMsgEndIndex;
                    if (leftover > 0)
                    {
                        Array.Copy(rawReadBuffer, aMsgEndIndex + 1, rawReadBuffer, aMsgStartIndex, leftover);
                        m_iDataEndIndex = aMsgStartIndex + leftover - 1;
                    }
                }
                else
                {
                    // Wrapped, with the message in the low segment before the data end: the same
                    // in-place shift works because nothing after it crosses the buffer end.
                    if (aMsgStartIndex < m_iDataStartIndex)
                    {
                        // not wrapped around
                        int leftover = m_iDataEndIndex - aMsgEndIndex;
                        if (leftover > 0)
                        {
                            Array.Copy(rawReadBuffer, aMsgEndIndex + 1, rawReadBuffer, aMsgStartIndex, leftover);
                            m_iDataEndIndex = aMsgStartIndex + leftover - 1;
                        }
                    }
                    else
                    {
                        // wrapped around;
                        // first, copy data to temp data buffer
                        int temLength = getDataLength(aMsgEndIndex, m_iDataEndIndex) - 1;
                        // Wrapped, with the message in the high segment: the tail after it may
                        // cross the buffer end, so it is first copied out to
                        // responseBuffer.dataBuffer, overwriting what that buffer held; e.g. size
                        // 100, message 80..89, data end 9 give temLength 21 - 1 = 20.
                        if (temLength > 0)
                        {
                            int startIndex = seek(aMsgEndIndex, 1);
                            if (startIndex != -1)
                            {
                                responseBuffer.ensureDataBufferCapacity(temLength);
                                try
                                {
                                    copyData(responseBuffer.dataBuffer, startIndex, temLength);

                                    // second, copy from temp data buffer
                                    int firstSection = Math.Min(readBufferSize - aMsgStartIndex, temLength);
                                    // Write the saved bytes back from the message start, up to the
                                    // buffer end first; in the example all 20 bytes fit at 80..99
                                    // and the end index becomes 99.
                                    Array.Copy(responseBuffer.dataBuffer, 0, rawReadBuffer, aMsgStartIndex, firstSection);

                                    // last copy
                                    int secondSection = temLength - firstSection;
                                    // The remaining bytes wrap to position 0 and the end index
                                    // follows them.
                                    if (secondSection > 0)
                                    {
                                        Array.Copy(responseBuffer.dataBuffer, firstSection, rawReadBuffer, 0, secondSection);
                                        m_iDataEndIndex = secondSection - 1;
                                    }
                                    else
                                    {
                                        m_iDataEndIndex = aMsgStartIndex + firstSection - 1;
                                    }
                                }
                                catch (BasicReaderException)
                                {
                                }

                            }
                        }
                    }
                }
            }

            // totalLength drops by exactly the removed message length.
            totalLength -= aLength;
        }

        /// <summary>
        /// Queues a center-trigger pull or release event that does not come from the reader stream;
        /// it returns true in every case, and a queueing failure is only logged.
        /// </summary>
        internal bool processEvent(bool fTriggerPulled)
        {
            lock (SyncRoot)
            {
                // queue the system trigger identifier
                brEvent = eventQueue.TailNode;
                brEvent.clear();
                brEvent.eventType = BasicReaderEvent.EVENT_CENTER_TRIGGER;
                brEvent.fCenterTriggerPull = fTriggerPulled;

                // Convert to trigger name bytes
                String aTriggerName = (fTriggerPulled == true) ? "Center-Trigger Pull" : "Center-Trigger Release";
                byte[] aBytes = SupportClass.ToByteArray(aTriggerName);
                // A name longer than TRIGGER_NAME_BUFFER_SIZE is not copied, and the length is set
                // to 0.
                if (aBytes.Length <= BasicBRIReader.TRIGGER_NAME_BUFFER_SIZE)
                {
                    brEvent.triggerNameLen = aBytes.Length;
                    aBytes.CopyTo(brEvent.TriggerName, 0);
                }
                else
                {
                    brEvent.triggerNameLen = 0;
                }

                // queue it
                try
                {
                    eventQueue.queue();
                }
                catch (BasicReaderException e)
                {
                    if (owner.logger.logEnabled)
                    {
                        owner.logger.logTrace("ReadProcessor - processEvent queuing event error, " + e.Message, BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
                    }
                    else
                    {
                        CFConsole.Out.WriteLine("ReadProcessor - processEvent queuing event error, " + e.Message);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Handles one event whose tag starts at aMsgStartIndex; returns false, leaving the buffer
        /// unchanged, when no terminator has arrived yet, so Run waits for more data.
        /// </summary>
        private bool processEvent(int aMsgStartIndex, int aEventType)
        {
            lock (SyncRoot)
            {
                bool fQueueEvent = true;
                int aEndIndex = findMsgEnd(aMsgStartIndex, eventEnd);
                // try other termination
                if (aEndIndex < 0)
                {
                    // Whichever terminator is found first in the search order is used: eventEnd
                    // anywhere ahead wins over an earlier eventEndInvert.
                    aEndIndex = findMsgEnd(aMsgStartIndex, eventEndInvert);
                    if (aEndIndex < 0)
                    {
                        return false;
                    }
                }

                // queue it up
                brEvent = eventQueue.TailNode;
                brEvent.clear();
                switch (aEventType)
                {
                    case BasicReaderEvent.EVENT_TRIGGER:
                        parseTriggerFields(aMsgStartIndex, aEndIndex);
                        break;

                    case BasicReaderEvent.EVENT_RADIO:
                        parseRadioFields(aMsgStartIndex, aEndIndex);
                        break;

                    case BasicReaderEvent.EVENT_DCE:
                        parseDCEFields(aMsgStartIndex, aEndIndex);
                        if (brEvent.dceEventType == EVT_DCE_EventArgs.EVENT_TYPES.NOOP)
                        {
                            fQueueEvent = false;
                        }
                        break;

                    case BasicReaderEvent.EVENT_TAGDATA:
                        parseTagData(aMsgStartIndex, aEndIndex);
                        break;

                    // Unrecognised event tags are parsed no further and not queued, but are still
                    // removed below.
                    case BasicReaderEvent.EVENT_UNKNOWN:
                        fQueueEvent = false;
                        break;

                    default:
                        // Any other type returns false without removing the message; the tail node
                        // has already been cleared.
                        return false;
                }

                if (fQueueEvent)
                {
                    // This might throw fatal error upon queue full
                    // Event will be LOST! Such that the next message would succeed in buffer
                    try
                    {
                        eventQueue.queue();
                    }
                    catch (BasicReaderException e)
                    {
                        if (owner.logger.logEnabled)
                        {
                            owner.logger.logTrace("ReadProcessor - processEvent queuing event error, " + e.Message, BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
                        }
                        else
                        {
                            CFConsole.Out.WriteLine("ReadProcessor - processEvent queuing event error, " + e.Message);
                        }
                    }
                }

                // remove the event from the buffer
                if (aMsgStartIndex == m_iDataStartIndex)
                {
                    //easy case; no need for squeezing read buffer
                    advanceToNextMessage(aEndIndex);
                }
                else
                {
                    // An event behind other data, such as a partial command response, is cut out
                    // so that the earlier data stays at the start for later parsing.
                    removeMessage(aMsgStartIndex, aEndIndex);
                }
            } // lock(
            return true;
        }
        
        /// <summary>
        /// Consumes one prompt-terminated response starting at the data start; with a waiting
        /// caller the bytes, prompt included, go to its buffer, otherwise the response is skipped.
        /// Returns false if no prompt has arrived yet.
        /// </summary>
        private bool processCommandResponse(bool fWaitForResponse)
        {
            // The prompt is searched from the data start, so all bytes before it belong to this
            // response.
            int aEndOfPromptIndex = findMsgEnd(m_iDataStartIndex, prompt);		
            if (aEndOfPromptIndex < 0)
            {
                return false;
            }

            // command resposne
            if (fWaitForResponse)
            {
                // skip over leading control chars
                byte[] charSet = new byte[]{(byte) '\r', (byte) '\n'};
                // Leading CR/LF bytes are skipped; if nothing else remains, the buffer is emptied
                // and no completion is signalled to the caller.
                m_iDataStartIndex = searchChars(m_iDataStartIndex, charSet, false, null);
                if (-1 == m_iDataStartIndex)
                {
                    //end of buffer - fatal error
                    m_iDataStartIndex = m_iDataEndIndex = 0;
                    totalLength = 0;

                    // where did the command response go???
                    return false;
                }
                // The length runs from the first non-break byte through the last prompt byte; e.g.
                // start 5 and prompt end 14 give 10.
                int aLength = getDataLength(m_iDataStartIndex, aEndOfPromptIndex);
                try
                {
                    // A caller-supplied data array receives the bytes directly; if it is too
                    // small, copyData throws BUFFER_INSUFFICIENT_SIZE, handled below.
                    if (responseBuffer.data != null)
                    {
                        // first, check if they provide buffer for response data - tunnel to avoid copy 
                        responseBuffer.length = copyData(responseBuffer.data, m_iDataStartIndex, aLength);
                    }
                    else
                    {
                        // second, use the internal data buffer
                        responseBuffer.ensureDataBufferCapacity(aLength);
                        // Otherwise the internal buffer is grown to fit first.
                        responseBuffer.length = copyData(responseBuffer.dataBuffer, m_iDataStartIndex, aLength);
                    }
                }
                catch (BasicReaderException e)
                {
                    // response is lost; 
                    responseBuffer.length = 0;
                    responseBuffer.setError(e);
                }
                // Completion is signalled on every path that reaches here, with length 0 and the
                // error set if the copy failed.
                responseBuffer.responseComplete();
            }
            
            // advance buffer position to next message
            advanceToNextMessage(aEndOfPromptIndex);
            return true;
        }
        
        private bool parseNextMsg()
        {
            if (0 == totalLength)
            {
                return false;
            }
            
            // get the response data address
            bool fWaitForResponse = responseBuffer.responseReady();
            
            int i;
            int aStart = -1;
            
            // Whether a caller is waiting was read once before parsing, and it decides whether a
            // response found below is delivered or skipped.
            owner.logger.logTrace("ReadProcessor - parseNextMsg", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);

            // look for the event tag
            if (m_iDataEndIndex >= m_iDataStartIndex)
            {
                // Find the first event tag from the data start, following the wrap; compare
                // confirms the full tag only where its first byte matches.
                for (i = m_iDataStartIndex; i <= m_iDataEndIndex; i++)
                {
                    if (rawReadBuffer[i] == BRIConstants.EVENT_TAG[0] 
                        && compare(BRIConstants.EVENT_TAG, i) != -1)
                    {
                        aStart = i;
                        break;
                    }
                }
            }
            else
            {
                for (i = m_iDataStartIndex; i < readBufferSize; i++)
                {
                    if (rawReadBuffer[i] == BRIConstants.EVENT_TAG[0] 
                        && compare(BRIConstants.EVENT_TAG, i) != -1)
                    {
                        aStart = i;
                        break;
                    }
                }
                if (-1 == aStart)
                {
                    for (i = 0; i <= m_iDataEndIndex; i++)
                    {
                        if (rawReadBuffer[i] == BRIConstants.EVENT_TAG[0] 
                            && compare(BRIConstants.EVENT_TAG, i) != -1)
                        {
                            aStart = i;
                            break;
                        }
                    }
                }
            }
            
            // locate the event tag ; start parsing event from tag start
            if (-1 != aStart)
            {
                // Keywords are compared at the tag position itself, in this order, and the first
                // match decides the event type.
                if (compare(BRIConstants.EVT_TRIGGER_KEYWORD, aStart) != -1)
                {
                    // trigger message
                    return processEvent(aStart, BasicReaderEvent.EVENT_TRIGGER);
                }
                if (compare(BRIConstants.EVT_RADIO_KEYWORD, aStart) != -1)
                {
                    // radio message
                    return processEvent(aStart, BasicReaderEvent.EVENT_RADIO);
                }
                if (compare(BRIConstants.EVT_DCE_KEYWORD, aStart) != -1)
                {
                    // device message
                    return processEvent(aStart, BasicReaderEvent.EVENT_DCE);
                }
                if (compare(BRIConstants.EVT_TAG_KEYWORD, aStart) != -1)
                {
                    // tag data
                    return processEvent(aStart, BasicReaderEvent.EVENT_TAGDATA);
                }
                
                // An event tag with no known keyword falls through to command-response handling
                // below, as does a buffer with no tag; an event that follows a response in the
                // buffer is therefore processed before that response.
                if (compare(BRIConstants.EVT_UNKNOWN_KEYWORD, aStart) != -1)
                {
                    // unhandled event tag
                    return processEvent(aStart, BasicReaderEvent.EVENT_UNKNOWN);
                }
            }
            
            // must be command response
            return processCommandResponse(fWaitForResponse);
        }
        
        /// <summary>
        /// Counts the bytes from aStartIndex to aEndIndex inclusive around the ring; e.g. size 100,
        /// from 95 to 4, gives 100 - 95 + 4 + 1 = 10. The split form is used only when the buffer
        /// data is wrapped; negative results become 0, and an empty buffer gives 0.
        /// </summary>
        private int getDataLength(int aStartIndex, int aEndIndex)
        {
            int aLength = 0;
            
            if (0 == totalLength)
            {
                return 0;
            }
            if (m_iDataEndIndex >= m_iDataStartIndex)
            {
                // normal
                aLength = aEndIndex - aStartIndex + 1;
            }
            else
            {
                // data is wrapped around
                if (aEndIndex >= aStartIndex)
                {
                    // end and start are on same side of end mark
                    aLength = aEndIndex - aStartIndex + 1;
                }
                else
                {
                    aLength = readBufferSize - aStartIndex + aEndIndex + 1;
                }
            }
            if (aLength < 0)
            {
                aLength = 0;
            }
            
            return aLength;
        }
        
        /// <summary>
        /// Returns the index offset bytes after aStartIndex, wrapped into the buffer, or -1 if that
        /// passes the data end; e.g. size 100, start 98 and offset 5 give 3 when the data is
        /// wrapped and ends at 3 or later. In the wrapped case an index still below the buffer end
        /// is returned without a check.
        /// </summary>
        private int seek(int aStartIndex, int offset)
        {
            int aIndex = -1;
            
            if (0 == totalLength)
            {
                return - 1;
            }
            
            if (m_iDataEndIndex >= m_iDataStartIndex)
            {
                // normal
                aIndex = aStartIndex + offset;
                if (aIndex > m_iDataEndIndex)
                {
                    aIndex = - 1;
                }
            }
            else
            {
                // data is wrapped around
                aIndex = aStartIndex + offset;
                if (aIndex >= readBufferSize)
                {
                    // wrapped
                    aIndex -= readBufferSize;
                    if (aIndex > m_iDataEndIndex)
                    {
                        aIndex = - 1;
                    }
                }
            }
            
            return aIndex;
        }
        
        private int searchChars(int aStartIndex, byte[] aCharSet, bool fInclusive, int[] retLen)
        {
            // search for first location of a matching character in the aCharSet; start searching from
            // aStartIndex.	Stop if inclusive and match is found or one of the chars in
            // the aCharSet is found if not inclusive
            
            int aIndex = -1;
            int aLen = 0;
            
            if (0 == totalLength)
            {
                return - 1;
            }
            
            // With unwrapped data one pass to the data end is enough; otherwise the search runs to
            // the buffer end and continues from 0. retLen, when given, receives the distance from
            // aStartIndex to the match, and every call in this class passes null.
            if (m_iDataEndIndex > m_iDataStartIndex)
            {
                // normal
                aIndex = searchCharsNoWrap(aStartIndex, m_iDataEndIndex, aCharSet, fInclusive);
                
                if (aIndex != -1)
                {
                    aLen = aIndex - aStartIndex;
                }
            }
                // data is wrapped around
            else
            {
                aIndex = searchCharsNoWrap(aStartIndex, readBufferSize - 1, aCharSet, fInclusive);
                if (-1 == aIndex)
                {
                    aIndex = searchCharsNoWrap(0, m_iDataEndIndex, aCharSet, fInclusive);
                    aLen = readBufferSize - aStartIndex + aIndex;
                }
                else
                {
                    aLen = aIndex - aStartIndex;
                }
            }
            
            // return data length if requested
            if (retLen != null)
            {
                if (retLen.Length > 0)
                {
                    retLen[0] = aLen;
                }
            }
            return aIndex;
        }
        
        private int searchCharsNoWrap(int aStartIndex, int aEndIndex, byte[] aCharSet, bool fInclusive)
        {
            // search for first location of a matching character in the aCharSet ; start search from
            // aStartIndex to aEndIndex ( no wrap around to search); stops at first match
            
            int j, i;
            int aIndex = -1;
            bool status = false;
            
            // Inclusive mode stops at the first byte found in aCharSet; the status flag ends the
            // outer loop after the inner break.
            if (fInclusive)
            {
                for (j = aStartIndex; (!status) && j <= aEndIndex; j++)
                {
                    for (i = 0; i < aCharSet.Length; i++)
                    {
                        if (rawReadBuffer[j] == aCharSet[i])
                        {
                            aIndex = j;
                            status = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                for (j = aStartIndex; j <= aEndIndex; j++)
                {
                    for (i = 0; i < aCharSet.Length; i++)
                    {
                        if (rawReadBuffer[j] == aCharSet[i])
                        {
                            break;
                        }
                    }
                    // Exclusive mode: the inner loop ran to the end only when the byte matched
                    // none of the set, so this is the first byte outside it.
                    if (i == aCharSet.Length)
                    {
                        // found
                        aIndex = j;
                        break;
                    }
                }
            }
            
            return aIndex;
        }
        
        /// <summary>
        /// Copies aLen bytes starting at aStartIndex into aOutDataBuf from index 0, following the
        /// wrap, and returns the count actually copied, which stops at the data end.
        /// </summary>
        private int copyData(byte[] aOutDataBuf, int aStartIndex, int aLen)
        {
            int actualLen = aLen;

            // The size check comes before the empty check, so a too-small target throws even when
            // the buffer is empty.
            if (aLen > aOutDataBuf.Length)
            {
                throw new BasicReaderException(BasicReaderException.BUFFER_INSUFFICIENT_SIZE);
            }

            if (0 == totalLength)
            {
                return 0;
            }
            
            // copy a section of read buffer data to the output buffer
            if (m_iDataEndIndex >= m_iDataStartIndex)
            {
                // normal
                if (aStartIndex + aLen > m_iDataEndIndex + 1)
                {
                    actualLen = m_iDataEndIndex - aStartIndex + 1;
                }
                Array.Copy(rawReadBuffer, aStartIndex, aOutDataBuf, 0, actualLen);
            }
            else
            {
                // data is wrapped around
                if (aStartIndex >= m_iDataStartIndex)
                {
                    // copy start section first
                    if (aStartIndex + aLen > readBufferSize)
                    {
                        // The span crosses the buffer end: copy up to the end, then the rest from
                        // 0, no further than the data end; e.g. size 100, start 95, length 12 and
                        // data end 9 copy 5 and then 7 bytes.
                        int firstSpan = readBufferSize - aStartIndex;
                        Array.Copy(rawReadBuffer, aStartIndex, aOutDataBuf, 0, firstSpan);
                        
                        int secondSpan = aLen - firstSpan;
                        if (secondSpan > m_iDataEndIndex + 1)
                        {
                            secondSpan = m_iDataEndIndex + 1;
                            actualLen = firstSpan + secondSpan;
                        }
                        Array.Copy(rawReadBuffer, 0, aOutDataBuf, firstSpan, secondSpan);
                    }
                    else
                    {
                        Array.Copy(rawReadBuffer, aStartIndex, aOutDataBuf, 0, actualLen);
                    }
                }
                else
                {
                    // copy end section
                    if (aStartIndex + aLen > m_iDataEndIndex + 1)
                    {
                        actualLen = m_iDataEndIndex - aStartIndex + 1;
                    }
                    Array.Copy(rawReadBuffer, aStartIndex, aOutDataBuf, 0, actualLen);
                }
            }
            
            return actualLen;
        }
        
        /// <summary>
        /// Tells whether aIndex lies in the data from the start up to aEndIndex; when aEndIndex is
        /// not below the data start only the upper bound is checked, otherwise the range wraps and
        /// the index must be at or above the start or at or below aEndIndex.
        /// </summary>
        private bool isInRange(int aIndex, int aEndIndex)
        {
            if (0 == totalLength)
            {
                return false;
            }
            if (aEndIndex >= m_iDataStartIndex)
            {
                // end of data is not wrapped around
                if (aIndex > aEndIndex)
                {
                    return false;
                }
                return true;
            }
            
            // end of data is wrapped around
            if ((aIndex >= m_iDataStartIndex) || (aIndex <= aEndIndex))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Copies the shared constants into the static readonly fields once, before the class is
        /// first used.
        /// </summary>
        static ReadProcessor()
        {
            {
                    eventTriggerStart = BRIConstants.EVENT_TRIGGER_START;
                    eventRadioStart = BRIConstants.EVENT_RADIO_START;
                    eventEnd = BRIConstants.EVENT_END;
                    eventEndInvert = BRIConstants.EVENT_END_INVERT;
                    triggerNameEnd = BRIConstants.TRIGGER_NAME_END;
            }
        }
    }
}
