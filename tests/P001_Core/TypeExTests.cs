/*
 * Tests GetDefaultImplementation, which is expected to read the appSettings key
 * defaultImplementation: plus the interface's full name, holding an assembly-qualified type name.
 * A separate AppDomain with its own config file supplies that key. The MarshalByRefObject probe
 * runs the lookup inside that domain and returns only the greeting string.
 */
using System;
using System.IO;
using SYDENOR.Code.Extension.TypeHelper;
using Xunit;

namespace SYDENOR.Tests.P001_Core
{
    public interface IGreeter
    {
        string Greet();
    }

    public interface IPoliteGreeter : IGreeter
    {
    }

    public class Greeter : IGreeter
    {
        public string Greet() { return "hello"; }
    }

    public class DefaultImplementationProbe : MarshalByRefObject
    {
        public string Probe()
        {
            var greeter = typeof(IGreeter).GetDefaultImplementation<IGreeter>();
            return greeter == null ? null : greeter.Greet();
        }
    }

    public class TypeExTests
    {
        [Fact]
        public void DefaultImplementationComesFromTheAppConfig()
        {
            string config = Path.GetTempFileName();
            AppDomain domain = null;
            try
            {
                File.WriteAllText(config, string.Format(
                    "<configuration><appSettings><add key=\"defaultImplementation:{0}\" value=\"{1}\" /></appSettings></configuration>",
                    typeof(IGreeter).FullName, typeof(Greeter).AssemblyQualifiedName));
                // A new domain is needed because a domain's configuration file is set when the
                // domain is created; the shared base directory lets the test assembly load there.
                domain = AppDomain.CreateDomain("p001-config", null, new AppDomainSetup
                {
                    ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                    ConfigurationFile = config,
                });
                var probe = (DefaultImplementationProbe)domain.CreateInstanceAndUnwrap(
                    typeof(DefaultImplementationProbe).Assembly.FullName, typeof(DefaultImplementationProbe).FullName);
                Assert.Equal("hello", probe.Probe());

                // not configured here: the factory decides
                Assert.Null(new DefaultImplementationProbe().Probe());
                // With no key configured in this domain, the factory argument supplies the
                // instance.
                Assert.IsType<Greeter>(typeof(IGreeter).GetDefaultImplementation<IGreeter>(false, () => new Greeter()));
            }
            finally
            {
                // Unloaded only if creation succeeded, and before the config file is deleted.
                if (domain != null)
                    AppDomain.Unload(domain);
                File.Delete(config);
            }
        }

        [Fact]
        public void DefaultImplementationMayBeTypedAsABaseInterface()
        {
            // The result type may be a base interface of the looked-up type, giving null when
            // nothing is configured; a derived interface is rejected with ArgumentException.
            Assert.Null(typeof(IPoliteGreeter).GetDefaultImplementation<IGreeter>());
            Assert.Throws<ArgumentException>(() => typeof(IGreeter).GetDefaultImplementation<IPoliteGreeter>());
        }
    }
}
