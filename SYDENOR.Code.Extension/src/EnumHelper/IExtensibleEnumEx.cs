using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SYDENOR.Code.Extension.EnumHelper
{
    /// <summary>
    ///   Finds the implementations of <typeparamref name="TImplementation"/> by convention: every concrete type in the
    ///   assembly of <typeparamref name="TImplementation"/> whose namespace ends with a name of a
    ///   <typeparamref name="TEnum"/> member implements that member. It is created through a constructor taking the
    ///   enum value, or else its parameterless constructor (public or not).
    /// </summary>
    public static class IExtensibleEnumEx<TEnum, TImplementation>
        where TEnum : struct
        where TImplementation : IExtensibleEnum<TEnum>
    {
        /// <summary>
        /// The assembly scan runs once per closed generic pair, on first use. Lazy makes that first
        /// run thread safe.
        /// </summary>
        private static readonly Lazy<KeyValuePair<TEnum, Type>[]> Implementations =
            new Lazy<KeyValuePair<TEnum, Type>[]>(FindImplementations);

        /// <summary>
        /// Only instances reporting IsCachable are stored. All others are built anew on every
        /// request.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, TImplementation> Cache =
            new ConcurrentDictionary<Type, TImplementation>();

        /// <summary>One instance per implementing type, in the order of the enum values.</summary>
        public static IEnumerable<TImplementation> EnumerateImplementations()
        {
            // This is deferred, so each enumeration constructs the non-cachable instances again.
            return Implementations.Value.Select(pair => Instance(pair.Value, pair.Key));
        }

        public static bool TryGetImplementation(TEnum key, out TImplementation implementation)
        {
            // Only the first type for the key is used. When several types share a key, the one
            // whose full name sorts first wins.
            foreach (var pair in Implementations.Value.Where(pair => pair.Key.Equals(key)))
            {
                implementation = Instance(pair.Value, pair.Key);
                return true;
            }
            implementation = default(TImplementation);
            return false;
        }

        private static TImplementation Instance(Type type, TEnum key)
        {
            TImplementation implementation;
            // Two threads may each construct an instance. GetOrAdd keeps whichever was stored
            // first, so all callers share it.
            if (Cache.TryGetValue(type, out implementation))
                return implementation;

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // A constructor taking TEnum, public or not, takes precedence over the parameterless
            // one.
            var withKey = type.GetConstructor(flags, null, new[] { typeof(TEnum) }, null);
            implementation = withKey != null
                ? (TImplementation)withKey.Invoke(new object[] { key })
                : (TImplementation)Activator.CreateInstance(type, true);

            return implementation.IsCachable ? Cache.GetOrAdd(type, implementation) : implementation;
        }

        private static KeyValuePair<TEnum, Type>[] FindImplementations()
        {
            Type[] types;
            try
            {
                types = typeof(TImplementation).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // A partly loadable assembly still yields the types that did load; the failed ones
                // are null in Types.
                types = e.Types.Where(type => type != null).ToArray();
            }

            // The last namespace segment must match an enum member name exactly, case included;
            // e.g. namespace X.Impl.Red maps to Red. Types without a namespace, abstract types and
            // open generic types are skipped. The results are sorted by enum value, then by full
            // name.
            return (from type in types
                    where type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters
                          && typeof(TImplementation).IsAssignableFrom(type) && type.Namespace != null
                    let segment = type.Namespace.Split('.').Last()
                    where Enum.IsDefined(typeof(TEnum), segment)
                    let key = (TEnum)Enum.Parse(typeof(TEnum), segment)
                    orderby key, type.FullName
                    select new KeyValuePair<TEnum, Type>(key, type)).ToArray();
        }
    }
}
