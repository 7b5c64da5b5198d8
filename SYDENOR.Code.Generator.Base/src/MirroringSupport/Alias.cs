/*
 * Per-language alias record that names the unit, file, assembly and directory of a type, along
 * with a string dictionary of extra values. Cloning and text output both go through helpers from
 * the extension library.
 */
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.Infrastructure;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    public class Alias : IAlias
    {
        #region IAlias Members

        public String Unit { get; set; }
        public String Name { get; set; }
        public String File { get; set; }
        public String Assembly { get; set; }
        public String Directory { get; set; }
        public IDictionary<string, string> Extension { get; set; }
        #endregion

        #region IDeepCloneable<IAlias> Members

        [Pure]
        public IAlias DeepCloneOp()
        {
            // The clone is built by the PropertyCopy extension, with Alias and String as its type
            // arguments.
            return this.PropertyCopy<Alias, String>();
        }

        /// <summary>
        /// Returns a fixed false for every instance.
        /// </summary>
        public Boolean DeepCloneImmutable
        {
            get { return false; }
        }

        #endregion

        #region Object's Members

        public override string ToString()
        {
            // The text form comes from the JSON helper and not from the default type name.
            return JSON.ToJSON(this);
        }

        #endregion
    }
}
