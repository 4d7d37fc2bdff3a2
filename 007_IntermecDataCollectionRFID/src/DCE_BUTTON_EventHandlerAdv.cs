namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// Called when hardware button pushed.
    /// </summary>
    public delegate void DCE_BUTTON_EventHandlerAdv(object sender, EVTADV_RFIDButton_EventArgs EvtArgs);
}
