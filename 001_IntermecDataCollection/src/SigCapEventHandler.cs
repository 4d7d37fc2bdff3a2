/*
 * Declares two event handler delegate types, one taking CaptureEventArgs and the other
 * DirectionEventArgs.
 */
using Intermec.DataCollection;

namespace Intermec.DataCollection
{
    public delegate void Sigcap2CaptureEventHandler(object sender, CaptureEventArgs CaptureEventArgs);
    public delegate void Sigcap2DirectionEventHandler(object sender, DirectionEventArgs DirectionEventArgs);
}
