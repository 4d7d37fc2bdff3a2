using System;
using CFConsole = System.Console;
using System.Collections;
namespace Intermec.DataCollection.RFID
{
	/// <summary>  Thread class used to process the incoming data and response from the
	/// reader.
	/// </summary>
	internal class ReadProcessor : IThreadRunnable
	{
		public bool Running
		{
			get
			{
				return isRunning;
			}
			
		}
		public System.Threading.Thread myThread;
		
		/// <summary>  Connection to used for all incomming and outgoing messages.</summary>
		private IReaderConnection conn;
		
		/// <summary>  Owner of this thread.</summary>
		private BasicBRIReader owner;
		
		/// <summary>  Storage holding all the data for the entire connection. Different indexes
		/// are used to read the event, status, and response from the connection.
		/// </summary>
		private byte[] rawReadBuffer;
		
		/// <summary>  Pointer to the start of the data for the current message.</summary>
		private int m_iDataStartIndex;
		
		/// <summary>  Pointer to the end of the data for the current message.</summary>
		private int m_iDataEndIndex;
		
		/// <summary>  Used for testing on read. If there is a difference that means that data
		/// left unparsed in the raw buffer.
		/// </summary>
		private int totalLength;
		
		/// <summary>  The size of the raw buffer. Should be extracted from readBuffer.</summary>
		private int readBufferSize;
		
		/// <summary>  Object containing read response.</summary>
		private ResponseBuffer responseBuffer;
		
		/// <summary>  Object containing all events.</summary>
		private ArrayList eventQueue;
		
		private byte[] prompt;
		
		/// <summary>  Flag is connection thread is still running</summary>
		internal bool isRunning = false;
		
		private BasicReaderEventArgs brEvent = null;
		
		/// <summary>  standard trigger event
		/// </summary>
		private static readonly byte[] eventTriggerStart;
		
		/// <summary>  standard radio event
		/// </summary>
		private static readonly byte[] eventRadioStart;
		
		/// <summary>  standard, all event end
		/// </summary>
		private static readonly byte[] eventEnd;
		
		/// <summary>  standard, all event endInvert
		/// </summary>
		private static readonly byte[] eventEndInvert;
		
		/// <summary>  GUC event
		/// </summary>
		private static readonly byte[] triggerNameEnd;
		
		private int EVT_Len = BRIConstants.EVENT_TAG.Length;
		
		private System.Object SyncRoot = new System.Object();
		static ReadProcessor()
		{
			// setup and save the special pattern to read events
			eventTriggerStart = BRIConstants.EVENT_TRIGGER_START;
			eventRadioStart = BRIConstants.EVENT_RADIO_START;
			eventEnd = BRIConstants.EVENT_END;
			eventEndInvert = BRIConstants.EVENT_END_INVERT;
			triggerNameEnd = BRIConstants.TRIGGER_NAME_END;
		}
		private void  InitBlock()
		{
            prompt = BRIConstants.PROMPT;
		}
		/// <summary>  Public constructor, initialize values and save reference to passed
		/// in object.
		/// 
		/// </summary>
		/// <param name="owner">the passed in STX3BRIReader owner of this thread
		/// </param>
		public ReadProcessor(BasicBRIReader owner)
		{
			InitBlock();
			// save the passed in owner of this Thread
			this.owner = owner;
			// get the connection, response buffer, event queue, and data buffer size
			conn = owner.conn;
			responseBuffer = owner.responseBuffer;
			eventQueue = owner.eventQueue;
			readBufferSize = owner.ReadBufferSize;
			// setup the indexes
			rawReadBuffer = new byte[readBufferSize];
			m_iDataStartIndex = 0;
			m_iDataEndIndex = 0;
			// start with the total amount of data in the buffer at zero
			totalLength = 0;
			// the last event we saw..used to save time so we don'y always try 
			// to remake one
			brEvent = null;
			
			// In EPC text format replies end with a different terminator, so that pattern replaces
			// the prompt used to find a reply end.
			if (IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT == owner.GetResponseFormat())
                prompt = BasicEPCReader.EOM;
		}
		
		/// <summary>  If Thread is not running, then start the Thread. This is usally called
		/// on a connection by the Read Processor for the BasicBRIReader.
		/// </summary>
		public void  start()
		{
			try
			{
				// Calling start more than once only ever creates one thread.
				if (myThread == null)
				{
					myThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.Run));
					// As a background thread it does not keep the process alive on exit.
					myThread.IsBackground = true;
					myThread.Name = "Read processor";
					myThread.Start();
				}
			}
			catch
			{
				Console.WriteLine("ReadProcessor: Run failed to start myThread");
			}
		}
		/// <summary>  Clean up the thread.  Try to shutdown connection to the reader to clean it
		/// out, but in case it does not respond, clear the response buffer.
		/// </summary>
		public void  stop()
		{
			// The flag is cleared before the connection is touched, so errors caused by the
			// shutdown do not start a reconnect.
			isRunning = false;
			// try to shutdown the connection so that we'll stop waiting on input data
			try
			{
				// Sending an empty command lets the blocked receive in Run return so the loop can
				// see the flag. A failure here is only logged.
				owner.Execute("");
			}
			catch (BasicReaderException ex)
			{
				owner.logger.logTrace("ReaderProcessor - stop exception, " + ex.Message);
			}
			// make sure nobody else is waiting for us
			responseBuffer.CleanUp();
		}
		
		/// <summary>  Real meat of this thread. Loop until it is told not to run anymore. It will
		/// try to read from the connection and process all incomming messages from the reader.
		/// </summary>
		public void  Run()
		{
			int iBytesWanted;
			int iStartPos = 0;
			bool fNeedToWait;
			int iLen;
			isRunning = true;
			totalLength = 0; // Reset the total number of bytes read on reconnects
			owner.ReadThreadStatus = true;
			// keep reading until we are told to stop running
			while (isRunning)
			{
				try
				{
					// no data read yet
					iLen = 0;
					// if we have read all of the data up until this point, the reset the counters and set the starting pointer to zero
					if (0 == totalLength)
					{
						iStartPos = 0;
						// use the iStartPos as a temp variable to set the indexes to zero
						this.m_iDataEndIndex = (m_iDataStartIndex = iStartPos);
						iBytesWanted = readBufferSize;
					}
					else if (m_iDataEndIndex >= m_iDataStartIndex)
					{
						// data is not wrapped...

						// we can use the space from the end index through the end of the buffer
						iBytesWanted = readBufferSize - m_iDataEndIndex - 1;
						// test if we have room after the end index, if we dont, then
						// we have to continue at the beginning of the buffer
						if (iBytesWanted > 0)
						{
							iStartPos = m_iDataEndIndex + 1;
						}
						else if (m_iDataStartIndex > 0)
						{
							// if we have something left in the start index, then we'll read
							// up to it
							iBytesWanted = m_iDataStartIndex;
							iStartPos = 0;
						}
						else
						{
							// end of buffer and start of buffer are the same, this means its time to reset
							// and start again.
							// reset and try again
							this.m_iDataStartIndex = (m_iDataEndIndex = 0);
							totalLength = 0;
							// Here the start is at 0 and the end at the last slot, so the buffer
							// is full with no complete message. The stored bytes are discarded,
							// and error -60 is only recorded. It is not one of the reconnect
							// codes.
							throw new BasicReaderException(-60);
						}
					}
					else
					{
						// data is wrapped, check for buffer full
						iBytesWanted = m_iDataStartIndex - m_iDataEndIndex - 1;
						if (iBytesWanted > 0)
						{
							// can read buffer is not full
							iStartPos = m_iDataEndIndex + 1;
						}
						else
						{
							// can't read, buffer is full, reset and try again
							this.m_iDataStartIndex = (m_iDataEndIndex = 0);
							totalLength = 0;
							throw new BasicReaderException(-60);
						}
					}
					
					// receive data from connection
					do 
					{
						try
						{
							// read the new message
							iLen = conn.receive(rawReadBuffer, iStartPos, iBytesWanted);
						}
						catch (System.Exception e)
						{
							throw e;
						}
					}
					while (iLen == 0); // until we get a message
					
					if (iLen > 0)
					{
						totalLength += iLen;
						
						// if we did not wrap around already...
						if (iStartPos != 0)
						{
							m_iDataEndIndex = m_iDataEndIndex + iLen; // append data
						}
						else
						{
							// A read at position 0 either starts over on an empty buffer or wraps
							// to the front, so the end index is simply the last byte written.
							m_iDataEndIndex = iLen - 1; // append data starting from the beginning
						}
						
						// process all of the data we have
						do 
						{
							// Messages are parsed until one cannot be finished. The rest stays in
							// the buffer for the next read.
							fNeedToWait = parseNextMsg();
						}
						while (fNeedToWait);
					}
					else
					{
						//connection closed
						owner.logger.logTrace("ReadProcessor - connection closed", BasicBRIReader.LoggerOptions.TraceSeverityLevels.INFO);
						if (isRunning)
						{
							handleError(new BasicReaderException(-57));
						}
					}
				}
				catch (BasicReaderException ex)
				{
					// After stop has cleared the flag, errors from the closing link are ignored so
					// that no reconnect is tried.
					if (this.isRunning)
					{
						owner.logger.logTrace("ReadProcessor - Run BasicReaderException, " + ex.Message, BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
						handleError(ex);
					}
				}
				catch (System.Exception ex)
				{
					if (isRunning)
					{
						if (owner.logger.logEnabled)
						{
							owner.logger.logTrace("ReadProcessor - Run Exception, " + ex.ToString(), BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
						}
						else
						{
							CFConsole.Out.WriteLine("ReadProcessor - Run Exception, " + ex.ToString());
						}
						handleError(new BasicReaderException(-1));
					}
				}
			}

			owner.ReadThreadStatus = false;
			owner.logger.logTrace("ReadProcessor - thread exits", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
		}
		
		/// <summary>  Block all waiting for responses and drop the current connection. MUST be
		/// called before anything else.
		/// </summary>
		internal void  handleError(BasicReaderException ex)
		{
			// The error is always recorded for the waiting caller first. Only codes -102, -90 and
			// -57 go on to release the caller and reconnect. Any other code, such as -60 for a
			// full buffer, leaves the loop running on the same connection.
			responseBuffer.setError(ex);
			int errorCode = ex.ErrorCode;
			switch (errorCode)
			{
				case -102: 
				case -90:
                case -57:
					
					// dump a response if someone was waiting. They must switch over the
					// response object.
					
					if (responseBuffer.responseReady())
					{
						// A caller still waiting would otherwise block on a reply that will never
						// come from the dropped link.
						responseBuffer.responseComplete();
					}
					// if auto reconnect mode, attempt to reopen the connection
					if (!reconnect())
					{
						// Clearing the flag ends the while loop in Run, and the thread then
						// reports itself stopped.
						isRunning = false; // exit thread if not recconnected
					}
					break;
			}
		}
		
		/// <summary>  attempt to hook to a new connection if we can. If we can't,
		/// then stop this thread.
		/// </summary>
		private bool reconnect()
		{
			// A null result means the link could not be reopened. The caller then stops the read
			// loop.
			IReaderConnection newconnection = owner.reopen();
			if (newconnection != null)
			{
				conn = newconnection;
				// The new connection starts with an empty buffer. Any partial message from the old
				// link is thrown away.
				m_iDataEndIndex = m_iDataStartIndex = 0;
				totalLength = 0;
				// Inform about the lost connection
				BasicReaderEventArgs theEvent = new BasicReaderEventArgs(BasicReaderEventArgs.EventTypes.EVT_READER_RECONNECTED, "");
				try
				{
					lock (eventQueue.SyncRoot)
					{
						// The reconnect notice goes to index 0, ahead of even high priority
						// events, so listeners see it before anything queued earlier.
						eventQueue.Insert(0, theEvent);
					}
					
					// Wake up any event listening thread
					owner.QueueEvent.Set();
				}
				catch (BasicReaderException exg)
				{
					owner.logger.logTrace("ReadProcessor - reconnect queuing event error, " + exg.Message, BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
					// Should never happen, if it does there is nothing we can
					// really do here, so just drop this indication....
				}
				catch
				{
					// Should never happen, if it does there is nothing we can
					// really do here, so just drop this indication....
				}

				return true;
			}
			else
			{
				if (owner.logger.logEnabled)
				{
					owner.logger.logTrace("ReadProcessor - reconnect failed", BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
				}
				else
				{
					CFConsole.Out.WriteLine("ReadProcessor - reconnect failed");
				}
				return false;
			}
		}
		
		
		/// <summary>  Returns the index of the found pattern in m_rawReadBuffer, or -1 if the
		/// pattern is not found.  Pattern must be a multiple-byte pattern, otherwise
		/// use some other searching algorithm.
		/// </summary>
		/// <returns>index of the matching pattern
		/// </returns>
		private int compare(byte[] pattern, int index)
		{
			// return values
			int iRetVal = - 1;
			int j;
			
			// better be longer than zero or you'll get an IndexOutOfBounds and we don't know the length
			if (pattern.Length == 0 || pattern.Length > getDataLength(index, m_iDataEndIndex))
			{
				// nothing to compare
				return - 1;
			}
			
			// membuffer data is not wrapped...
			if (index + pattern.Length <= readBufferSize)
			{
				// start comparing chars..
				j = 0;
				while (j < pattern.Length)
				{
					// we can do a simple compare...
					if (pattern[j] != rawReadBuffer[index + j])
						return - 1;
					// didn't match, exit
					j++;
				}
				// found a matching pattern
				iRetVal = index + j - 1;
			}
			else
			{
				// comparison is crossing the end of the buffer/start of the buffer... start
				// by doing the boundry condition from the current pointer to the end of the
				// buffer
				int iFirstPartLen = readBufferSize - index;
				// up until the end of the buffer...
				j = 0;
				while (j < iFirstPartLen)
				{
					// we can do a simple compare...
					if (pattern[j] != rawReadBuffer[index + j])
						return - 1;
					// didn't match, exit
					j++;
				}
				// we made it to the end of the buffer and everything matched, compare 2nd part
				for (j = 0; j <= m_iDataEndIndex && iFirstPartLen + j < pattern.Length; j++)
				{
					// we can do a simple compare...
					if (pattern[iFirstPartLen + j] != rawReadBuffer[j])
						return - 1;
					// didn't match, exit
				}
				// found a matching pattern
				iRetVal = j - 1;
			}
			
			return iRetVal;
		}
		
		
		/// <summary>  Scan the buffer starting at aMsgStartIndex to find out how many characters
		/// to the end of the data at aMsgStartIndex to the end of the message. Based
		/// of the eom pattern some searching for a match is done. Big UGLY function
		/// bacause of all the error checking.
		/// 
		/// </summary>
		/// <returns>= -1 if no message end, >= 0 if we have one message
		/// </returns>
		/// <param name="eom">End of Message pattern(s)
		/// </param>
		/// <param name="aMsgStartIndex"> staring index of the message to find the end of
		/// </param>
		private int findMsgEnd(int aMsgStartIndex, byte[] eom)
		{
			// start we'll pretend we did not find the end of message yet
			int k, iRetVal = - 1;
			
			// check for zero length data or no read data..
			if (0 == totalLength)
			{
				// zero length, no data to process
				return - 1;
			}
			
			if (m_iDataEndIndex >= m_iDataStartIndex)
			{
				// datalen is not wrapped, we can just do the search as is
				for (k = aMsgStartIndex; k <= m_iDataEndIndex; k++)
				{
					if (rawReadBuffer[k] == eom[0])
					{
						if ((iRetVal = compare(eom, k)) != - 1)
							return iRetVal;
					}
				}
			}
			else
			{
				// datalen is wrapped from beginning to end to beginning..
				for (k = aMsgStartIndex; k < readBufferSize; k++)
				{
					if (rawReadBuffer[k] == eom[0])
					{
						if ((iRetVal = compare(eom, k)) != - 1)
							return iRetVal;
					}
				}
				for (k = 0; k <= m_iDataEndIndex; k++)
				{
					if (rawReadBuffer[k] == eom[0])
					{
						if ((iRetVal = compare(eom, k)) != - 1)
							return iRetVal;
					}
				}
			}
			// don't have the end
			return - 1;
		}
		
		
		/// <summary>  Remove the current message from the temparory buffer by advancing the
		/// buffer pointers. All messages are strirctly <CR><LF> prefixed.
		/// 
		/// </summary>
		/// <param name="aMsgEndIndex">end of the data that is currently being worked with
		/// </param>
		private void  advanceToNextMessage(int aMsgEndIndex)
		{
			// look for the start of the next message, if we have a virtual
			// message buffer start...we need to stay on the same message
			// look for 0x0D0A (pattern : CR, LF) to advance to
			byte[] req = new byte[2];
			req[0] = 0x0D;
			req[1] = 0x0A;
			
			// An exclusive search for CR and LF returns the first byte after the message end that
			// is neither CR nor LF. That byte is the start of the next message, so any blank lines
			// between messages are skipped.
			m_iDataStartIndex = searchChars(aMsgEndIndex + 1, req, false, null);
			// No such byte means everything stored was the message plus its line ends, so the
			// buffer is emptied by resetting both indexes and the count.
			if (- 1 == m_iDataStartIndex)
			{
				// reset the buffer..
				this.m_iDataStartIndex = (m_iDataEndIndex = 0);
				totalLength = 0;
			}
		}
		
		
		/// <summary>  Remove the data between aMsgStartIndex - aMsgEndIndex removing the
		/// message from the buffer and readusting pointers as needed to condense the
		/// buffer.
		/// 
		/// </summary>
		/// <param name="aMsgEndIndex">     is the index of the last char of the message
		/// </param>
		/// <param name="aMsgStartIndex">   is the index of the first char of the message
		/// </param>
		private void  removeMessage(int aMsgStartIndex, int aMsgEndIndex)
		{
			int k, offset;
			
			// save the current length of the message to decrement the total length at the
			// end of this operation
			int iMsgDatLen = getDataLength(aMsgStartIndex, aMsgEndIndex);
			
			// if the end of the message is at the end of the buffer, we can move the end index
			//   to be the char just before the current message start.  This will automatically.
			//   move the index around the buffer if we have to.
			if (aMsgEndIndex == m_iDataEndIndex)
			{
				if (m_iDataEndIndex >= m_iDataStartIndex)
				{
					m_iDataEndIndex = aMsgStartIndex > 0?aMsgStartIndex - 1:0;
				}
				else
				{
					m_iDataEndIndex = aMsgStartIndex > 0?aMsgStartIndex - 1:readBufferSize - 1;
				}
			}
			else if (m_iDataEndIndex >= m_iDataStartIndex)
			{
				// cas3, start and  end of data is in the same block and message end is in the
				//   same block. data is not wrapped.  Start data pointer moved to be the
				//   the end of the message. End of the data remains the same.
				k = m_iDataEndIndex - aMsgEndIndex;
				if (k > 0)
				{
					// Only the bytes after the message, up to the data end, are moved down to
					// start where the message began, so the data end moves back by the message
					// length. Example: message at 10..19, data end 29, so k is 10, bytes 20..29
					// move to 10..19 and the end becomes 19.
					System.Array.Copy((System.Array) rawReadBuffer, aMsgEndIndex + 1, (System.Array) rawReadBuffer, aMsgStartIndex, k);
					m_iDataEndIndex = aMsgStartIndex + k - 1;
				}
			}
            else if (aMsgStartIndex < m_iDataStartIndex)
            {
                // case 8, start data is before end of buffer, end of data is after start of buffer,
                // message end is in the first half..
                k = m_iDataEndIndex - aMsgEndIndex;
                if (k > 0)
                {
                    System.Array.Copy((System.Array) rawReadBuffer, aMsgEndIndex + 1, (System.Array) rawReadBuffer, aMsgStartIndex, k);
                    m_iDataEndIndex = aMsgStartIndex + k - 1;
                }
            }
            else
            {
                // case5, start of data is in the second half, message end is in the first
                // buffers, must copy the data that follows the current message to be
                // copied to the current start of the message and then readjust indexes
                // to reflect the new buffer state...
                k = getDataLength(aMsgEndIndex, m_iDataEndIndex) - 1;
                if (k > 0)
                {
                    if ((offset = seek(aMsgEndIndex, 1)) != - 1)
                    {
                        // found the next message start.copy the data out of the way, shifting
                        // it so we free up the start of the data buffer. repair the end and
                        // start of the data, keeping track of the pointers...
                        responseBuffer.ensureDataBufferCapacity(k);
                        try
                        {
                            // Here the data runs from the message start to the buffer end, then
                            // wraps to the front. The bytes after the message are first copied out
                            // to the response scratch buffer, then written back from the message
                            // start onward and wrapped to the front as needed.
                            copyData(responseBuffer.dataBuffer, offset, k);
                            int len1 = Math.Min(k, readBufferSize - aMsgStartIndex);
                            System.Array.Copy((System.Array) responseBuffer.dataBuffer, 0, (System.Array) rawReadBuffer, aMsgStartIndex, len1);
                            int len2 = k - len1;
                            if (len2 > 0)
                            {
                                System.Array.Copy((System.Array) responseBuffer.dataBuffer, len1, (System.Array) rawReadBuffer, 0, len2);
                                m_iDataEndIndex = len2 - 1;
                            }
                            else
                            {
                                m_iDataEndIndex = aMsgStartIndex + len1 - 1;
                            }
                        }
                        catch (BasicReaderException)
                        {
                            //ignore not reachable here, we already checked boundaries
                        }
                    }
                }
            }
			
			// decrement the total length by the amount that we just removed
			totalLength -= iMsgDatLen;
		}
		
		
		/// <summary>  Process one radio, trigger, DCE, tag, or other type of reader initiated
		/// event.  Build up the data structure and save it in the event queue.
		/// 
		/// </summary>
		/// <param name="aMsgStartIndex">start index for the data to build the event with.
		/// </param>
		private bool processEvent(int aMsgStartIndex, int EventDataLen, BasicReaderEventArgs.EventTypes aEventType)
		{
			bool malformed = false;
			int index = 0;
			// message end index...
			int iEndIndex = findMsgEnd(aMsgStartIndex, eventEnd);
			// Two end patterns are accepted. No match on either returns false, which ends the
			// parse loop until more bytes arrive, and the partial event stays in the buffer.
			if (iEndIndex < 0)
			{
				iEndIndex = findMsgEnd(aMsgStartIndex, eventEndInvert);
				if (iEndIndex < 0)
				{
					return false;
				}
			}
			
			// there is a chance that the message end is handled correctly, but we do this check so we
			// don't add a corrupted message. We dop the current message and set the start position
			// to the end message. Then we skip to the next CRLF message boundary.
			brEvent = new BasicReaderEventArgs(aEventType, SupportClass.ToString(rawReadBuffer, EventDataLen + aMsgStartIndex + EVT_Len + 1, iEndIndex - (EventDataLen + aMsgStartIndex + EVT_Len) - 2));
			
			// valide the event data with the rules that the event must contain
			if (brEvent.EventData != null)
			{
				// The number of space-separated fields is the only check made on each event type.
				// A null payload leaves the count at 0, so any type that needs at least one field
				// is marked malformed.
				index = brEvent.EventData.Split(new char[]{' '}).Length;
			}
			switch (aEventType)
			{
				case BasicReaderEventArgs.EventTypes.EVT_TRIGGER: 
					if (index < 3)
						malformed = true;
					break;
				
				case BasicReaderEventArgs.EventTypes.EVT_RADIO: 
					if (index < 3)
						malformed = true;
					break;
				
				case BasicReaderEventArgs.EventTypes.EVT_DCE: 
					if (index < 2)
						malformed = true;
					break;
				
				case BasicReaderEventArgs.EventTypes.EVT_TAG: 
					if (index < 1)
						malformed = true;
					break;
				
				case BasicReaderEventArgs.EventTypes.EVT_BATTERY: 
					if (index < 1)
						malformed = true;
					break;
				
				case BasicReaderEventArgs.EventTypes.EVT_THERMAL: 
					if (index < 2)
						malformed = true;
					break;
				
				case BasicReaderEventArgs.EventTypes.EVT_RESET: 
					break;
				
				case BasicReaderEventArgs.EventTypes.EVT_TRIGGERACTION: 
					if (index < 2)
						malformed = true;
					break;
				
				case BasicReaderEventArgs.EventTypes.EVT_ANTFAULT: 
					if (index < 1)
						malformed = true;
					break;
				
				case BasicReaderEventArgs.EventTypes.EVT_NXPALARM: 
					break;
				
				case BasicReaderEventArgs.EventTypes.EVT_UNKNOWN: 
					break;
			}
			// Unknown and malformed events are never queued, but they are still removed from the
			// buffer below, so a bad event cannot stall parsing.
			if (aEventType != BasicReaderEventArgs.EventTypes.EVT_UNKNOWN && malformed == false)
			{
				try
				{
					// add event to end of event queue
					lock (eventQueue.SyncRoot)
					{
						// Normal events go to the tail of the queue. A high priority event goes
						// after the run of high priority events already at the head, so those stay
						// in arrival order and all of them come before normal events.
						if (!(brEvent.HighPriority))
							eventQueue.Add(brEvent);
						else
						{
							int hp = 0;
							if (eventQueue.Count > 0)
							{
								// This loop only counts the leading high priority entries. Its
								// body is empty, and hp becomes the insert position.
								for (IEnumerator it = eventQueue.GetEnumerator(); it.MoveNext() && (((BasicReaderEventArgs) it.Current).HighPriority); hp++)
									;
							}
							eventQueue.Insert(hp, brEvent);
						}
					}
					
					// wake up any event listening thread
					owner.QueueEvent.Set();
				}
				catch (BasicReaderException exsg)
				{
					// Should never happen, if it does there is nothing we can
					// really do here, so just drop this indication....
					if (owner.logger.logEnabled)
					{
						owner.logger.logTrace("ReadProcessor - processEvent queuing event error, " + exsg.Message, BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
					}
					else
					{
						CFConsole.Out.WriteLine("ReadProcessor - processEvent queuing event error, " + exsg.Message);
					}
				}
				catch
				{
					// Should never happen, if it does there is nothing we can
					// really do here, so just drop this indication....
				}
			}
			else
			{
				// malformed message generated
				owner.logger.logTrace("ReadProcessor - Event malformed [" + SupportClass.ToString(rawReadBuffer, aMsgStartIndex, iEndIndex - aMsgStartIndex));
			}

			// delete the message from the buffer
			if (aMsgStartIndex == m_iDataStartIndex)
			{
				// just advance the starting pointer, no need to move memory. We don't
				// have to worry about boundry condition since the advance electment does this
				// for us.
				advanceToNextMessage(iEndIndex);
			}
			else
			{
				// must condense memory..
				removeMessage(aMsgStartIndex, iEndIndex);
			}

			// True tells the parse loop that a message was used up and another one should be
			// tried.
			return true;
		}
		
		
		/// <summary>  Searches for the standard 0x0D0A0D0A pattern for command message
		/// response, if found determines is the message is an error command response
		/// or a normal command response and process accordingly.
		/// 
		/// </summary>
		/// <returns>= true if this thread needs to wait for more data, = false if there is
		/// more messages in the buffer
		/// </returns>
		/// <param name="fWaitForResponse">indicates if this thread needs to wake someone up that is
		/// waiting for the response
		/// </param>
		private bool processCommandResponse(bool fWaitForResponse)
		{
			
			// Replies are framed only by the prompt pattern. Without a full prompt nothing is used
			// up and the loop waits for more data.
			int iEndIndex = findMsgEnd(m_iDataStartIndex, prompt);
			if (iEndIndex < 0)
			{
				return false;
			}
			
			if (fWaitForResponse)
			{
				// we have the whole command response, wake up the executer thread and tell it that the response data buffer is ready...
				int iRealDatLen = 0;
				byte[] req = new byte[2];
				req[0] = 0x0D;
				req[1] = 0x0A;
				
				// Leading CR and LF bytes are skipped so the caller's data starts at the first
				// real character.
				this.m_iDataStartIndex = searchChars(m_iDataStartIndex, req, false, null);
				
				if (- 1 == m_iDataStartIndex)
				{
					//reached end of the current data.  Reset the indexes to zero (empty)
					this.m_iDataStartIndex = (m_iDataEndIndex = 0);
					totalLength = 0;
					return false;
				}
				
				// Get length of data for the response
				iRealDatLen = getDataLength(m_iDataStartIndex, iEndIndex);
				
				// copy into buffer part of response.  2 cases: either we have caller data
				// buffer, or we have to create one to hold data...
				try
				{
					if (responseBuffer.data != null)
					{
						// A buffer supplied by the caller is filled directly. copyData throws -50
						// if the reply is longer than that buffer, and the error then goes to the
						// caller with length 0.
						responseBuffer.length = copyData(responseBuffer.data, m_iDataStartIndex, iRealDatLen);
					}
					else
					{
						// need to make sure data buffer is created and large enough
						responseBuffer.ensureDataBufferCapacity(iRealDatLen);
						// and copy the data into our buffer
						responseBuffer.length = copyData(responseBuffer.dataBuffer, m_iDataStartIndex, iRealDatLen);
					}
				}
				catch (BasicReaderException ex)
				{
					responseBuffer.length = 0;
					responseBuffer.setError(ex);
				}
				
				// done with buffer..
				responseBuffer.responseComplete();
			}
			
			// move index to point to next message start...remove prompt
			advanceToNextMessage(iEndIndex);
			
			return true;
		}
		
		/// <summary>  Attempt to parse the message stored in the raw data buffer located in this
		/// class. Data can be events from interesting things that happen on the
		/// reader itself, status information from the last comand executed, or
		/// a response from the command executed. UGLY code but has to be fast.
		/// 
		/// </summary>
		/// <returns> = true if we need to wait for more data, = false if there is more data in the buffer
		/// </returns>
		private bool parseNextMsg()
		{
			bool fWaiting;
			int k, pos;
			
			// make sure we have data to read
			if (0 == totalLength)
			{
				// no data
				return false;
			}
			
			// indicates that someone is waiting for a response (only one reponse expected)
			fWaiting = responseBuffer.responseReady();
			
			// indicates that we still have not found any new messages yet
			pos = - 1;
			
			// got some data, search for the start of a message that is in the middle of
			// the buffer pattern is 0x0D,0x0A
			if (m_iDataEndIndex >= m_iDataStartIndex)
			{
				// Events are searched for anywhere in the stored data, so an event can be handled
				// ahead of an earlier partial reply.
				for (k = m_iDataStartIndex; k <= m_iDataEndIndex; k++)
				{
					// do the easy match first because it involves less computation
					if (rawReadBuffer[k] == BRIConstants.EVENT_TAG[0])
					{
						if (compare(BRIConstants.EVENT_TAG, k) != - 1)
						{
							// found a response pattern match
							pos = k;
							break;
						}
					}
				}
			}
			else
			{
				for (k = m_iDataStartIndex; k < readBufferSize; k++)
				{
					// do the easy match first because it involves less computation
					if (rawReadBuffer[k] == BRIConstants.EVENT_TAG[0])
					{
						if (compare(BRIConstants.EVENT_TAG, k) != - 1)
						{
							// found a response pattern match
							pos = k;
							break;
						}
					}
				}
				if (pos == - 1)
				{
					// first part of the buffer did not have the pattern, maybe we can find
					// a match in the beginning of the buffer.
					for (k = 0; k <= m_iDataEndIndex; k++)
					{
						// do the easy match first because it involves less computation
						if (rawReadBuffer[k] == BRIConstants.EVENT_TAG[0])
						{
							if (compare(BRIConstants.EVENT_TAG, k) != - 1)
							{
								// found a response pattern match
								pos = k;
								break;
							}
						}
					}
				}
			}
			
			if (pos != - 1)
			{
				// found start of message, determine type...
				//GUC
				if (compare(BRIConstants.EVT_TRIGGERACTION_KEYWORD, pos + EVT_Len) != - 1)
				{
					return processEvent(pos, BRIConstants.EVT_TRIGGERACTION_KEYWORD.Length, BasicReaderEventArgs.EventTypes.EVT_TRIGGERACTION);
				}
				//standard
				else if (compare(BRIConstants.EVT_TRIGGER_KEYWORD, pos + EVT_Len) != - 1)
				{
					return processEvent(pos, BRIConstants.EVT_TRIGGER_KEYWORD.Length, BasicReaderEventArgs.EventTypes.EVT_TRIGGER);
				}
				//standard
				else if (compare(BRIConstants.EVT_RADIO_KEYWORD, pos + EVT_Len) != - 1)
				{
					return processEvent(pos, BRIConstants.EVT_RADIO_KEYWORD.Length, BasicReaderEventArgs.EventTypes.EVT_RADIO);
				}
				//standard
				else if (compare(BRIConstants.EVT_DCE_KEYWORD, pos + EVT_Len) != - 1)
				{
					return processEvent(pos, BRIConstants.EVT_DCE_KEYWORD.Length, BasicReaderEventArgs.EventTypes.EVT_DCE);
				}
				//standard
				else if (compare(BRIConstants.EVT_TAG_KEYWORD, pos + EVT_Len) != - 1)
				{
					return processEvent(pos, BRIConstants.EVT_TAG_KEYWORD.Length, BasicReaderEventArgs.EventTypes.EVT_TAG);
				}
				//standard
				else if (compare(BRIConstants.EVT_BATTERY_KEYWORD, pos + EVT_Len) != - 1)
				{
					return processEvent(pos, BRIConstants.EVT_BATTERY_KEYWORD.Length, BasicReaderEventArgs.EventTypes.EVT_BATTERY);
				}
				//standard
				else if (compare(BRIConstants.EVT_THERMAL_KEYWORD, pos + EVT_Len) != - 1)
				{
					return processEvent(pos, BRIConstants.EVT_THERMAL_KEYWORD.Length, BasicReaderEventArgs.EventTypes.EVT_THERMAL);
				}
				//standard
				else if (compare(BRIConstants.EVT_RESET_KEYWORD, pos + EVT_Len) != - 1)
				{
					return processEvent(pos, BRIConstants.EVT_RESET_KEYWORD.Length, BasicReaderEventArgs.EventTypes.EVT_RESET);
				}
				//standard
				else if (compare(BRIConstants.EVT_ANTFAULT_KEYWORD, pos + EVT_Len) != - 1)
				{
					return processEvent(pos, BRIConstants.EVT_ANTFAULT_KEYWORD.Length, BasicReaderEventArgs.EventTypes.EVT_ANTFAULT);
				}
				//standard
				else if (compare(BRIConstants.EVT_NXPALARM_KEYWORD, pos + EVT_Len) != - 1)
				{
					return processEvent(pos, BRIConstants.EVT_NXPALARM_KEYWORD.Length, BasicReaderEventArgs.EventTypes.EVT_NXPALARM);
				}
				//standard
				else if (compare(BRIConstants.EVT_UNKNOWN_KEYWORD, pos + EVT_Len) != - 1)
				{
					// Unknown events pass a keyword length of 0. They are only removed and never
					// queued.
					return processEvent(pos, 0, BasicReaderEventArgs.EventTypes.EVT_UNKNOWN);
				}
			}

            // look for standard Command message responses
            return processCommandResponse(fWaiting);
		}
		
		/// <summary>  Calculate the length of the interval from the start index to the end
		/// index. Also handles the wrap around boundary in the buffer.
		/// 
		/// </summary>
		/// <param name="aEndIndex"> is where we should stop at
		/// </param>
		/// <param name="aStartIndex"> is where we should start form
		/// </param>
		/// <returns> is the length of the data
		/// </returns>
		private int getDataLength(int aStartIndex, int aEndIndex)
		{
			// return value
			int iRetVal = 0;

            // check for zero length data or no read data..
            if (0 == totalLength)
            {
                // zero length, no data to process
                return 0;
            }

		    // check for simple case where end of data index is larger than the starting
		    // index...
			if (m_iDataEndIndex >= m_iDataStartIndex)
			{
				// The wrap test uses the buffer's own indexes, not the arguments. A reversed pair
				// in an unwrapped buffer goes negative and is clamped to 0 below.
				iRetVal = aEndIndex - aStartIndex + 1;
			}
			else
			{
				// extra checks needed, test if we have wrapped...

				if (aEndIndex >= aStartIndex)
				{
					// not wrapped around... add the interval from aStartIndex to aEndIndex inclusive
					iRetVal = aEndIndex - aStartIndex + 1;
				}
				else
				{
					// wrapped around from end of buffer to start of buffer
					// (anEndIndex - buffer.length + 1 + anStartIndex)
					// buffer.length == bufferSize.
					iRetVal = readBufferSize - aStartIndex + aEndIndex + 1;
				}
			}
			
			if (iRetVal < 0)
				iRetVal = 0;
			return iRetVal;
		}
		
		/// <summary>  Seek will move the current read index up or down by the amount described
		/// in the incremental offset value. If this variable if negative, then move
		/// backwards in the buffer.
		/// 
		/// </summary>
		/// <param name="offset"> is the amount to move + to seek forward, - to seek backwards
		/// </param>
		/// <param name="aCurrIndex"> current index in the data buffer that is being tracked
		/// </param>
		/// <returns> the new index after moving the number of bytes in the offset
		/// value
		/// </returns>
		private int seek(int aStartIndex, int offset)
		{
			// return value
			int iRetVal = - 1;
			
			// check for zero length data or no read data..
			if (0 == totalLength)
			{
				// zero length, no data to process
				return - 1;
			}

            if (m_iDataEndIndex >= m_iDataStartIndex)
            {
                // we know we have data, test the end pointer to make sure the increment
                // value is within range...
                iRetVal = aStartIndex + offset;
                // Moving past the data end gives -1. Callers use this to tell that no bytes
                // follow.
                if (iRetVal > m_iDataEndIndex)
                {
                    // overflow condition, reset pointer
                    iRetVal = - 1;
                }
            }
            else
            {
                // end pointer is behind the start pointer, need to handle the case where moving ahead in the buffer means rolling over to beginning
                iRetVal = aStartIndex + offset;
                // Example: size 100, index 99 plus 1 wraps to 0, which is valid only while 0 is
                // not past the data end.
                if (iRetVal >= readBufferSize)
                {
                    iRetVal -= readBufferSize;
                    if (iRetVal > m_iDataEndIndex)
                    {
                        // overflow condition, reset pointer
                        iRetVal = - 1;
                    }
                }
            }
			
			return iRetVal;
		}
		
		/// <summary>  Scan the buffer searching for the matching chars, return the length of
		/// the data that was scanned in the retLen parameter..This is the middle level
		/// search function, in turn it calls the backend low level routines that
		/// does not handle the edge conditions, this function is aware of the edge
		/// condition and the internal data buffer. It does this by calling
		/// the low level routines backend to do the search and handle the wrap around
		/// manually. This implements the ANSI C C STR lib function equivalent.
		/// 
		/// </summary>
		/// <param name="aStartIndex">            position to start matching from
		/// </param>
		/// <param name="aCharSet">              list of chars to match from
		/// </param>
		/// <param name="fInclusive">            flag to determine if match is inclusive (= true) or exclusive (= false)
		/// </param>
		/// <returns> index where the last successfull match occured, -1 if no match, with len parameter
		/// containing the length of the data found.
		/// </returns>
		private int searchChars(int aStartIndex, byte[] aCharSet, bool fInclusive, int[] retLen)
		{
			// return value for match
			int iRetVal = - 1;
			// len of data we searched
			int iLenScanned = 0;
			
			// check for zero length data or no read data..
			if (0 == totalLength)
			{
				// zero length, no data to process
				return - 1;
			}

            // When start and end are equal, the two-step path below is taken.
            if (m_iDataEndIndex > m_iDataStartIndex)
            {
                // valid data and not wrapped
                iRetVal = searchCharsNoWrap(aStartIndex, m_iDataEndIndex, aCharSet, fInclusive);
                if (iRetVal != - 1)
                {
                    iLenScanned = iRetVal - aStartIndex;
                }
            }
            else
            {
                // wrapped around..need to search in 2 steps...
                iRetVal = searchCharsNoWrap(aStartIndex, readBufferSize - 1, aCharSet, fInclusive);
                if (iRetVal == - 1)
                {
                    // 2nd search needed...
                    iRetVal = searchCharsNoWrap(0, m_iDataEndIndex, aCharSet, fInclusive);
                    // Example: size 100, search started at 95, match at 3 gives 5 + 3 = 8 bytes
                    // scanned.
                    iLenScanned = readBufferSize - aStartIndex + iRetVal;
                }
                else
                {
                    // found the data in the first buffer
                    iLenScanned = iRetVal - aStartIndex;
                }
            }

			// sanity checks
			if (retLen != null && retLen.Length > 0)
			{
				retLen[0] = iLenScanned;
			}
			return iRetVal;
		}
		
		/// <summary>  Scans the buffer from the starting index to the end index without wrapping
		/// the buffer edge condition...
		/// </summary>
		/// <param name="aStartIndex">starting index in the buffer to do the search, inclusive
		/// </param>
		/// <param name="aEndIndex">  ending index in the buffer to do the search, inclusive
		/// </param>
		/// <param name="aCharSet">   string of chars to found.
		/// </param>
		/// <returns> index where the match occured, -1 if no match
		/// </returns>
		private int searchCharsNoWrap(int aStartIndex, int aEndIndex, byte[] aCharSet, bool fInclusive)
		{
			int i, j;
			int foundIndex = - 1;
			bool bFound = false;
			
			if (fInclusive)
			{
				// caller wants to test for inclusive match (match any char)
				for (i = aStartIndex; i <= aEndIndex && !bFound; i++)
				{
					for (j = 0; j < aCharSet.Length; j++)
					{
						if (rawReadBuffer[i] == aCharSet[j])
						{
							foundIndex = i;
							bFound = true;
							break;
						}
					}
				}
			}
			else
			{
				// caller wants to test for exclusive match (first char not in the set)
				for (i = aStartIndex; i <= aEndIndex; i++)
				{
					for (j = 0; j < aCharSet.Length; j++)
					{
						if (rawReadBuffer[i] == aCharSet[j])
							break; // char is in the set
					}
					if (j == aCharSet.Length)
					{
						// found it
						foundIndex = i;
						break;
					}
				}
			}
			
			return foundIndex;
		}
		
		
		/// <summary>  Copies the data from the internal data buffer to the external buffer.
		/// NOTE: allows you to extract N byte number of bytes if they exist.
		/// 
		/// </summary>
		/// <param name="aOutDataBuf">        buffer that will get the data.
		/// </param>
		/// <param name="aStartIndex">        data in the internal buffer to start extraction from.
		/// </param>
		/// <param name="aLen">               total number of bytes to extract.
		/// </param>
		/// <returns> int number of bytes actually copied
		/// </returns>
		private int copyData(byte[] aOutDataBuf, int aStartIndex, int aLen)
		{
			int iActualCopyLen = aLen, iLen1, iLen2;

			// The length is checked against the output buffer before anything else, so even an
			// empty data buffer throws for an oversized request.
			if (aLen > aOutDataBuf.Length)
				throw new BasicReaderException(-50);

            // check for zero length data or no read data..
            if (0 == totalLength)
            {
                // zero length, no data to process
                return 0;
            }

		    // handle the simple case where the data buffer is not wrapped...
			if (m_iDataEndIndex >= m_iDataStartIndex)
			{
				// make sure we only copy as much as there is in the buffer..
				if (aStartIndex + aLen > m_iDataEndIndex + 1)
				{
					// there is not as much as the caller wants...
					iActualCopyLen = m_iDataEndIndex - aStartIndex + 1;
				}
				System.Array.Copy((System.Array) rawReadBuffer, aStartIndex, (System.Array) aOutDataBuf, 0, iActualCopyLen);
			}
			else
			{
				// data buffer is wrapped
				// need to copy from the start index to the end of the buffer, then
				// from the beginning of the buffer to the end index
				if (aStartIndex >= m_iDataStartIndex)
				{
					// copy from start index to the end of the buffer, but check for
					// amount of data that should be copied bythe caller....
					if (aStartIndex + aLen > readBufferSize)
					{
						// there is not as much as the caller wants in the 1st part of the buffer
						iLen1 = readBufferSize - aStartIndex;
						
						// copy from the buffer..
						System.Array.Copy((System.Array) rawReadBuffer, aStartIndex, (System.Array) aOutDataBuf, 0, iLen1);
						
						// check if we have some left over in the 2nd part of the buffer...
						iLen2 = aLen - iLen1;
						// Example: size 100, start 95, 10 bytes wanted, end at 2: 5 bytes come
						// from the tail and only 3 from the front, so 8 are copied.
						if (iLen2 > m_iDataEndIndex + 1)
						{
							// there is not as much as the caller wants...
							iLen2 = m_iDataEndIndex + 1;
							// total of the data..
							iActualCopyLen = iLen1 + iLen2;
						}
						System.Array.Copy((System.Array) rawReadBuffer, 0, (System.Array) aOutDataBuf, iLen1, iLen2);
					}
					else
					{
						// all of the data is in the first part of the buffer...
						System.Array.Copy((System.Array) rawReadBuffer, aStartIndex, (System.Array) aOutDataBuf, 0, iActualCopyLen);
					}
				}
				else
				{
					// caller is completely in the 2nd part of the buffer
					if (aStartIndex + aLen > m_iDataEndIndex + 1)
					{
						// there is not as much as the caller wants in the 1st part of the buffer
						iActualCopyLen = m_iDataEndIndex - aStartIndex + 1;
					}
					System.Array.Copy((System.Array) rawReadBuffer, aStartIndex, (System.Array) aOutDataBuf, 0, iActualCopyLen);
				}
			}
			return iActualCopyLen;
		}
		
		
		
		/// <summary>  Checks if the provided index is between the range of data in the raw
		/// buffer. Handles the edge conditions of the raw read buffer.
		/// 
		/// </summary>
		/// <param name="aIndex">index to check for in the buffer
		/// </param>
		/// <param name="aEndIndex">index to stop checking at, usually the end of message.
		/// </param>
		/// <returns> = true if the index is in range, = false if the index is out of range
		/// </returns>
		private bool isInRange(int aIndex, int aEndIndex)
		{
			// check for zero length data or no read data..
			if (0 == totalLength)
			{
				// zero length, no data to process
				return false;
			}

			// If the end index is at or after the data start, anything up to that end counts as in
			// range. Otherwise only the gap between the end and the data start is out of range.
			if (aEndIndex >= m_iDataStartIndex)
			{
				//check if it is between the 2 points or inclusive of the end data pointer and the
				// start data pointer...
				return (aIndex > aEndIndex)?false:true;
			}
			else
			{
				return (aIndex < m_iDataStartIndex && aIndex > aEndIndex)?false:true;
			}
		}
	}
}
