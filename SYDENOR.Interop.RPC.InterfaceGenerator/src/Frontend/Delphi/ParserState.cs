/*
 * Holds the mutable state of a parser: one value slot per ParserStateType, string-keyed
 * invariants, and the current state together with the one before it. A copy shares the invariants
 * dictionary with its source, so writes to invariants are seen by both, while only states marked
 * Copyable are carried over into a fresh slot table.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Extension.EnumHelper;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Data.Yaml;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;
using SYDENOR.Interop.RPC.Shared;
using Action = System.Action;
using JsonSerializerSettings = Newtonsoft.Json.JsonSerializerSettings;

#pragma warning disable 1591

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Frontend.Delphi
{
    internal class ParserState
    {
        private readonly IDictionary<ParserStateType, object> _stateData;
        private readonly IDictionary<string, object> _invariants;
        private ParserStateType _state;

        public ParserState()
        :this(default(ParserState))
        {}

        public ParserState(ParserState toBeCopied)
        {
            var copy = toBeCopied != null;

            _stateData = new Dictionary<ParserStateType, object>(10);

            if (copy)
            {
                _invariants = toBeCopied._invariants;

                foreach (var copyable in CopyableStates)
                {
                    // Reading through the indexer with no creator stores null in the source for
                    // any copyable state it lacks, so the source's ContainsKey reports true for it
                    // afterwards.
                    _stateData[copyable] = toBeCopied[copyable];
                }
            }
            else
            {
                _invariants = new Dictionary<string, object>();
            }


            // If NotFound equals the enum's default value, the setter returns early and
            // PreviousState keeps its default.
            State = ParserStateType.NotFound;
        }

        public override string ToString()
        {
            return this.ToJSON(Formatting.None);
        }

        private static readonly IEnumerable<ParserStateType> CopyableStates =
            EnumEx.GetMarkedEnumValues<ParserStateType>(typeof(CopyableAttribute));

        public object Current
        {
            get { return this[State]; }
            set { this[State] = value; }
        }

        public object this[ParserStateType state]
        {
            get { return this[state, null]; }
            set { _stateData[state] = value; }
        }

        public object this[ParserStateType state,[CanBeNull] Func<ParserStateType,object> creator]
        {
            get { return GetValue(_stateData, state, creator); }
        }

        public object this[[NotNull] string invariant]
        {
            get { return this[invariant, null]; }
            set { _invariants[invariant] = value; }
        }


        public object this[[NotNull] string invariant,[CanBeNull] Func<string,object> creator]
        {
            get { return GetValue(_invariants, invariant, creator); }
        }

        private static object GetValue<TKey>(IDictionary<TKey,object> dictionary, TKey key,  Func<TKey, object> creator)
        {
            object value;

            // A missing or null entry is replaced by the creator's result, null included; e.g.
            // this[state, s => new List<string>()] creates the list on first read and returns that
            // same list later.
            if (!dictionary.TryGetValue(key, out value) || value == null)
            {
                value = creator != null ? creator(key) : null;
                dictionary[key] = value;
            }
                

            return value;
        }

        public ParserStateType PreviousState { get; private set; }

        public ParserStateType State
        {
            get { return _state; }
            set
            {
                // Setting the same state again is ignored, so PreviousState only moves on a real
                // change.
                if (value == _state)
                    return;

                this.PreviousState = _state;
                _state = value;
            }
        }

        internal void RestorePrevious()
        {
            // Swaps rather than pops: after NotFound to A to B, one call gives State A with
            // Previous B, and a second call returns to B.
            this.State = this.PreviousState;
        }

        public bool ContainsKey(ParserStateType stateType)
        {
            return _stateData.ContainsKey(stateType);
        }
    }
}
