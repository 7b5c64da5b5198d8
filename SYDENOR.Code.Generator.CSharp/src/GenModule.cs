/*
 * C# source module whose file name ends in ".g.cs" and whose line comments start with "//".
 * ModuleGenerators.Generate lets a delegate fill the module and then writes it.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.CSharp
{
    public class GenModule : BaseModule
    {
        public GenModule(string id, string company)
            : base(id, ".g.cs", company) { }

        /// <summary>
        /// Members are not copied here; the clone gets only its identifier and company.
        /// </summary>
        protected override void InternalCloneMembers(IGenMultiLine clone) { }

        protected override IGenMultiLine InternalClone()
        {
            return new GenModule(Identifier, Company);
        }

        protected override string LineCommentPrefix
        {
            get { return "//"; }
        }
    }

    public static class ModuleGenerators
    {
        public delegate void Generator(GenModule module);

        public static void Generate(this GenModule module, Generator generator)
        {
            generator(module);
            // Writing runs after the generator returns, so everything it added is included in the
            // output.
            module.Write();
        }
    }
}
