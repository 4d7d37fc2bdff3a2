namespace Intermec.DataCollection.RFID
{
    using System;
    using SupportClass = Compatibility.SupportClass;
    using System.Windows.Forms;

    public partial class BasicBRIReader : IBasicRFIDReader
    {
        #region Deprecated Events

        #region DCE
        /// <summary>
        /// <para>Use this event to get results about all unsolicited DCE messages (not only about buttons anymore).</para>
        /// <para>The object type BasicReaderEventArgs (of an EVT_DCE event) has 3 properties:</para>
        /// <para>•	EventData - DCE event text. Example, "BUTTON CENTER 1". The button state is 0=RELEASED and 1=PULLED.</para>
        /// <para>•	EventTime - time of the event</para>
        /// <para>•	EventType - DCE event type (EVT_DCE)</para>
        /// </summary>
        [Obsolete("You shouldn't use this EventHandler anymore. Use the ReaderEvent instead")]
        public event DCE_EventHandler EventHandlerDCE;
        #endregion

        #region Center Trigger
        /// <summary>
        /// This event is needed to receive the central trigger status (one event for RELEASED and another for PULLED).
        /// </summary>
        [Obsolete("You shouldn't use this EventHandler anymore. Use the ReaderEvent instead")]
        public event CenterTrigger_EventHandler EventHandlerCenterTrigger;
        #endregion

        #region Radio
        [Obsolete("You shouldn't use this EventHandler anymore. Use the ReaderEvent instead")]
        public event Radio_EventHandler EventHandlerRadio;
        #endregion

        #region GPIO
        [Obsolete("You shouldn't use this EventHandler anymore. Use the ReaderEvent instead")]
        public event GPIO_EventHandler EventHandlerGPIO;
        #endregion

        #region Tag
        [Obsolete("You shouldn't use this EventHandler anymore. Use the ReaderEvent instead")]
        public event Tag_EventHandler EventHandlerTag;
        #endregion

        #region Overflow
        /// <summary>
        /// fireAsyncEvent never raises this event.
        /// </summary>
        [Obsolete("You shouldn't use the EventHandlerOverflow anymore.")]
        public event Overflow_EventHandler EventHandlerOverflow;
        #endregion

        #endregion // Deprecated Events

        /// <summary>
        /// Raised first for every event type, before any of the obsolete per-type handlers.
        /// </summary>
        public event BasicEvent ReaderEvent;
    }
}
//-------------------------
// $History$
//-------------------------
