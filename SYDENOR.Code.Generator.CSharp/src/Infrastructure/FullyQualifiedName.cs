/*
 * Represents a dot-separated qualified name and passes the position of its last namespace dot to
 * BaseFullyQualifiedName. A dot counts only if it comes before any array bracket and is not at the
 * start.
 */
using System;
using System.Diagnostics;
using SYDENOR.Code.Extension.DebuggingHelper;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.Infrastructure;

namespace SYDENOR.Code.Generator.CSharp.Infrastructure
{
  public class FullyQualifiedName : BaseFullyQualifiedName
  {
    /// <summary>
    /// A name that already contains a qualifying dot is used unchanged. Otherwise it is joined to
    /// the namespace, e.g. ("System","String") gives "System.String".
    /// </summary>
    [DebuggerStepThrough]
    public FullyQualifiedName( String @namespace, String name )
    : this( IsFullyQualifiedIdentifier( name ) ? name : @namespace + '.' + name )
    {
    }

    [DebuggerStepThrough]
    public FullyQualifiedName( String fullyQualified )
    : base( fullyQualified, LastDotBeforeDimension( fullyQualified ) )
    {
    }

    [DebuggerStepThrough]
    public FullyQualifiedName( IFullyQualifiedName copy )
    : base( copy, '.' )
    {
    }

    [DebuggerStepThrough]
    public static Boolean IsFullyQualifiedIdentifier( String identifier )
    {
      // The result must be above zero: -1 means no dot, and a leading dot at index 0 does not
      // qualify.
      return 0 < LastDotBeforeDimension( identifier );
    }

    [DebuggerStepThrough]
    static Int32 LastDotBeforeDimension( String fullyQualified )
    {
      // The search runs on the text that CutRightOf('[') leaves, then finds the last '.' in it.
      return (fullyQualified.CutRightOf('[') ).LastIndexOf( '.' );
    }
  }
}
