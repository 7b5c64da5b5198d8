/*
 * Exception that carries only a message, with no inner exception.
 */
using System;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser {
    
    class SyntaxException : Exception {
        public SyntaxException(string msg) : base(msg) { }
    }
}
