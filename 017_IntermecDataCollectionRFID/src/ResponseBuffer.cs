/*
 * Hands one reply at a time from a producer thread to a thread waiting for it, using an
 * AutoResetEvent plus a ready flag. The waiter calls prepareResponse to arm the slot, whoever
 * fills dataBuffer and length then calls responseComplete to signal, and waitResponse blocks up to
 * a timeout and returns length. ResponseMessage turns the reply into ASCII text and raises
 * specific BasicReaderExceptions for certain fixed replies.
 */
using System.Text;

namespace Intermec.DataCollection.RFID
{
    internal class ResponseBuffer
    {
        internal byte[] data;
        internal int length;
        internal byte[] dataBuffer;
        internal bool hasError;
        internal BasicReaderException brException;
        private bool readyAndWaitingForData;
        private BasicBRIReader owner;
        private System.Threading.AutoResetEvent DataReady;

        /// <summary>
        /// Returns null when no buffer exists. An exact match of the first length bytes to
        /// DCE_TIMEOUT or DCE_BUSY, or DCE_UNAVAILABLE as a prefix, throws the matching exception.
        /// Otherwise the first length bytes are decoded as ASCII.
        /// </summary>
        public virtual string ResponseMessage
        {
            get
            {
                string retVal = null;
                if (dataBuffer != null)
                {
                    if (compare(dataBuffer, length, BRIConstants.DCE_TIMEOUT) == 0)
                    {
                        throw new BasicReaderException(BasicReaderException.BEX_DCE_TIMEOUT_EXCEPTION);
                    }
                    if (compare(dataBuffer, length, BRIConstants.DCE_BUSY) == 0)
                    {
                        throw new BasicReaderException(BasicReaderException.BEX_DCE_BUSY_EXCEPTION);
                    }
                    if (SubCompare(dataBuffer, length, BRIConstants.DCE_UNAVAILABLE) == 0)
                    {
                        throw new BasicReaderException(BasicReaderException.BEX_READER_NOT_CONNECTED);
                    }
                    retVal = System.Text.Encoding.ASCII.GetString(dataBuffer, 0, length);
                }
                return retVal;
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
            DataReady = new System.Threading.AutoResetEvent(false);
        }

        internal void CleanUp()
        {
        }

        /// <summary>
        /// Reallocates only when too small, adding 256 spare bytes (a request for 100 gives 356).
        /// Growing discards the existing contents.
        /// </summary>
        public virtual void ensureDataBufferCapacity(int aLength)
        {
            if (dataBuffer == null || dataBuffer.Length < aLength)
            {
                dataBuffer = new byte[aLength + 256];
            }
        }

        public virtual bool responseReady()
        {
            bool retVal;
            lock (this)
            {
                retVal = readyAndWaitingForData;
            }
            return retVal;
        }

        /// <summary>
        /// The event is reset before the slot is marked ready, so a signal left over from an
        /// earlier response cannot satisfy the next wait. Error state from the previous exchange is
        /// cleared here.
        /// </summary>
        public virtual void prepareResponse(byte[] data)
        {
            lock (this)
            {
                this.data = data;
                this.length = 0;
                DataReady.Reset();
                readyAndWaitingForData = true;
                hasError = false;
                brException = null;
            }
        }

        /// <summary>
        /// Signals the event that the thread blocked in waitResponse is waiting on.
        /// </summary>
        public virtual void responseComplete()
        {
            readyAndWaitingForData = false;
            DataReady.Set();
        }

        /// <summary>
        /// Records the failure in hasError and brException. waitResponse does not read these, so
        /// callers must check them themselves.
        /// </summary>
        public virtual void setError(BasicReaderException ex)
        {
            lock (this)
            {
                hasError = true;
                brException = ex;
            }
        }

        /// <summary>
        /// Timeout is in milliseconds (WaitOne semantics, -1 waits forever). If no signal arrives
        /// in time, it throws BEX_TIMEOUT_EXCEPTION. A successful wait resets the event
        /// automatically, so each responseComplete releases one waiter.
        /// </summary>
        public virtual int waitResponse(int timeout)
        {
            int retVal = 0;
            if (!DataReady.WaitOne(timeout, false))
            {
                throw new BasicReaderException(BasicReaderException.BEX_TIMEOUT_EXCEPTION);
            }
            readyAndWaitingForData = false;
            retVal = length;
            return retVal;
        }

        /// <summary>
        /// Equality test, not an ordering: it returns 0 only when aLen equals the pattern length
        /// and every byte matches, and -1 otherwise. A 5-byte reply never equals a 4-byte pattern.
        /// </summary>
        public static int compare(byte[] aBuffer, int aLen, byte[] aPattern)
        {
            if (aPattern.Length != aLen)
            {
                return -1;
            }
            for (int i = 0; i < aPattern.Length; i++)
            {
                if (aPattern[i] != aBuffer[i])
                {
                    return -1;
                }
            }
            return (0);
        }

        /// <summary>
        /// Returns 0 when aBuffer starts with aPattern within the first aLen bytes, and -1
        /// otherwise, including when the pattern is longer than aLen.
        /// </summary>
        public static int SubCompare(byte[] aBuffer, int aLen, byte[] aPattern)
        {
            // Confirms that aPattern is a prefix of data
            int aPatternLength = aPattern.Length;
            if (aPatternLength > aLen)
            {
                return -1;
            }
            for (int i = 0; i < aPatternLength; i++)
            {
                if (aPattern[i] != aBuffer[i])
                {
                    return -1;
                }
            }
            return 0;
        }

    }
}
