namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// Called when Radio events occur.
    /// </summary>
    public delegate void Radio_EventHandlerAdv(object sender, EVTADV_Radio_EventArgs EvtArgs);
}
