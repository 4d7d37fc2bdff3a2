using System;
using Intermec.DataCollection.RFID;

namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Holds the response buffer of an request sent to Intermec RFID readers over the configured transport
	/// </summary>
	internal class ResponseBuffer
	{
		internal  byte[]  data;
		internal  int     length;
		internal  byte[]  dataBuffer;	// response buffer
		// set when an error was reported for this response
		internal  bool      hasError;
		// the error reported for this response
		internal  BasicReaderException  brException;

		// information about reading based on the standard below...a response has been delivered...
		// not (strictly) whether or not a response is waiting for the BRI to process
		// response faults and such are processed uniquely.
		// waitResponse and such...
		private bool readyAndWaitingForData;
		private BasicBRIReader owner;

		public virtual string ResponseMessage
		{
			get
			{
				if (dataBuffer != null)
				{
					// The exact-match compare needs the whole response to equal the pattern; the
					// unavailable check below only needs the pattern as a prefix.
					if (ResponseBuffer.compare(dataBuffer, length, BRIConstants.DCE_TIMEOUT) == 0)
					{
						throw new BasicReaderException(-55);
					}
					if (ResponseBuffer.compare(dataBuffer, length, BRIConstants.DCE_BUSY) == 0)
					{
						throw new BasicReaderException(-56);
					}
					if (ResponseBuffer.SubCompare(dataBuffer, length, BRIConstants.DCE_UNAVAILABLE) == 0)
					{
						throw new BasicReaderException(-57);
					}
					// Decodes only the first length bytes; the buffer can be larger because of the
					// 256-byte slack.
					return System.Text.Encoding.ASCII.GetString(dataBuffer, 0, length);
				}
				return null;
			}

		}
		public ResponseBuffer(BasicBRIReader aOwner)
		{
			data = null;
			length = 0;
			dataBuffer = null;
			readyAndWaitingForData = false;
			owner = aOwner;
			hasError = false;
			brException = null;
		}
		public virtual void  ensureDataBufferCapacity(int aLength)
		{
			if (dataBuffer == null || (dataBuffer.Length < aLength))
			{
				// Adds 256 bytes of slack so slightly longer responses do not reallocate; existing
				// content is not copied.
				dataBuffer = new byte[aLength + 256];
			}
		}
		public virtual bool responseReady()
		{
            bool bRetVal = false;
            lock (this)
            {
                bRetVal = readyAndWaitingForData;
            }
            return bRetVal;
		}
		public virtual void prepareResponse(byte[] data)
		{
            lock (this)
            {
                this.data = data;
                // Starts a new request: the length is reset and waiters will block until
                // responseComplete clears the flag.
                length = 0;
                readyAndWaitingForData = true;
                hasError = false;
                brException = null;
            }
		}
        public virtual void responseComplete()
        {
            lock (this)
            {
                // let waiters in, they are waitint for the readyAndWaitingFordata signal
                readyAndWaitingForData = false;
                owner.logger.logTrace("ResponseBuffer - notify", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
                CFThreadStates.Pulse(this);
                owner.logger.logTrace("ResponseBuffer - notified", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
            }
        }

        public virtual void setError(BasicReaderException ex)
		{
            lock (this)
            {
                hasError = true;
                brException = ex;
            }
		}

		/// <summary>Synchronous wait for the response to become available, return it when we have it
		/// 
		/// </summary>
		/// <returns>the length of the response
		/// 
		/// </returns>
		/// <throws>BasicReaderException if we time out waiting for the response </throws>
        public virtual int waitResponse(int timeout)
        {
            int returnLength = 0;

            try
            {
                lock (this)
                {
                    // If the response already completed, the wait is skipped and the length is
                    // returned at once.
                    if (readyAndWaitingForData)
                    {
                        bool timedout;
                        bool interrupted;

                        owner.logger.logTrace("ResponseBuffer - wait", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
                        // A false return means the timeout elapsed without a pulse, and that
                        // becomes error -54.
                        timedout = !CFThreadStates.Wait(this, timeout, out interrupted);
                        owner.logger.logTrace("ResponseBuffer - awake", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);

                        if (interrupted)
                        {
                            owner.logger.logTrace("ResponseBuffer - (CF)interrupted", BasicBRIReader.LoggerOptions.TraceSeverityLevels.DEBUG);
                            returnLength = 0;
                        }
                        else
                        {
                            // An interrupted wait does not throw; it falls through and returns the
                            // current length.
                            if (timedout)
                                throw new BasicReaderException(-54);
                        }
                    }

                    // clear this data out for the next read.
                    readyAndWaitingForData = false;

                    // only have result on success...
                    returnLength = length;
                }
            }
            catch (Exception e)
            {
                // Only exceptions whose type exactly matches BasicReaderException or
                // SystemException are rethrown; all others are swallowed and 0 is returned.
                Exception aBRE = new BasicReaderException(-54);
                if (e.GetType() == aBRE.GetType())
                    throw e;
                aBRE = new SystemException();
                if (e.GetType() == aBRE.GetType())
                    throw e;
            }
            return returnLength;
        }

        public static int compare(byte[] aBuffer, int aLen, byte[] aPattern)
        {
            // Lengths must match exactly, so a response with trailing bytes does not match the
            // pattern.
            if (aPattern.Length != aLen) return -1;
            for (int i = 0; i < aPattern.Length; i++)
            {
                if (aPattern[i] != aBuffer[i]) return -1;
            }
            return 0;
        }
        public static int SubCompare(byte[] aBuffer, int aLen, byte[] aPattern)
        {
            int iLazyLen = aPattern.Length;
            // A prefix match: the response may be longer than the pattern but not shorter.
            if (iLazyLen > aLen) return -1;
            for (int i = 0; i < iLazyLen; i++)
            {
                if (aPattern[i] != aBuffer[i]) return -1;
            }
            return 0;
        }
    }
}
