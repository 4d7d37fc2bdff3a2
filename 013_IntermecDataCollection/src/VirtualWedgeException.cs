/*
 * Carries a result code with its message; VirtualWedge throws it on negative results, or -1 for a
 * null preamble or postamble.
 */
namespace Intermec.DataCollection
{
    using System;

    // Catches VW10X exceptions
    public class VirtualWedgeException : System.Exception
    {
        public int hResult;

        // Constructor for VirtualWedgeException
        public VirtualWedgeException(int hResult, string Message) : base(Message)
        {
            this.hResult = hResult;
        }
    }
}
