/*
 * Wraps a generated method so code can be appended to its body in a chain. Every Add overload and
 * + operator ends in AddImplementation, which adds the item to the method directly when it
 * supports inline declarations, or to its implementation section otherwise. Plain strings are
 * first wrapped in an anonymous body. Each call returns the same helper.
 */
using System.Collections.Generic;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Methods;
using JetBrains.Annotations;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Backend
{
    public class BodyHelper
    {
        readonly IGenMethod _method;

        public BodyHelper(IGenMethod method)
        {
            _method = method;
        }

        [StringFormatMethod("format")]
        public BodyHelper Add(string format, params object[] parameters)
        {
            // The format is applied at once, and the single resulting line goes through the
            // multi-line + operator.
            return this + new GenAnonBody(new[] { string.Format(format, parameters) });
        }

        public BodyHelper Add(IGenMultiLine obj)
        {
            AddImplementation(obj);
            return this;
        }

        public BodyHelper Add(IEnumerable<IGenMultiLine> objs)
        {
            foreach (var obj in objs)
            {
                Add(obj);
            }
            return this;
        }

        private void AddImplementation(IGenMultiLine obj)
        {
            // The routing depends only on the method's flag, so all items added through one helper
            // go to the same target.
            if (_method.SupportsInlineDeclarations)
            {
                _method.Add(obj);
            }
            else
            {
                _method[GenSectionKind.Implementation].Add(obj);
            }
        }

        public static BodyHelper operator +(BodyHelper @this, string @string)
        {
            return @this + new GenAnonBody(new[] { @string });
        }

        public static BodyHelper operator +(BodyHelper @this, IGenMultiLine obj)
        {
            return @this.Add(obj);
        }

        public static BodyHelper operator +(BodyHelper @this, IEnumerable<string> strings)
        {
            return @this + new GenAnonBody(strings);
        }

        public static BodyHelper operator +(BodyHelper @this, IEnumerable<IGenMultiLine> objs)
        {
            return @this.Add(objs);
        }
    }
}
