/*
 * Exception that pairs its message with a caller-supplied integer code, which the constructor
 * stores in the public hResult field.
 */
namespace Intermec.DataCollection {
    using System;

    public class SymbologyException : Exception {
        public int hResult;

        public SymbologyException(int hResult, string Message) : base(Message) {
            this.hResult = hResult;
        }
    }
}
