namespace Intermec.DataCollection.RFID
{
	/// <summary>
	/// Called when the status of the DCE changes. 
	/// </summary>
	public delegate void DCE_EventHandlerAdv(object sender, EVTADV_DCE_EventArgs EvtArgs);
}
