/*
 * Describes one method parameter by its type tuple, name, passing mode and optional default value.
 * All four are set once in the constructor. Mirrored and UserDefined are read through Type.
 */
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.Methods
{
    public class ParameterTuple : IParameterTuple
    {
        /// <summary>
        /// The mirror is turned into a type tuple relative to userDefinedType, and a null mirror
        /// yields a null Type.
        /// </summary>
        public ParameterTuple(IGenTypeMirror genTypeMirror, string name, GenPassMode genPassMode, IUserDefinedType userDefinedType, object defaultValue = null)
            : this(genTypeMirror == null ? null : genTypeMirror.ToTypeTuple(userDefinedType), name, genPassMode, defaultValue)
        {}

        public ParameterTuple(ITypeTuple typeTuple, string name, GenPassMode genPassMode = GenPassMode.Default, object defaultValue = null)
        {
            Type = typeTuple;
            Name = name;
            PassMode = genPassMode;
            DefaultValue = defaultValue;
        }

        public ITypeTuple Type { get; private set; }
        public string Name { get; private set; }
        public GenPassMode PassMode { get; private set; }
        public object DefaultValue { get; private set; }


        public IGenTypeMirror Mirrored
        {
            get { return Type.Mirrored; }
        }

        public IUserDefinedType UserDefined
        {
            get { return Type.UserDefined; }
        }



        #region Object interface

        public override string ToString()
        {
            // The output joins name, type and pass mode. A parameter "count" with default mode
            // gives "count, <type text>, Default".
            return string.Join(", ", Name, Type, PassMode);
        }

        #endregion Object interface

        /// <summary>
        /// The type tuple goes through CopyIfNotNull, while Name, PassMode and DefaultValue are
        /// passed into the new tuple unchanged.
        /// </summary>
        public IParameterTuple DeepCloneOp()
        {
            return new ParameterTuple(Type.CopyIfNotNull(), Name, PassMode, DefaultValue);
        }

        public bool DeepCloneImmutable
        {
            // Unlike NameTypePair, which returns itself when cloned, this reports that a clone is
            // a separate object.
            get { return false; }
        }
    }
}
