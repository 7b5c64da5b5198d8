/*
 * Class mirror that only adds a copy factory to the shared abstract-data-type mirror base, which
 * supplies every other behaviour.
 */
using SYDENOR.Code.Extension;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using System;
using System.Diagnostics.Contracts;

namespace SYDENOR.Code.Generator.Base.Classes
{
    public class ClassMirror : BaseADTMirror, IClassMirror
    {
        public ClassMirror(String name) : base(name) { }

        [Pure]
        protected override IUserDefinedType CreateCopyInstance()
        {
            // The new instance receives only the name; no other state is copied in this method.
            Contract.Ensures(Contract.Result<IUserDefinedType>() != null);

            return new ClassMirror(Name);
        }
    }
}
