namespace Intermec.DataCollection.RFID
{
    /// <summary>
    /// MessageDispatchEventHandler delegate
    /// </summary>
    public delegate void MessageDispatchEventHandler(object sender, MessageDispatchEventArgs e);
}
