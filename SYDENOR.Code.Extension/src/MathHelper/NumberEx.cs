namespace SYDENOR.Code.Extension.MathHelper
{
    public static class NumberEx
    {
        /// <returns>null when there is no value or it does not fit into an int</returns>
        public static int? TryToInt32(this long? @this)
        {
            // Values out of int range give null instead of wrapping; 3000000000 gives null.
            if (@this == null || @this < int.MinValue || @this > int.MaxValue)
                return null;
            return (int)@this.Value;
        }
    }
}
