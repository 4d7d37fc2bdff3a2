namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// Called when the center trigger button has been pulsed.
    /// </summary>
    public delegate void CenterTrigger_EventHandlerAdv(object sender, EVTADV_CenterTrigger_EventArgs EvtArgs);
}
