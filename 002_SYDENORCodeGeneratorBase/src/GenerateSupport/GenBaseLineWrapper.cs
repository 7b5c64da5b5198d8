using System.Collections.Generic;

namespace SYDENOR.Code.Generator.Base.GenerateSupport
{
	public class GenBaseLineWrapper : BaseMultiLine
	{
        public GenBaseLineWrapper(IGenLine line) 
            : base(null, false)
		{
            Line = line;
		}


        public override IEnumerable<IGenLine> Lines(int indent)
        {
            Line.Indent = indent;
            yield return Replace(Line);
        }


        public IGenLine Line { get; set; }



        public override string ToString()
        {
            return Line.ToString();
        }
    }
}
