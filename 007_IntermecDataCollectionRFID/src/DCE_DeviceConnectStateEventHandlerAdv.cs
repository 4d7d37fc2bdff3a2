namespace Intermec.DataCollection.RFID
{
	/// <summary> 
	/// Called when Enhanced Connection events occurs.
	/// </summary>
    public delegate void DCE_DeviceConnectStateEventHandlerAdv(object sender, EVTADV_DeviceConnectStateEventArgs EvtArgs);
}
