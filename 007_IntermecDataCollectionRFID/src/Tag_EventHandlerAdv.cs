namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// Called when a Tag occurs.
    /// </summary>
    public delegate void Tag_EventHandlerAdv(object sender, EVTADV_Tag_EventArgs EvtArgs);
}
