/*
 * Lists the RPC entry points of a type by reflection, pairing each public member that has an
 * RPCMethod attribute with that attribute's GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SYDENOR.Interop.RPC.Shared.IPC
{
    public static class RPCMethodReflectionEx
    {
        /// <summary>The members of <paramref name="ifaceType" /> marked <see cref="RPCMethod" />, by their guid</summary>
        public static IEnumerable<KeyValuePair<Guid, MemberInfo>> GetRPCMethods(this Type ifaceType)
        {
            // The attribute lookup includes inherited attributes; members without one are skipped,
            // and duplicate GUIDs are not merged.
            return from member in ifaceType.GetMembers()
                let attribute = (RPCMethod) Attribute.GetCustomAttribute(member, typeof (RPCMethod), true)
                where attribute != null
                select new KeyValuePair<Guid, MemberInfo>(attribute.GUID, member);
        }
    }
}
