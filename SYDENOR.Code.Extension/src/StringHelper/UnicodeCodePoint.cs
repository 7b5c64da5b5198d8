namespace SYDENOR.Code.Extension.StringHelper
{
    public struct UnicodeCodePoint
    {
        public UnicodeCodePoint(int value) { Value = value; }

        /// <summary>
        /// Any int is kept unchecked. ToString throws through ConvertFromUtf32 for values above
        /// 0x10FFFF.
        /// </summary>
        public int Value { get; }

        // a lone surrogate stays the single UTF-16 unit it was:
        public override string ToString() { return Value <= char.MaxValue ? ((char)Value).ToString() : char.ConvertFromUtf32(Value); }
    }
}
