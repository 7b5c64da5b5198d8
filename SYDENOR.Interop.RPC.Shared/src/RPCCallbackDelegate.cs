/*
 * Declares the signature for callbacks that receive a sender and an exception.
 */
using System;

namespace SYDENOR.Interop.RPC.Shared
{
    public delegate void ErrorHandler(object sender, Exception excetpion);
}
