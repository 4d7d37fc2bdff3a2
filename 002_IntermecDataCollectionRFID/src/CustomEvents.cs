using System;

namespace Intermec.DataCollection.RFID
{
	/// <summary> This delegate represents the event handling method to handle
	/// EVENT_GPIO (GPIO Trigger state) events
	/// </summary>
	public delegate void GPIO_EventHandlerAdv(Object sender, EVTADV_GPIO_EventArgs EvtArgs);
	
	/// <summary> This delegate represents the event handling method to handle
	/// EVENT_TAG (Tag Received) events
	/// </summary>
	public delegate void Tag_EventHandlerAdv(System.Object sender, EVTADV_Tag_EventArgs EvtArgs);

	/// <summary> This delegate represents the event handling method to handle
	/// EVENT_RADIO (Radio Transmit Status) events 
	/// </summary>
	///
	public delegate void Radio_EventHandlerAdv(object sender, EVTADV_Radio_EventArgs EvtArgs);

	/// <summary>This delegate represents the event handling method to handle
	/// EVENT_RESET reader events.
	/// </summary>
	/// 
	public delegate void Reset_EventHandler(System.Object sender);

	/// <summary>This delegate represents the event handling method to handle
	/// EVENT_READER_CONNECTED events.
	/// </summary>
	/// 
	public delegate void ReaderConnected_EventHandler(System.Object sender);

	/// <summary> This delegate represents the event handling method to handle
	/// EVENT_BATTERY (Battery State) events.
	/// </summary>
	public delegate void Battery_EventHandler(System.Object sender, Intermec.DataCollection.RFID.Battery_EventArgs EvtArgs);

	/// <summary> This delegate represents the event handling method to handle
	/// EVENT_THERMAL (Thermal State) events.
	/// </summary>
	/// 
	public delegate void Thermal_EventHandler(System.Object sender, Intermec.DataCollection.RFID.Thermal_EventArgs EvtArgs);

	/// <summary> This delegate represents the event handling method to handle
	/// EVENT_TRIGGER, asynchronous reply to <esc>t2 Trigger Action macro.
	/// </summary>
	///
	public delegate void TriggerAction_EventHandler(Object sender, TriggerAction_EventArgs EvtArgs);
	
	/// <summary> This delegate represents the event handling method to handle
	/// EVENT_NXP_FAULT events.
	/// </summary>
	public delegate void NxpAlarm_EventHandler(System.Object sender);
	
	/// <summary> This delegate represents the event handling method to handle
	/// EVENT_ANTENNA_FAULT (Antenna Check) events.
	/// </summary>
	public delegate void AntennaFault_EventHandler(System.Object sender, AntennaFault_EventArgs EvtArgs);

	/// <summary> This delegate represents the event handling method to handle
	/// EVENT_OVERFLOW (Event Overflow) events.
	/// </summary>
	public delegate void Overflow_EventHandlerAdv(object sender, EVTADV_Overflow_EventArgs EvtArgs);

	/// <summary>This delegate represents the event handling method to handle DCE events.
	/// </summary>
	///
	public delegate void DCE_EventHandlerAdv(System.Object sender, EVTADV_DCE_EventArgs EvtArgs);

	/// <summary>This delegate represents the event handling method to handle
	/// DCE Device Connect State events.
	/// </summary>
	/// 
	public delegate void DCE_DeviceConnectStateEventHandlerAdv(System.Object sender, EVTADV_DeviceConnectStateEventArgs EvtArgs);

	/// <summary>This delegate represents the event handling method to handle
	/// DCE RFID Button events.
	/// </summary>
	public delegate void DCE_BUTTON_EventHandlerAdv(System.Object sender, Intermec.DataCollection.RFID.EVTADV_RFIDButton_EventArgs EvtArgs);

	/// <summary>This delegate represents the event handling method to the
	/// EVTADV_CenterTrigger event.
	/// </summary>
	///
	public delegate void CenterTrigger_EventHandlerAdv(System.Object sender, EVTADV_CenterTrigger_EventArgs EvtArgs);
}
