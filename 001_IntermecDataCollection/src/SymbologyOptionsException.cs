/*
 * Exception shaped like SymbologyException: the message goes to the base Exception and the integer
 * code to the public hResult field.
 */
namespace Intermec.DataCollection {
    using System;

    public class SymbologyOptionsException : Exception {
        public int hResult;

        public SymbologyOptionsException(int hResult, string Message) : base(Message) {
            this.hResult = hResult;
        }
    }
}
