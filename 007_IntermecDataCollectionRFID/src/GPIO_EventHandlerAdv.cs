/*
 * Defines the handler signature for GPIO events, receiving the sender and EVTADV_GPIO_EventArgs.
 */
namespace Intermec.DataCollection.RFID
{
    public delegate void GPIO_EventHandlerAdv(object sender, EVTADV_GPIO_EventArgs EvtArgs);
}
