namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// Callback delegate for the message based event model, called when a reader event is triggered
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void MessageDispatchEventHandler(object sender, MessageDispatchEventArgs e);
}
