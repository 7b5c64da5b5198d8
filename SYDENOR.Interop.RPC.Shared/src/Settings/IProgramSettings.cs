/*
 * Program settings contract: profiles keyed by Guid, a design-time loading flag, and reading,
 * writing and closing.
 */
using System;
using System.Collections.Generic;

namespace SYDENOR.Interop.RPC.Shared.Settings
{
    public interface IProgramSettings
    {
        IDictionary<Guid, Profile> Profiles { get; }
        bool LoadAtDesignTime { get; set; }

        void ReadSettings();
        void WriteSettings();
        void Close();
    }
}
