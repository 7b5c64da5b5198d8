/*
 * Generated attribute line that holds the attribute type and its parameters as pairs of strings.
 */
using System;
using System.Collections.Generic;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.Members {
    public class BaseAttribute : BaseLine, IGenAttribute {
        public ITypeTuple AttributeType { get; private set; }
        public IList<Tuple<string, string>> Parameters { get; private set; }

        /// <summary>
        /// Passes indent -1 to BaseLine, and the params array becomes Parameters, a fixed-size list
        /// that rejects Add.
        /// </summary>
        protected BaseAttribute(ITypeTuple type, string content, string eol, params Tuple<string, string>[] parameters) : base(-1, content, eol) {
            Parameters = parameters;
            AttributeType = type;
        }
    }
}
