/*
 * Declares a typed deep-copy operation plus an immutability flag.
 */
namespace SYDENOR.Code.Extension.ObjectHelper
{
    public interface IDeepCloneable<T>
    {
        T DeepCloneOp();

        bool DeepCloneImmutable { get; }
    }
}
