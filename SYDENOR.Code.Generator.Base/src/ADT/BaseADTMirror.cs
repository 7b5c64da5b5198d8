/*
 * An abstract mirror for a type whose members are named, typed fields held as NameTypePair
 * entries. It prints those fields in the shared debug declaration format and copies them into a
 * clone when the type is duplicated.
 */
using System;
using System.IO;

using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Extension.ObjectHelper;

using SYDENOR.Code.Generator.Base.Helper;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.MirroringSupport;



namespace SYDENOR.Code.Generator.Base.ADT
{
    public abstract class BaseADTMirror : BaseMirror<NameTypePair>, IADTMirror
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseADTMirror"/> class.
        /// </summary>
        /// <param name="name">The name of the new type.</param>
        protected BaseADTMirror(string name) : base(name) { }



        public override void WriteDeclaration(TextWriter writer, int depth = 1)
        {
            // Each field is rendered as "- name: type", so a field ("Count", "Integer") prints as
            // "- Count: Integer". The base writer indents each rendered field by three spaces.
            WriteDeclaration(writer, field => string.Format("- {0}: {1}", field.Item1, field.Item2), depth);
        }


        protected override void CopyMembers(IUserDefinedType clone)
        {
            IADTMirror mirror;
            // A clone that is not an IADTMirror has no field list to fill, so the copy is refused
            // rather than producing a type without fields.
            if (!clone.IsAs(out mirror)) { throw new ArgumentOutOfRangeException("clone", clone, "Cannot cast to " + typeof(IADTMirror)); }
            
            foreach(NameTypePair field in Members)
            { mirror.Members.Add(field.Copy()); }
        }

    }
}
