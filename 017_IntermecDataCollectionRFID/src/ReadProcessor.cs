/*
 * Reassembles the byte stream from an RFID reader connection into messages on a background thread.
 * Run receives into a fixed circular buffer, described by an inclusive start index, an inclusive
 * end index and a byte count, then calls parseNextMsg until it returns false. Each pass looks for
 * an event tag. A recognized event becomes a BasicReaderEventArgs, is checked for a minimum field
 * count and is inserted by priority into the owner's event queue; other data is treated as a
 * command response ending in the prompt and is copied into the shared response buffer for a
 * waiting caller. Every index helper shares the buffer state and treats end < start as the wrapped
 * layout, and certain error codes make the thread reopen the connection through the owner.
 */
using System;
using System.Collections;
using System.Threading;


namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Built from its owning reader, it takes over that reader's connection, response buffer, event
	/// queue and read buffer size; start must be called before anything is read.
	/// </summary>
	internal class ReadProcessor : IThreadRunnable
	{
		/// <summary>
		/// Cleared by stop or by a failed reconnect; Run and parseNextMsg check it to end the loop
		/// and to release any waiting response.
		/// </summary>
		internal bool isRunning = false;
		public Thread myThread = null;
		private IReaderConnection conn;
		private BasicBRIReader owner;
		/// <summary>
		/// Circular receive buffer: valid bytes run from m_iDataStartIndex to m_iDataEndIndex
		/// inclusive and wrap past the array end when m_iDataEndIndex &lt; m_iDataStartIndex.
		/// </summary>
		private byte[] rawReadBuffer;
		private int m_iDataStartIndex;
		private int m_iDataEndIndex;
		/// <summary>
		/// Number of bytes currently held; zero means empty, and most helpers return early on it
		/// whatever the index values are.
		/// </summary>
		private int totalLength;
		private int readBufferSize;
		private ResponseBuffer responseBuffer;
		private ArrayList eventQueue;
		private BasicReaderEventArgs brEvent = null;

		/// <summary>
		/// Length of the event tag, used to step from a tag's first byte to its keyword.
		/// </summary>
		private int EVT_Len = BRIConstants.EVENT_TAG.Length;

		public bool Running
		{
			get { return isRunning; }
		}

		public ReadProcessor (BasicBRIReader owner)
		{
			this.owner = owner;
			conn = owner.conn;
			responseBuffer = owner.responseBuffer;
			eventQueue = owner.eventQueue;
			readBufferSize = owner.ReadBufferSize;
			rawReadBuffer = new byte[readBufferSize];
			m_iDataStartIndex = 0;
			m_iDataEndIndex = 0;
			totalLength = 0;
			brEvent = null;
			// Text EPC format uses a different end-of-message marker; it replaces the default
			// prompt set by the field initializer, which runs before this body.
			if(IBasicRFIDReader_Fields.MSG_FORMAT_EPCTEXT == owner.GetResponseFormat())
			{
				prompt = BasicEPCReader.EOM;
			}
		}

		public void start()
		{
			// Only the first call creates a thread; later calls do nothing because myThread is
			// never reset.
			if (myThread == null)
			{
				myThread = new Thread (new ThreadStart(this.Run));
				myThread.IsBackground = true;
				myThread.Name = "Read processor";
				myThread.Start();
			}
		}

		public void stop()
		{
			// With the flag cleared first, any exception or non-positive read that follows in Run
			// completes the pending response with length zero instead of reconnecting.
			isRunning = false;
			try
			{
				// Sends an empty command through the owner; a BasicReaderException from it is only
				// logged, so CleanUp still runs.
				owner.Execute("");
			}
			catch (BasicReaderException bre)
			{
				owner.logger.logTrace("ReaderProcessor - stop exception, " + bre.Message);
			}
			responseBuffer.CleanUp();
		}

		private object SyncRoot = new object();
		private byte[] prompt = BRIConstants.PROMPT;

		/// <summary>
		/// Thread body: picks the free region of the circular buffer, receives into it, parses
		/// complete messages and routes failures to handleError until isRunning is cleared.
		/// </summary>
		public void Run()
		{
			int readBytes;
			int dataBufPos = 0;
			isRunning = true;

			totalLength = 0;

			owner.ReadThreadStatus = true;
			while (isRunning)
			{
				try
				{
					int bytesRead = 0;
					// Empty buffer: all indices are rewound and the whole array is offered to
					// receive.
					if (totalLength == 0)
					{
						m_iDataStartIndex = 0;
						dataBufPos = 0;
						m_iDataEndIndex = 0;

						readBytes = readBufferSize;
					}
					else if (m_iDataEndIndex >= m_iDataStartIndex)
					{
						// Unwrapped data: first try the space after the end index. Example with
						// size 100, start 40 and end 99: nothing remains at the tail, so the 40
						// free bytes before start are filled from position 0.
						readBytes = readBufferSize - m_iDataEndIndex -1;
						if (readBytes > 0)
						{
							dataBufPos = m_iDataEndIndex +1;
						}
						else if (m_iDataStartIndex > 0)
						{
							readBytes = m_iDataStartIndex;
							dataBufPos = 0;
						}
						else
						{
							// Start at 0 and end at the last slot means the buffer is full, so the
							// data is discarded and error -60 is raised.
							m_iDataStartIndex = m_iDataEndIndex = 0;
							totalLength = 0;
							throw new BasicReaderException(-60);
						}
					}
					else
					{
						// Wrapped data: the only free space is the gap from end + 1 to start - 1.
						readBytes = m_iDataStartIndex - m_iDataEndIndex -1;
						if (readBytes > 0)
						{
							dataBufPos = m_iDataEndIndex + 1;
						}
						else
						{
							m_iDataStartIndex = m_iDataEndIndex = 0;
							totalLength = 0;
							throw new BasicReaderException(-60);
						}
					}
					// Keeps calling receive while it returns zero; a negative result ends the loop
					// and is treated below as a closed connection.
					do
					{
						try
						{
							bytesRead = conn.receive(rawReadBuffer, dataBufPos, readBytes);
						}
						catch (Exception e)
						{
							throw e;
						}
					}while (isRunning && bytesRead == 0);

					if (bytesRead > 0)
					{
						totalLength += bytesRead;
						// Writing at position 0 starts or wraps the end index; otherwise the new
						// bytes extend it. Continuing the example, 10 bytes at position 0 give end
						// 9, so end < start now marks the wrapped layout.
						m_iDataEndIndex = (0 == dataBufPos) ? bytesRead - 1 : m_iDataEndIndex + bytesRead;
						// Parses as many complete messages as the buffer holds; an incomplete one
						// stays for the next receive.
						do
						{
						} while(parseNextMsg());
					}
					else
					{
						// A non-positive count while running is handled as error -57, which makes
						// handleError try to reconnect.
						if(isRunning)
						{
							owner.logger.logTrace("ReadProcessor - connection closed", BasicBRIReader.LoggerOptions.TraceSeverityLevels.INFO);
							handleError(new BasicReaderException(-57));
						}
						else
						{
							// After stop, any caller waiting for a response is released with an
							// empty result.
							responseBuffer.length = 0;
							responseBuffer.responseComplete();
						}
					}
				}
				catch (BasicReaderException bre)
				{
					// While running, errors are logged and passed to handleError; after stop they
					// only release a waiting caller.
					if(isRunning)
					{
						owner.logger.logTrace("ReadProcessor - Run BasicReaderException, " + bre.Message, BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
						handleError(bre);
					}
					else
					{
						responseBuffer.length = 0;
						responseBuffer.responseComplete();
					}
				}
				catch (Exception e)
				{
					if (isRunning)
					{
						if (owner.logger.logEnabled)
							owner.logger.logTrace("ReadProcessor - Run Exception, " + e.ToString(),BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
						else
							CFConsole.Out.WriteLine("ReadProcessor - Run Exception, " + e.ToString());
						// Any other exception is recorded as generic error -1, for which
						// handleError does not reconnect.
						handleError(new BasicReaderException(-1));
					}
					else
					{
						responseBuffer.length = 0;
						responseBuffer.responseComplete();
					}
				}
			}
			owner.ReadThreadStatus = false;
			owner.logger.logTrace("ReadProcessor - thread exits",BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
		}

		/// <summary>
		/// Stores the error in the response buffer so a waiting command sees it; only codes -102,
		/// -90 and -57 also complete a pending response and try to reopen the connection, and the
		/// loop stops if that fails.
		/// </summary>
		internal void handleError(BasicReaderException ex)
		{
			responseBuffer.setError(ex);
			switch(ex.ErrorCode)
			{
				case -102:
				case -90:
				case -57:
					if (responseBuffer.responseReady())
					{
						responseBuffer.responseComplete();
					}
					if (!reconnect())
					{
						isRunning = false;
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Asks the owner for a new connection. On success every buffered byte is dropped, a
		/// reconnect event goes to the head of the event queue ahead of every priority, and the
		/// queue's signal is set.
		/// </summary>
		private bool reconnect()
		{
			IReaderConnection conn;
			conn = owner.reopen();
			if (conn != null)
			{
				this.conn = conn;
				m_iDataStartIndex = m_iDataEndIndex = 0;
				totalLength = 0;
				BasicReaderEventArgs readerEvent = new BasicReaderEventArgs(BasicReaderEventArgs.EventTypes.EVT_READER_RECONNECTED,"");
				try
				{
					lock(eventQueue.SyncRoot)
					{
						eventQueue.Insert(0, readerEvent);
					}
					owner.QueueEvent.Set();
				}
				catch (BasicReaderException bre)
				{
					owner.logger.logTrace("ReadProcessor - reconnect queuing event error, " + bre.Message,BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
				}
				catch {/*Not Handled*/}
				return true;
			}
			if (owner.logger.logEnabled)
				owner.logger.logTrace("ReadProcessor - reconnect failed",BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
			else
				CFConsole.Out.WriteLine("ReadProcessor - reconnect failed");
			return false;
		}

		/// <summary>
		/// Returns the buffer index of the last byte of pattern when it matches at index, else -1,
		/// and the match may wrap past the array end. Example with size 10: index 8 and a 4-byte
		/// pattern check positions 8, 9, 0, 1 and return 1. An empty pattern or one longer than the
		/// data from index to the end index gives -1.
		/// </summary>
		private int compare(byte[] pattern, int index)
		{
			int compResult = -1;
			// Callers pass start + offset without wrapping, so in the wrapped layout an index past
			// the array end is folded back to the front.
			if (index >= readBufferSize && m_iDataEndIndex < m_iDataStartIndex)
				index -= readBufferSize;
			if (0 == pattern.Length || pattern.Length > getDataLength(index, m_iDataEndIndex))
			{
				return -1;
			}
			if (index + pattern.Length <= readBufferSize)
			{
				int j;
				for (j = 0; j < pattern.Length; j++)
				{
					if (pattern[j] != rawReadBuffer[index + j])
					{
						return -1;
					}
				}
				compResult = index + j - 1;
			}
			else
			{
				int len1 = readBufferSize - index;
				int j;
				for (j = 0; j < len1; j++)
				{
					if (pattern[j] != rawReadBuffer[index + j])
					{
						return -1;
					}
				}

				for (j = 0; j < pattern.Length - len1 && j <= m_iDataEndIndex; j++)
				{
					if (pattern[len1 + j] != rawReadBuffer[j])
					{
						return -1;
					}
				}
				compResult = j - 1;
			}
			return compResult;
		}

		/// <summary>
		/// Searches from aMsgStartIndex to the end of data for eom and returns the index of its
		/// last byte, or -1 when it has not arrived yet; each position's first byte is tested
		/// before compare is called.
		/// </summary>
		private int findMsgEnd(int aMsgStartIndex, byte[] eom)
		{
			int i = -1;
			int index = -1;
			if (0 == totalLength)
			{
				return -1;
			}
			if (m_iDataEndIndex >= m_iDataStartIndex)
			{
				for (i = aMsgStartIndex; i <= m_iDataEndIndex; i++)
				{
					if (rawReadBuffer[i] == eom[0])
					{
						if ((index = compare(eom, i)) != -1)
						{
							return index;
						}
					}	// if
				}	// for
			}
			else
			{
				// Wrapped layout: the upper segment is scanned first when the start lies in it,
				// then the lower segment from the front.
				for (i = (aMsgStartIndex >= m_iDataStartIndex) ? aMsgStartIndex : readBufferSize; i < readBufferSize; i++)
				{
					if (rawReadBuffer[i] == eom[0])
					{
						if ((index = compare(eom, i)) != -1)
						{
							return index;
						}
					}	// if
				}	// for
				for (i = (aMsgStartIndex < m_iDataStartIndex) ? aMsgStartIndex : 0; i <= m_iDataEndIndex; i++)
				{
					if (rawReadBuffer[i] == eom[0])
					{
						if ((index = compare(eom, i)) != -1)
						{
							return index;
						}
					}	// if
				}	// for
			}	// else
			return index;
		}

		/// <summary>
		/// Moves the start index to the first byte after aMsgEndIndex that is neither CR nor LF; if
		/// there is none, the buffer is reset to empty, the only case where totalLength changes
		/// here.
		/// </summary>
		private void advanceToNextMessage(int aMsgEndIndex)
		{
			byte[] END_CHARS = { (byte)0x0D, (byte)0x0A };
			m_iDataStartIndex = searchChars(aMsgEndIndex + 1,
				END_CHARS, false, null);
			if (-1 == m_iDataStartIndex)
			{
				m_iDataStartIndex = m_iDataEndIndex = 0;
				totalLength = 0;
			}
		}
		
		/// <summary>
		/// Deletes a message that is not at the head of the buffer by shifting the bytes after it
		/// over it, then lowers totalLength by the message length.
		/// </summary>
		private void removeMessage(int aMsgStartIndex, int aMsgEndIndex)
		{
			// Counted inclusively, following a wrap when the message crosses the array end.
			int eomLen = getDataLength(aMsgStartIndex, aMsgEndIndex);
			// Message is the last data, so only the end index is pulled back to the byte before
			// it; a message at index 0 sets it to 0 or to the last array slot.
			if (aMsgEndIndex == m_iDataEndIndex)
			{
				if (m_iDataEndIndex >= m_iDataStartIndex)
				{
					m_iDataEndIndex = (0 < aMsgStartIndex) ? aMsgStartIndex - 1 : 0;
				}
				else
				{
					m_iDataEndIndex = (0 < aMsgStartIndex) ? aMsgStartIndex - 1 : readBufferSize - 1;
				}
			}	// if
			else
			{
				int len;
				// Message and following data lie in one unwrapped run, so a single overlapping
				// Array.Copy closes the gap.
				if (m_iDataEndIndex >= m_iDataStartIndex)
				{
					len = m_iDataEndIndex - aMsgEndIndex;
					if (len > 0)
					{
						Array.Copy(rawReadBuffer, aMsgEndIndex + 1, rawReadBuffer, aMsgStartIndex, len);
						m_iDataEndIndex = aMsgStartIndex + len - 1;
					}	// if
				}	// if
				else if (aMsgStartIndex < m_iDataStartIndex)
				{
					len = m_iDataEndIndex - aMsgEndIndex;
					if (len > 0)
					{
						Array.Copy(rawReadBuffer, aMsgEndIndex + 1, rawReadBuffer, aMsgStartIndex, len);
						m_iDataEndIndex = aMsgStartIndex + len - 1;
					}	// if
				}	// else if
				else
				{
					// Message in the upper segment with data continuing after it, possibly
					// wrapped: that data is staged in the response buffer's dataBuffer, then
					// written back from the message start, wrapping to the front if it does not
					// fit.
					len = getDataLength(aMsgEndIndex, m_iDataEndIndex) - 1;
					if (len > 0)
					{
						int startIdx = seek(aMsgEndIndex, 1); // Data always follow events
						if (startIdx != -1)
						{
							// dataBuffer serves as scratch space here; if copyData throws, the
							// exception is swallowed and the indices keep their previous values.
							responseBuffer.ensureDataBufferCapacity(len);
							try
							{
								copyData(responseBuffer.dataBuffer, startIdx, len);
								int part1Len;
								part1Len = Math.Min(len, readBufferSize - aMsgStartIndex);
								Array.Copy(responseBuffer.dataBuffer, 0, rawReadBuffer, aMsgStartIndex, part1Len);
								int part2Len;
								part2Len = len - part1Len;
								if (part2Len > 0)
								{
									Array.Copy(responseBuffer.dataBuffer, part1Len, rawReadBuffer, 0, part2Len);
									m_iDataEndIndex = part2Len - 1;
								}
								else
								{
									m_iDataEndIndex = aMsgStartIndex + part1Len - 1;
								}
							}
							catch (BasicReaderException){ }
						}
					}	// if
				}	// else
			}	// else
			totalLength -= eomLen;
		}
		
		private static readonly byte[] eventTriggerStart = BRIConstants.EVENT_TRIGGER_START;
		private static readonly byte[] eventRadioStart = BRIConstants.EVENT_RADIO_START;
		private static readonly byte[] eventEnd = BRIConstants.EVENT_END;
		private static readonly byte[] eventEndInvert = BRIConstants.EVENT_END_INVERT;
		private static readonly byte[] triggerNameEnd = BRIConstants.TRIGGER_NAME_END;
		
		/// <summary>
		/// Handles one event whose keyword is EventDataLen bytes long. It returns false and leaves
		/// the bytes in place when no end marker has arrived; otherwise it consumes the event and
		/// returns true.
		/// </summary>
		private bool processEvent(int aMsgStartIndex, int EventDataLen, BasicReaderEventArgs.EventTypes aEventType)
		{
			bool malformedEvent = false;
			int dataLen = 0;
			int i;

			// Either end marker is accepted; eventEnd is tried first.
			int idx = findMsgEnd(aMsgStartIndex, eventEnd);
			if (idx < 0)
			{
				idx = findMsgEnd(aMsgStartIndex, eventEndInvert);
				if(idx < 0)
					return false;
			}
			// Event text starts one byte after tag and keyword and stops two bytes before the
			// end-marker index. Example: start 0, tag length 4, keyword length 3 and idx 20 give
			// bytes 8 through 18.
			brEvent = new BasicReaderEventArgs(aEventType, SupportClass.ToString(rawReadBuffer, EventDataLen + aMsgStartIndex + EVT_Len +1, idx - (EventDataLen + aMsgStartIndex + EVT_Len) -2));
			if (brEvent.EventData != null)
			{
				// Field count for the checks below is the number of space-separated parts.
				dataLen = brEvent.EventData.Split(' ').Length;
			}

			// Minimum field counts per event type; EVT_RESET and EVT_NXPALARM have no check and
			// are never marked malformed.
			switch (aEventType)
			{
				case BasicReaderEventArgs.EventTypes.EVT_TRIGGER:
					if (dataLen< 3)						
						malformedEvent = true;
					break;
				case BasicReaderEventArgs.EventTypes.EVT_RADIO:
					if (dataLen< 3)
						malformedEvent = true;
					break;
				case BasicReaderEventArgs.EventTypes.EVT_DCE:
					if (dataLen <2)
						malformedEvent = true;
					break;
				case BasicReaderEventArgs.EventTypes.EVT_TAG:
					if (dataLen <1)
						malformedEvent = true;
					break;
				case BasicReaderEventArgs.EventTypes.EVT_BATTERY:
					if (dataLen <1)
						malformedEvent = true;
					break;
				case BasicReaderEventArgs.EventTypes.EVT_THERMAL:
					if (dataLen <2)
						malformedEvent = true;
					break;
				case BasicReaderEventArgs.EventTypes.EVT_TRIGGERACTION:
					if (dataLen <2)
						malformedEvent = true;
					break;
				case BasicReaderEventArgs.EventTypes.EVT_ANTFAULT:
					if (dataLen <1)
						malformedEvent = true;
					break;
				case BasicReaderEventArgs.EventTypes.EVT_UNKNOWN:
					break;	// Do not populate event specific data
				case BasicReaderEventArgs.EventTypes.EVT_NXPALARM:
					break;
			}
		
			// Unknown events are not queued and go to the malformed-event log, like events with
			// too few fields.
			if (aEventType != BasicReaderEventArgs.EventTypes.EVT_UNKNOWN && !malformedEvent)
			{
				try
				{
					lock(eventQueue.SyncRoot)
					{
						// Priority-1 events go to the tail; any other priority is inserted after
						// every queued event of equal or higher priority. Example: queued
						// priorities 3, 2, 1 and a new 2 stop at index 2, giving 3, 2, 2, 1.
						if (brEvent.EventPriority == 1)
						{
							eventQueue.Add(brEvent);
						}
						else
						{
							i = 0;
							if (eventQueue.Count > 0)
							{
								foreach (BasicReaderEventArgs bre in eventQueue)
								{
									if (bre.EventPriority < brEvent.EventPriority)
										break;
									i++;
								}
							}
							eventQueue.Insert(i, brEvent);
						}
					}
					owner.QueueEvent.Set();
				}
				catch (BasicReaderException bre)
				{
					if (owner.logger.logEnabled)
						owner.logger.logTrace("ReadProcessor - processEvent queuing event error, " + bre.Message,BasicBRIReader.LoggerOptions.TraceSeverityLevels.ERROR);
					else
						CFConsole.Out.WriteLine("ReadProcessor - processEvent queuing event error, " + bre.Message);
				}
				catch {/*Not Handled*/}
			}
			else
			{
				owner.logger.logTrace("ReadProcessor - Event malformed [" +
					SupportClass.ToString(rawReadBuffer,aMsgStartIndex,idx - aMsgStartIndex));
			}
			// An event at the head is dropped by moving start past it; one behind unparsed bytes
			// is cut out of the middle so those bytes stay intact.
			if (aMsgStartIndex == m_iDataStartIndex)
				advanceToNextMessage(idx);
			else
				removeMessage(aMsgStartIndex, idx);
			return true;
		}	// processEvent

		/// <summary>
		/// Finds the prompt from the start of data, returning false so Run waits for more bytes if
		/// it is absent. With a caller waiting, leading CR and LF bytes are skipped and everything
		/// up to the last prompt byte is copied into the caller's data array, or into dataBuffer
		/// when that is null, before the response is completed; the response bytes are consumed
		/// either way.
		/// </summary>
		private bool processCommandResponse(bool fWaitForResponse)
		{
			int idx = findMsgEnd(m_iDataStartIndex, prompt);
			if (-1 != idx)
			{
				if (fWaitForResponse)
				{
					byte[] waypoints = { 0x0d, 0x0a };
					m_iDataStartIndex = searchChars(m_iDataStartIndex, waypoints, false, null);
					if (-1 == m_iDataStartIndex)
					{
						m_iDataStartIndex = m_iDataEndIndex = 0;
						totalLength = 0;
						return false;
					}
					int resultLen = getDataLength(m_iDataStartIndex, idx);
					try
					{
						if (responseBuffer.data != null)
						responseBuffer.length = copyData(responseBuffer.data,
							m_iDataStartIndex, resultLen);
						else
						{
							responseBuffer.ensureDataBufferCapacity(resultLen);
							responseBuffer.length = copyData(responseBuffer.dataBuffer,
								m_iDataStartIndex, resultLen);
						}
					}
					catch (BasicReaderException bre)
					{
						// A copy error, such as a result longer than the output array, still
						// completes the response, with length zero and the error set.
						responseBuffer.length = 0;
						responseBuffer.setError(bre);
					}
					responseBuffer.responseComplete();
				}
				advanceToNextMessage(idx);
				return true;
			}
			return false;
		}	// processCommandResponse

		/*
		 * This method parses the rawBuffer and determines if the buffer contains commands or
		 * events. Upon determining the nature of the incoming buffer the method calls an
		 * appropriate method to parse and extract the information.
		 */
		private bool parseNextMsg()
		{
			// After stop, any waiting caller is released with an empty response; parsing still
			// goes on below.
			if(!isRunning)
			{
				responseBuffer.length = 0;
				responseBuffer.responseComplete();
			}
			if (totalLength == 0)
				return false;
			// Read before parsing, so a response that no caller is waiting for is discarded
			// instead of delivered.
			bool fWaitForResponse = responseBuffer.responseReady();
			int i;
			int msgStartIdx = -1;

			// Finds the first event tag anywhere in the buffered data, scanning the wrapped layout
			// in two segments, so an event can be taken out before a response that precedes it.
			if (m_iDataEndIndex >= m_iDataStartIndex)
			{
				for (i = m_iDataStartIndex; i <= m_iDataEndIndex; i++)
				{
					if ((BRIConstants.EVENT_TAG[0] == rawReadBuffer[i]) &&
						(compare(BRIConstants.EVENT_TAG, i) != -1))
					{
						msgStartIdx = i;
						break;
					}
				}	// for
			}	// if
			else
			{	// since external function checks for total length > 0, therefore the buffer is not empty
				for (i = m_iDataStartIndex; i < readBufferSize; i++)
				{
					if ((BRIConstants.EVENT_TAG[0] == rawReadBuffer[i]) &&
						(compare(BRIConstants.EVENT_TAG, i) != -1))
					{
						msgStartIdx = i;
						break;
					}
				}	// for
				if (-1 == msgStartIdx)
				{
					for (i = 0; i <= m_iDataEndIndex; i++)
					{
						if ((BRIConstants.EVENT_TAG[0] == rawReadBuffer[i]) &&
							(compare(BRIConstants.EVENT_TAG, i) != -1))
						{
							msgStartIdx = i;
							break;
						}
					}	// for
				}	// if
			}

			// compare checks only a keyword's own bytes, so a keyword that another begins with
			// must be tested after it; TRIGGERACTION is tested before TRIGGER, and two keywords
			// map to EVT_ANTFAULT. When no keyword matches, the data is handled as a command
			// response.
			if (-1 != msgStartIdx)	// Event has started
			{
				if(compare(BRIConstants.EVT_TRIGGERACTION_KEYWORD, msgStartIdx + EVT_Len) != -1)
				{
					return processEvent(msgStartIdx, BRIConstants.EVT_TRIGGERACTION_KEYWORD.Length,
						BasicReaderEventArgs.EventTypes.EVT_TRIGGERACTION);
				}
				else if(compare(BRIConstants.EVT_TRIGGER_KEYWORD, msgStartIdx + EVT_Len) != -1)
				{
					return processEvent(msgStartIdx, BRIConstants.EVT_TRIGGER_KEYWORD.Length,
						BasicReaderEventArgs.EventTypes.EVT_TRIGGER);
				}
				if(compare(BRIConstants.EVT_RADIO_KEYWORD, msgStartIdx + EVT_Len) != -1)
				{
					return processEvent(msgStartIdx, BRIConstants.EVT_RADIO_KEYWORD.Length,
						BasicReaderEventArgs.EventTypes.EVT_RADIO);
				}
				else if(compare(BRIConstants.EVT_DCE_KEYWORD, msgStartIdx + EVT_Len) != -1)
				{
					return processEvent(msgStartIdx, BRIConstants.EVT_DCE_KEYWORD.Length,
						BasicReaderEventArgs.EventTypes.EVT_DCE);
				}
				else if(compare(BRIConstants.EVT_TAG_KEYWORD, msgStartIdx + EVT_Len) != -1)
				{
					return processEvent(msgStartIdx, BRIConstants.EVT_TAG_KEYWORD.Length,
						BasicReaderEventArgs.EventTypes.EVT_TAG);
				}
				else if(compare(BRIConstants.EVT_BATTERY_KEYWORD, msgStartIdx + EVT_Len) != -1)
				{
					return processEvent(msgStartIdx, BRIConstants.EVT_BATTERY_KEYWORD.Length,
						BasicReaderEventArgs.EventTypes.EVT_BATTERY);
				}
				else if(compare(BRIConstants.EVT_THERMAL_KEYWORD, msgStartIdx + EVT_Len) != -1)
				{
					return processEvent(msgStartIdx, BRIConstants.EVT_THERMAL_KEYWORD.Length,
						BasicReaderEventArgs.EventTypes.EVT_THERMAL);
				}
				else if(compare(BRIConstants.EVT_RESET_KEYWORD, msgStartIdx + EVT_Len) != -1)
				{
					return processEvent(msgStartIdx, BRIConstants.EVT_RESET_KEYWORD.Length,
						BasicReaderEventArgs.EventTypes.EVT_RESET);
				}
				else if(compare(BRIConstants.EVT_ANTFAULT_KEYWORD, msgStartIdx + EVT_Len) != -1)
				{
					return processEvent(msgStartIdx, BRIConstants.EVT_ANTFAULT_KEYWORD.Length,
						BasicReaderEventArgs.EventTypes.EVT_ANTFAULT);
				}
				else if(compare(BRIConstants.EVT_ANTENNAFAULT_KEYWORD, msgStartIdx + EVT_Len) != -1)
				{
					return processEvent(msgStartIdx, BRIConstants.EVT_ANTENNAFAULT_KEYWORD.Length,
						BasicReaderEventArgs.EventTypes.EVT_ANTFAULT);
				}
				else if(compare(BRIConstants.EVT_NXPALARM_KEYWORD, msgStartIdx + EVT_Len) != -1)
				{
					return processEvent(msgStartIdx, BRIConstants.EVT_NXPALARM_KEYWORD.Length,
						BasicReaderEventArgs.EventTypes.EVT_NXPALARM);
				}
				else if(compare(BRIConstants.EVT_UNKNOWN_KEYWORD, msgStartIdx + EVT_Len) != -1)
				{
					return processEvent(msgStartIdx, 0,
						BasicReaderEventArgs.EventTypes.EVT_UNKNOWN);
				}
			}
			
			return processCommandResponse(fWaitForResponse);
		}

		/// <summary>
		/// Inclusive length from aStartIndex to aEndIndex, wrapping when the buffer is wrapped and
		/// the end lies before the start; negative results become 0. Example with size 10: start 8
		/// and end 1 give 10 - 8 + 1 + 1 = 4.
		/// </summary>
		private int getDataLength(int aStartIndex, int aEndIndex)
		{
			int dataLen = 0;
			if (totalLength == 0)
				return 0;

			if (m_iDataEndIndex >= m_iDataStartIndex)
			{
				dataLen = aEndIndex - aStartIndex + 1;
			}
			else
			{
				if (aEndIndex >= aStartIndex)
				{
					dataLen = aEndIndex - aStartIndex + 1;
				}
				else
				{
					dataLen = readBufferSize - aStartIndex + aEndIndex + 1;
				}
			}
			if (dataLen < 0)
				dataLen = 0;
			return dataLen;
		}

		/// <summary>
		/// Returns aStartIndex + offset, wrapped in the wrapped layout, or -1 when it passes the
		/// end index.
		/// </summary>
		private int seek(int aStartIndex, int offset)
		{
			int returnIdx = -1;
			if (totalLength == 0)
				return -1;
			if (m_iDataEndIndex >= m_iDataStartIndex)
			{
				returnIdx = aStartIndex + offset;
				if (returnIdx > m_iDataEndIndex)
					returnIdx = -1;
			}
			else
			{
				returnIdx = aStartIndex + offset;

				if (returnIdx >= readBufferSize)
				{
					returnIdx -= readBufferSize;
					if (returnIdx > m_iDataEndIndex)
						returnIdx = -1;
				}
			}
			return returnIdx;
		}

		/// <summary>
		/// Returns the first index from aStartIndex whose byte is in aCharSet (fInclusive true) or
		/// not in it (false), or -1; when retLen is given, its first element receives the distance
		/// searched.
		/// </summary>
		private int searchChars(int aStartIndex, byte[] aCharSet,
			bool fInclusive, int[] retLen)
		{
			int returnIndex = -1;
			int searchedLen = 0;

			if (totalLength == 0)
				return -1;

			if (m_iDataEndIndex > m_iDataStartIndex)
			{
				returnIndex = searchCharsNoWrap(aStartIndex,
					m_iDataEndIndex, aCharSet, fInclusive);
				if (-1 != returnIndex)
				{
					searchedLen = returnIndex - aStartIndex;
				}
			}
			else
			{
				returnIndex = (aStartIndex < m_iDataStartIndex) ? -1 : searchCharsNoWrap(aStartIndex, readBufferSize - 1,
					aCharSet, fInclusive);
				if (-1 == returnIndex)
				{
					returnIndex = searchCharsNoWrap((aStartIndex < m_iDataStartIndex) ? aStartIndex : 0, m_iDataEndIndex,
						aCharSet, fInclusive);
					searchedLen = readBufferSize - aStartIndex + returnIndex;
				}
				else
				{
					searchedLen = returnIndex - aStartIndex;
				}
			}
			if(retLen != null && retLen.Length > 0)
				retLen[0] = searchedLen;
			return returnIndex;
		}

		/// <summary>
		/// Linear search over one unwrapped range; the non-inclusive form is what lets callers skip
		/// runs of CR and LF.
		/// </summary>
		private int searchCharsNoWrap(int aStartIndex, int aEndIndex,
			byte[] aCharSet, bool fInclusive)
		{
			int i;
			int j;
			int returnIndex = -1;
			bool fFound = false;

			if (fInclusive)
			{
				for (i = aStartIndex; !fFound && (i <= aEndIndex); i++)
				{
					for (j = 0; j < aCharSet.Length; j++)
					{
						if (rawReadBuffer[i] == aCharSet[j])
						{
							returnIndex = i;
							fFound = true;
							break;
						}
					}	// for j
				}	// for i
			}	// if
			else
			{
				for (i = aStartIndex; i <= aEndIndex; i++)
				{
					for (j = 0;
						j < aCharSet.Length && rawReadBuffer[i] != aCharSet[j];
						j++) {}
					if (j == aCharSet.Length)
					{
						returnIndex = i;
						break;	// exit the outter loop
					}	// if
				}	// for i
			}	// else
			return returnIndex;
		}

		/// <summary>
		/// Copies up to aLen bytes from aStartIndex to the front of aOutDataBuf, stopping at the
		/// end index and following a wrap, and returns the number copied. Error -50 is thrown when
		/// aLen exceeds the output array, checked before the empty-buffer return.
		/// </summary>
		private int copyData(byte[] aOutDataBuf, int aStartIndex, int aLen)
		{
			int retLen = aLen;
			if(aLen > aOutDataBuf.Length)
			{
				throw new BasicReaderException(-50);
			}
			if (totalLength == 0)
				return 0;
			if (m_iDataEndIndex >= m_iDataStartIndex)
			{
				if (aStartIndex + aLen > m_iDataEndIndex + 1)
				{
					retLen = m_iDataEndIndex - aStartIndex + 1;
				}
				Array.Copy(rawReadBuffer, aStartIndex, aOutDataBuf, 0, retLen);
			}
			else
			{
				if (aStartIndex >= m_iDataStartIndex)
				{
					if (aStartIndex + aLen > readBufferSize)
					{
						int len1 = readBufferSize - aStartIndex;
						Array.Copy(rawReadBuffer, aStartIndex, aOutDataBuf, 0, len1);

						int len2 = aLen - len1;
						// The second part is clipped to the bytes held at the front, and the
						// returned count is reduced to match.
						if (len2 > m_iDataEndIndex + 1)
						{
							len2 = m_iDataEndIndex + 1;
							retLen = len1 + len2;
						}
						Array.Copy(rawReadBuffer, 0, aOutDataBuf, len1, len2);
					}
					else
					{
						Array.Copy(rawReadBuffer, aStartIndex, aOutDataBuf, 0, retLen);
					}
				}
				else
				{
					if (aStartIndex + aLen > m_iDataEndIndex + 1)
					{
						retLen = m_iDataEndIndex - aStartIndex + 1;
					}
					Array.Copy(rawReadBuffer, aStartIndex, aOutDataBuf, 0, retLen);
				}	// else
			}	// else
			return retLen;
		}	// copyData

		/// <summary>
		/// True when aIndex lies between the start index and aEndIndex, treating an aEndIndex below
		/// the start as a wrapped range; false when the buffer is empty.
		/// </summary>
		private bool isInRange(int aIndex, int aEndIndex)
		{
			if (totalLength == 0)
				return false;
			if (aEndIndex >= m_iDataStartIndex)
			{
				if (aIndex > aEndIndex)
					return false;
				return true;
			}
			else
			{
				if (aIndex >= m_iDataStartIndex || aIndex <= aEndIndex)
					return true;
				return false;
			}
		}
	}
}
