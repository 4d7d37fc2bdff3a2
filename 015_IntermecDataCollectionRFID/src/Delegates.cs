// ------------------------------------------------------------------------
//      Errors and Events delegates
// ------------------------------------------------------------------------

namespace Intermec.DataCollection.RFID
{

/// <summary>
/// Event handler for EVT_Overflow_EventHandler event
/// </summary>
/// <param name="sender">Object that errored</param>
/// <param name="EvtArgs">Event arguments</param>
[System.Obsolete]
public delegate void Overflow_EventHandler(object sender, Intermec.DataCollection.RFID.EVT_Overflow_EventArgs EvtArgs);

}// namespace
