using System;
using SYDENOR.Code.Extension;

namespace SYDENOR.Interop.RPC.Shared
{
    /// <summary>
    /// Names the two forms a Guid array can take. JArray is 0, so it is the default value of an
    /// unset field of this type.
    /// </summary>
    public enum GuidArrayRepresenation
    {
        JArray,
        Base64
    }

    /// <summary>Identifies a <see cref="Guid" /> in a call</summary>
    public enum GuidIndex : byte
    {
        /// <summary>instance that</summary>
        CallerID = 0x00,

        /// <summary>instance sends a RPC message</summary>
        CalleeID,

        /// <summary>to a Callee of particular type</summary>
        CallerTypeID,

        /// <summary>so that it</summary>
        CalleeTypeID,

        /// <summary>can address a RPC method</summary>
        MethodID,

        /// <summary>so it is able to match a message</summary>
        MessageID
    }
}
