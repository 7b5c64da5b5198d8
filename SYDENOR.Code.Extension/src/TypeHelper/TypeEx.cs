/*
 * Type-inspection helpers for assignability, Nullable detection and element types. It also creates
 * an interface's default implementation named in the application's appSettings, with an optional
 * fallback factory.
 */
using System;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;

namespace SYDENOR.Code.Extension.TypeHelper
{
    public static class TypeEx
    {
        public static bool CanBeTreatedAsType( this Type @this, Type typeToCompareWith )
        {
            // A null on either side yields false rather than throwing.
            if (@this == null || typeToCompareWith == null) return false;
            
            return typeToCompareWith.IsAssignableFrom(@this);
        }
        
        public static bool IsNullable( this Type @this ) { return @this.IsGenericType && @this.GetGenericTypeDefinition() == typeof(Nullable<>); }
        
        [return: CanBeNull]
        public static Type GetDeepElementType( this Type @this )
        {
            if (@this == null) 
                throw new ArgumentNullException(nameof(@this));
            
            if (!@this.HasElementType)
                return @this;
            
            // Recurses through arrays, pointers and by-ref types. For example, int[][] goes to
            // int[] and then to int.
            return @this.GetElementType().GetDeepElementType();
        }
        
        public static bool IsEqualOrSubclassOf( this Type @this, Type equalOrSub ) { return @this == equalOrSub || @this.IsSubclassOf(equalOrSub); }
        
        [return: CanBeNull]
        public static TIfaceType GetDefaultImplementation<TIfaceType>( this Type @this, bool throwTypeError = false, [CanBeNull, InstantHandle] Func<TIfaceType> defaultFactory = null ) where TIfaceType : class
        { return TryGetDefaultImplementation(@this, out TIfaceType instance, throwTypeError) ? instance : defaultFactory?.Invoke(); }
        
        public static bool TryGetDefaultImplementation<TIfaceType>( this Type @this, [CanBeNull] out TIfaceType instance, bool throwTypeError = false )
        where TIfaceType : class
        {
            if ( @this == null )
                throw new ArgumentNullException(nameof(@this));
            
            if ( !@this.IsInterface )
                throw new ArgumentException(string.Format("{0} does not represent an interface", @this), nameof(@this));

            // The interface must be assignable to TIfaceType, so the created instance can be
            // returned as TIfaceType.
            if ( !@this.CanBeTreatedAsType(typeof(TIfaceType)) )
                throw new ArgumentException(string.Format("{0} cannot be assigned from {1}", typeof(TIfaceType), @this));
            
            // For interface My.IFoo, the appSettings key is "defaultImplementation:My.IFoo". Its
            // value is a type name that Type.GetType can resolve.
            string key = string.Format("defaultImplementation:{0}", @this.FullName);
            string value = ConfigurationManager.AppSettings[key];
            // When throwTypeError is false, an unresolvable name gives null and the method returns
            // false. When it is true, Type.GetType throws instead.
            Type implType = string.IsNullOrWhiteSpace(value) ? null : Type.GetType(value, throwTypeError);

            // Activator.CreateInstance needs a public parameterless constructor. The cast throws
            // if the configured type does not implement TIfaceType.
            instance = implType != null ? (TIfaceType)Activator.CreateInstance(implType) : null;
            return instance != null;
        }
    }
}
