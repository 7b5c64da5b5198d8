/*
 * Event member rendered as a bodiless method declaration. It uses the Event mode flag, plus Public
 * when requested, and a null parameter array, so GenMethod prints no parameter list.
 */
using System;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.CSharp
{
    public class GenEventDecl : GenMethod
    {
        public GenEventDecl(string name, ITypeTuple delegateType, bool isPublic)
            : base(name, delegateType, (isPublic ? GenMemberMode.Public : default(GenMemberMode)) | GenMemberMode.Event, null)
        {
            InterfaceMethod = true;
        }

        protected override IGenMultiLine InternalClone()
        {
            throw new NotImplementedException();
        }

        protected override IGenLine BlockEnd(int indent)
        {
            // An empty line replaces the closing brace, since the declaration already ends in ";".
            return BaseLine.EmptyNewline;
        }
    }
}
