namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// Overflow event has occurred.
    /// </summary>
    public delegate void Overflow_EventHandlerAdv(object sender, EVTADV_Overflow_EventArgs EvtArgs);
}
