/*
 * Contract of a component linked to the dispatcher: a fixed instance ID, registration, a
 * design-time flag, and waits keyed by a call's message ID.
 */
using System;
using System.ComponentModel;
using SYDENOR.Interop.RPC.Shared.Infrastructure;

namespace SYDENOR.Interop.RPC.Shared
{
    /// <summary>A connection between an instance and the dispatcher</summary>
    public interface IRPCComponent : ISupportInitialize
    {
        Guid InstanceID { get; }

        void Register();
        bool IsRegistered { get; }

        [Browsable(false), DefaultValue(false)]
        bool IsDesigning { get; }

        bool SomeoneIsWaiting(Guid[] guids);
        WaitData RegisterWaitForMessage(Guid[] guids);
    }
}
