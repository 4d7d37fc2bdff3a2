// ------------------------------------------------------------------------
//      Delegates for basic RFID reader events
// ------------------------------------------------------------------------
using Intermec.DataCollection.RFID;

namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// Event handler for the Retail Basic RFID Reader's events.
    /// </summary>
    /// <param name="sender">RFID Reader object sent this event.</param>
    /// <param name="BasicEvtArgs">Parameter object for this event.</param>
    public delegate void BasicEvent(object sender, BasicReaderEventArgs BasicEvtArgs);

    /// <summary>
    /// Event handler for the Retail Basic RFID Reader's tag events.
    /// </summary>
    /// <param name="sender">RFID Reader object sent this event.</param>
    /// <param name="Tag_EvtArgs">Parameter object for this event.</param>
    public delegate void Tag_EventHandler(object sender, EVT_Tag_EventArgs Tag_EvtArgs);

    /// <summary>
    /// Event handler for the Retail Basic RFID Reader's radio events.
    /// </summary>
    /// <param name="sender">RFID Reader object sent this event.</param>
    /// <param name="Radio_EvtArgs">Parameter object for this event.</param>
    public delegate void Radio_EventHandler(object sender, EVT_Radio_EventArgs Radio_EvtArgs);

    /// <summary>
    /// Event handler for the Retail Basic RFID Reader's GPIO events.
    /// </summary>
    /// <param name="sender">RFID Reader object sent this event.</param>
    /// <param name="GPIO_EvtArgs">Parameter object for this event.</param>
    public delegate void GPIO_EventHandler(object sender, EVT_GPIO_EventArgs GPIO_EvtArgs);

    /// <summary>
    /// Event handler for the Retail Basic RFID Reader's DCE events.
    /// </summary>
    /// <param name="sender">RFID Reader object sent this event.</param>
    /// <param name="DCE_EvtArgs">Parameter object for this event.</param>
    public delegate void DCE_EventHandler(object sender, EVT_DCE_EventArgs DCE_EvtArgs);

    /// <summary>
    /// Event handler for the reader's center trigger events.
    /// </summary>
    public delegate void CenterTrigger_EventHandler(object sender, EVT_CenterTrigger_EventArgs CenterTrigger_EvtArgs);
}// namespace
