/*
 * A regex item that matches text as a whole word by wrapping it in \b boundaries unless verbatim
 * is set, and reports that it cannot be quantified directly.
 */
namespace SYDENOR.Code.Extension.ExReg
{
    public class Word : RegexItem
    {
        public Word(string text, bool verbatim = false)
            : base(verbatim ? text : @"\b" + text + @"\b")
        {

        }

        public override bool CanBeQuantifiedDirectly
        {
            get { return false; }
        }
    }

}
