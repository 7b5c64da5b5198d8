namespace SYDENOR.Code.Extension.WinAPI
{
    /// <summary> Whether a handler of a window message has claimed it. </summary>
    public enum ClaimType
    {
        /// <summary>
        /// Unclaimed is the default value, zero.
        /// </summary>
        Unclaimed,
        Claimed
    }
}
