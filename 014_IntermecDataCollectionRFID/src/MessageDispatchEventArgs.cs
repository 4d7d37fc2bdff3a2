using System;
using System.Text;

namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// Message based reader events
    /// </summary>
    public class MessageDispatchEventArgs : EventArgs
    {

        /// <summary>
        /// The text is copied out of the builder when the args are created. The dispatcher reuses
        /// one builder for every message, so later reads cannot change this event's data.
        /// </summary>
        string messageData;
        Reader.DispatchType messageDispType;
        Reader.DispatchSubSystem messageSubSystem;
        int messageErrorValue;
        /// <summary>
        /// data must not be null, because ToString is called on it straight away.
        /// </summary>
        public MessageDispatchEventArgs(Reader.DispatchType DispType, Reader.DispatchSubSystem SubSystem, int ErrorValue, StringBuilder data)
        {
            messageDispType = DispType;
            messageSubSystem = SubSystem;
            messageErrorValue = ErrorValue;
            messageData = data.ToString();
        }

        /// <summary>
        /// The message dispatch type - status: info about reading/writing or listed tags
        /// hardwarestatus : info about clock and batterystatus
        /// error: possible errors generated in the reader
        /// </summary>
        public Reader.DispatchType MessageDispType
        {
            get { return messageDispType; }
        }

        /// <summary>
        /// The subsystem that will be returning the result - The RFID Subsystem, Trigger subsystem or CommCheck subsystem
        /// </summary>
        public Reader.DispatchSubSystem MessageSubSystem
        {
            get { return messageSubSystem; }
        }

        /// <summary>
        /// An erro returned in the dispatch
        /// </summary>
        public int MessageErrorValue
        {
            get { return messageErrorValue; }
        }

        /// <summary>
        /// The dispatched data in csv format
        /// </summary>
        public string MessageData
        {
            get { return messageData; }
        }
    }    
}
