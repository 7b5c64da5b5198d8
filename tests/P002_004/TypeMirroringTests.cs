/*
 * Maps types between Delphi and .NET/C# text through the two GenTypeMirror factories. The tests
 * check the .NET Type that is found, the C# and Delphi text written, and how array bounds,
 * nullability and copies behave. Each result's Mirrored holds the shared description, whose
 * Dimensions list the array bounds.
 */
using System;
using SYDENOR.Code.Generator.CSharp;
using SYDENOR.Code.Generator.Delphi;
using Xunit;
using CS = SYDENOR.Code.Generator.CSharp;
using D = SYDENOR.Code.Generator.Delphi;

namespace SYDENOR.Tests.P002_004
{
    public class TypeMirroringTests
    {
        /// <summary>
        /// The columns are the Delphi text, the .NET Type, the C# text of that Type, and the Delphi
        /// text written back. Integer is written back as LongInt, and bounds get spaces around
        /// "..". A comma list of ranges becomes nested one-dimensional arrays, so "array[0..1,
        /// 2..3] of Byte" maps to the jagged byte[][], not byte[,].
        /// </summary>
        [Theory]
        [InlineData("array[1 .. 3] of Integer", typeof(int[]), "System.Int32[]", "array[1 .. 3] of LongInt")]
        [InlineData("WideString", typeof(string), "System.String", "WideString")]
        [InlineData("array[0..1, 2..3] of Byte", typeof(byte[][]), "System.Byte[][]", "array[0 .. 1] of array[2 .. 3] of Byte")]
        [InlineData("array of array of Byte", typeof(byte[][]), "System.Byte[][]", "array of array of Byte")]
        public void DelphiTypeMapsToDotNetAndCSharp(string delphi, Type dotNet, string csharp, string delphiDecl)
        {
            var tuple = D.GenTypeMirror.CreateFromDelphi(delphi);

            Assert.Equal(dotNet, tuple.DotNet);
            Assert.Equal(delphiDecl, tuple.ToDelphiDecl());
            // The C# text comes from a new mirror built from the .NET Type alone, so bounds are
            // lost: "array[1 .. 3] of Integer" becomes "System.Int32[]".
            Assert.Equal(csharp, CS.GenTypeMirror.CreateFromDotNet(tuple.DotNet, true).ToCSDecl());
        }

        [Fact]
        public void NestedDelphiArraysKeepTheirOrder()
        {
            var nested = D.GenTypeMirror.CreateFromDelphi("array[1..2] of array[3..4] of Byte");
            var comma = D.GenTypeMirror.CreateFromDelphi("array[1..2, 3..4] of Byte");

            Assert.Equal("array[1 .. 2] of array[3 .. 4] of Byte", nested.ToDelphiDecl());
            // Both spellings give equal Dimensions lists, so the comma form and the nested form
            // describe the same type.
            Assert.Equal(comma.Mirrored.Dimensions, nested.Mirrored.Dimensions);
            // A bounded outer array can hold an unbounded inner one, which is written as "array
            // of" with no bounds.
            Assert.Equal("array[0 .. 4] of array of Double", D.GenTypeMirror.CreateFromDelphi("array[0..4] of array of Double").ToDelphiDecl());
        }

        /// <summary>
        /// The columns are the .NET name, the Type, the C# text, the Delphi text from the same
        /// mirror, and the Delphi text from the Type alone. Bounds such as "[1..3]" in a name reach
        /// the Delphi text but not the C# text. They are lost when only the Type goes to
        /// TryCSharpToDelphi. The alias "int" resolves to System.Int32.
        /// </summary>
        [Theory]
        [InlineData("System.Int32[]", typeof(int[]), "System.Int32[]", "array of LongInt", "array of LongInt")]
        [InlineData("System.Int32[1..3]", typeof(int[]), "System.Int32[]", "array[1 .. 3] of LongInt", "array of LongInt")]
        [InlineData("System.String", typeof(string), "System.String", "WideString", "WideString")]
        [InlineData("int", typeof(int), "System.Int32", "LongInt", "LongInt")]
        public void DotNetTypeMapsToCSharpAndDelphi(string name, Type dotNet, string csharp, string delphi, string delphiOfType)
        {
            var tuple = CS.GenTypeMirror.CreateFromDotNet(name);

            Assert.Equal(dotNet, tuple.DotNet);
            Assert.Equal(csharp, tuple.ToCSDecl());
            Assert.Equal(delphi, tuple.ToDelphiDecl());
            Assert.Equal(delphiOfType, D.GenTypeMirror.TryCSharpToDelphi(dotNet).ToDelphiDecl());
        }

        [Fact]
        public void UserTypeMapsBothWays()
        {
            // A name that resolves to no .NET type leaves DotNet null. Its Delphi name joins the
            // namespace and a T-prefixed name with an underscore, so "Acme.Shape" becomes
            // "Acme_TShape", while the Delphi "TShape" loses its T in C#.
            var fromCSharp = CS.GenTypeMirror.CreateFromDotNet("Acme.Shape");
            var fromDelphi = D.GenTypeMirror.CreateFromDelphi("TShape");

            Assert.Null(fromCSharp.DotNet);
            Assert.Equal("Acme_TShape", fromCSharp.ToDelphiDecl());
            Assert.Equal("Shape", fromDelphi.ToCSDecl());
        }

        [Fact]
        public void NullableCSharpTypeKeepsItsMark()
        {
            var tuple = CS.GenTypeMirror.CreateFromDotNet("System.Int32");
            // Nullability is a flag on the mirror, set after creation. It adds '?' to the C# text
            // and resolves Int32 to Nullable<int>.
            tuple.Mirrored.IsNullable = true;
            Type dotNet;

            Assert.Equal("System.Int32?", tuple.ToCSDecl());
            Assert.True(tuple.Mirrored.TryToDotNetType(out dotNet));
            Assert.Equal(typeof(int?), dotNet);
        }

        [Fact]
        public void ArrayDimensionsKeepTheirBoundsThroughACopy()
        {
            var tuple = CS.GenTypeMirror.CreateFromDotNet("System.Int32[1..3][0..1]");
            var copy = (SYDENOR.Code.Generator.Base.MirroringSupport.IGenTypeMirror) tuple.Mirrored.Clone();

            // With these arguments the bounds are written into the C# text, whereas the default
            // call omits them.
            Assert.Equal("System.Int32[1 .. 3][0 .. 1]", tuple.ToCSDecl(false, true));
            Assert.True(copy.Equals(tuple.Mirrored));
            Assert.Equal(typeof(int[][]), tuple.DotNet);
            // The clone has its own Dimensions list: removing a dimension from the copy makes the
            // two unequal, while the original still has two dimensions.
            copy.Dimensions.RemoveAt(1);
            Assert.False(copy.Equals(tuple.Mirrored));
            Assert.Equal(2, tuple.Mirrored.Dimensions.Count);
        }
    }
}
