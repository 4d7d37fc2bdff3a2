/*
 * Exception that carries a numeric result code from a failing call alongside its message.
 */
namespace Intermec.DataCollection
{
    using System;

    // Catches SDK exceptions
    public class SymbologyException : System.Exception
    {
        /// <summary>
        /// Public, so handlers can read the code that the constructor stores.
        /// </summary>
        public int hResult;

        // Constructor for SymbologyException
        public SymbologyException(int hResult, string Message) : base(Message)
        {
            this.hResult = hResult;
        }
    }
}
