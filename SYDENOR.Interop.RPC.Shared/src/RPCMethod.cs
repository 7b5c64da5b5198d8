using System;
using System.Runtime.InteropServices;
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.Attribute;

namespace SYDENOR.Interop.RPC.Shared
{
    /// <summary>
    /// At most one per method or event, and inherited by overriding members.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Event, AllowMultiple = false, Inherited = true)]
    [Guid("DEF1095B-EDD6-47C9-BBE1-1AA7B5AD3CF9")]
    public class RPCMethod : Attribute
    {
        /// <summary>The guid that identifies this very method</summary>
        /// <param name="guid">
        ///     <see cref="Guid" />
        /// </param>
        public RPCMethod(string guid)
            : this(new Guid(guid))
        {}

        /// <summary>The guid that identifies this very method</summary>
        /// <param name="guid">
        ///     <see cref="Guid" />
        /// </param>
        public RPCMethod(Guid guid)
        {
            // The string constructor throws for a null or malformed guid. That happens when
            // reflection instantiates the attribute.
            GUID = guid;
        }

        public Guid GUID { get; private set; }
    }
}
