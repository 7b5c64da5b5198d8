using System;                      // DateTime, ArgumentNullException
using System.Collections.Generic;  // IList<>
using System.IO;                   // TextWriter

using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Extension.StringHelper;


namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    public abstract class BaseMirror<TMember> : UserDefinedType, IMirror<TMember>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseMirror{TMember}"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        protected BaseMirror(string name)
        {
            // The name is stored after DelphiToDotNetName converts it, so Name can differ from the
            // argument.
            base.Name = name.DelphiToDotNetName();
            Members = new List<TMember>();
        }


        public IList<TMember> Members { get; private set; }

        /// <summary>
        /// Worked out from the runtime type on every call, so each subclass gets its own prefix.
        /// </summary>
        public string TypePrefix
        {
            get { return BaseMirror.GetSpecificTypeNamePart(GetType()); }
        }

        public abstract void WriteDeclaration(TextWriter writer, int depth = 1);


        /// <summary>
        /// Consists the <see cref="Name"/>.
        /// </summary>
        /// <returns></returns>
        public override string ToString() { return Name; }



        void WriteAliases(TextWriter writer, int depth)
        {
            if (writer == null) { throw new ArgumentNullException("writer"); }

            string spos = " ".Repeat(depth);
            foreach (var pair in Aliases)
            {
                // Alias properties go three spaces deeper than their alias header.
                writer.WriteLine("{0}- Alias {1}:", spos, pair.Key);
                foreach (var propertyPair in pair.Value.PropertyPairs())
                {
                    writer.WriteLine("{0}   {1}: {2}", spos, propertyPair.Key, propertyPair.Value);
                }
            }
        }

        /// <summary>
        /// Writes custom declaration for nice debug output.
        /// </summary>
        /// <param name="depth">The offset from the begining of the line where the declaration starts with braces.</param>
        /// <param name="writer">The writer to write to.</param>
        protected void WriteDeclaration(TextWriter writer, Func<TMember, string> memberWriter, int depth)
        {
            if (writer == null) { throw new ArgumentNullException("writer"); }
            string spos = " ".Repeat(depth);

            writer.WriteLine("{0}{1}:", spos, BaseMirror.DefineTypeName(TypePrefix));
            writer.WriteLine("{0} {1}:", spos, Name);
            WriteAliases(writer, depth + 2);
            foreach (TMember member in Members)
            { writer.WriteLine("   " + memberWriter(member)); }
            writer.WriteLine();
        }

    }
}
