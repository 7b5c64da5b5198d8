/*
 * Tests finding IFlavoured implementations by namespace: a class named Implementation in a
 * namespace named after an enum value is that value's implementation. Values without such a
 * namespace, such as Bitter, yield none.
 */
using System.Linq;
using SYDENOR.Code.Extension.EnumHelper;
using Xunit;

namespace SYDENOR.Tests.P001_Core
{
    public enum Flavour
    {
        Sweet,
        Sour,
        /// <summary>
        /// Tart has Sour's value, so it resolves to Sour's implementation and is not listed
        /// separately.
        /// </summary>
        Tart = Sour,
        Bitter,
    }

    public interface IFlavoured : IExtensibleEnum<Flavour>
    {
    }

    public abstract class FlavouredBase : IFlavoured
    {
        protected FlavouredBase(Flavour flavour)
        {
            InitializedFrom = flavour;
        }

        public Flavour InitializedFrom { get; private set; }

        public abstract bool IsCachable { get; }
    }

    public class ExtensibleEnumTests
    {
        [Fact]
        public void ImplementationsAreFoundByTheirNamespace()
        {
            // Sweet, whose IsCachable is true, must give the same object on every lookup; Sour,
            // whose IsCachable is false, must give a new one each time.
            Assert.Equal(new[] { Flavour.Sweet, Flavour.Sour },
                         IExtensibleEnumEx<Flavour, IFlavoured>.EnumerateImplementations().Select(i => i.InitializedFrom).ToArray());

            IFlavoured first, second;
            Assert.True(IExtensibleEnumEx<Flavour, IFlavoured>.TryGetImplementation(Flavour.Sweet, out first));
            Assert.True(IExtensibleEnumEx<Flavour, IFlavoured>.TryGetImplementation(Flavour.Sweet, out second));
            Assert.Same(first, second);

            Assert.True(IExtensibleEnumEx<Flavour, IFlavoured>.TryGetImplementation(Flavour.Tart, out first));
            Assert.True(IExtensibleEnumEx<Flavour, IFlavoured>.TryGetImplementation(Flavour.Sour, out second));
            Assert.IsType<Sour.Implementation>(first);
            Assert.NotSame(first, second);

            Assert.False(IExtensibleEnumEx<Flavour, IFlavoured>.TryGetImplementation(Flavour.Bitter, out first));
        }
    }
}

namespace SYDENOR.Tests.P001_Core.Sweet
{
    internal class Implementation : FlavouredBase
    {
        /// <summary>
        /// Takes the enum value as an argument, while Sour's constructor is private and
        /// parameterless; the lookup must handle both.
        /// </summary>
        internal Implementation(Flavour flavour) : base(flavour)
        {
        }

        public override bool IsCachable { get { return true; } }
    }
}

namespace SYDENOR.Tests.P001_Core.Sour
{
    internal class Implementation : FlavouredBase
    {
        private Implementation() : base(Flavour.Sour)
        {
        }

        public override bool IsCachable { get { return false; } }
    }
}
