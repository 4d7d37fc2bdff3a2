/*
 * Holds one pending reader response and hands it from the side that fills it to a waiting caller.
 * prepareResponse marks the buffer as waiting and resets the AutoResetEvent. The filler writes
 * dataBuffer and length and calls responseComplete, which signals the event. waitResponse blocks
 * on that signal or throws on timeout, and returns length. ResponseMessage then turns the bytes
 * into ASCII text, throwing for recognised reader status replies.
 */
using System;

namespace Intermec.DataCollection.RFID
{
	internal class ResponseBuffer
	{
		public virtual String ResponseMessage
		{
			get
			{
				if (dataBuffer != null)
				{
					// Timeout and busy replies must match exactly, with length equal to the
					// pattern. The unavailable reply only needs to be a prefix, checked by
					// SubCompare.
					if(0 == compare(dataBuffer, length, BRIConstants.DCE_TIMEOUT))
					{
						throw new BasicReaderException(-55);
					}
					if(0 == compare(dataBuffer, length, BRIConstants.DCE_BUSY))
					{
						throw new BasicReaderException(-56);
					}
					if (0 == SubCompare(dataBuffer, length, BRIConstants.DCE_UNAVAILABLE))
					{
						throw new BasicReaderException(-57);
					}
					return System.Text.Encoding.ASCII.GetString(dataBuffer, 0, length);
				}
				else
				{
					return null;
				}
			}


		}
		
		internal byte[] data;
		internal int length;
		internal byte[] dataBuffer;
		internal bool hasError;
		internal BasicReaderException brException;
		
		private bool readyAndWaitingForData;
		private BasicBRIReader owner;
		System.Threading.AutoResetEvent DataReady;
		
		public ResponseBuffer(BasicBRIReader aOwner)
		{
			data = null;
			length = 0;
			
			dataBuffer = null;
			readyAndWaitingForData = false;
			owner = aOwner;

			hasError = false;
			brException = null;
			DataReady = new System.Threading.AutoResetEvent(false);
		}

		internal void CleanUp()
		{
		}

		public virtual void ensureDataBufferCapacity(int aLength)
		{
			// Reallocation does not copy, so existing contents are lost. For example, a request
			// for 100 on an empty buffer allocates 356 bytes, and later requests up to 356 reuse
			// it.
			if (dataBuffer == null || dataBuffer.Length < aLength)
			{
				// add some space to the request of the caller to avoid too frequent allocations.
				dataBuffer = new byte[aLength + 256];
			}
		}
		
		public virtual bool responseReady()
		{
			lock (this)
			{
				return readyAndWaitingForData;
			}
		}
		
		public virtual void prepareResponse(byte[] data)
		{
			lock (this)
			{
				this.data = data;
				length = 0;
				// Clearing the event here means a signal left over from an earlier response cannot
				// release the next waitResponse early.
				DataReady.Reset();
				readyAndWaitingForData = true;
				
				hasError = false;
				brException = null;
			}
		}
		
		public virtual void responseComplete()
		{
			readyAndWaitingForData = false;
			DataReady.Set();
		}
		
		public virtual void setError(BasicReaderException ex)
		{
			lock (this)
			{
				hasError = true;
				brException = ex;
			}
		}
		
		public virtual int waitResponse(int timeout)
		{
			int retVal = 0;
			{
					// The timeout is in milliseconds, and a successful wait clears the auto-reset
					// event again.
					if (!DataReady.WaitOne(timeout, false))
					{
						throw new BasicReaderException(-54);
					}
				// ending waiting for data before timeout due to reader output or waitOne
				readyAndWaitingForData = false;
				retVal = length;
			}
			return retVal; //return the number of bytes output
		}
		
		public static int compare(byte[] aBuffer, int aLen, byte[] aPattern)
		{
			if (aPattern.Length != aLen)
				return -1;

			for (int i = 0; i < aPattern.Length; i++)
			{
				if (aPattern[i] != aBuffer[i])
					return -1;
			}

			return 0;
		}

		public static int SubCompare(byte[] aBuffer, int aLen, byte[] aPattern)
		{	
			// Example: a 3-byte pattern against a 10-byte response compares only the first three
			// bytes.
			int iCompareLen = aPattern.Length;

			if (iCompareLen > aLen)
			{
				return -1;
			}

			for (int i = 0; i < iCompareLen; i++)
			{
				if (aPattern[i] != aBuffer[i])
				{
					return -1;
				}
			}
			
			return 0;
		}
	} // end class ResponseBuffer
}
