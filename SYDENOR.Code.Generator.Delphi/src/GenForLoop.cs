/*
 * Models a Delphi for statement from a loop variable, two bound expressions, a direction and body
 * parts held in the ForLoopBody section. Bounds are given either as text or from an array name. An
 * array name yields Low(arr) and High(arr) calls, or the fixed numbers of a Dimension where it has
 * them. Declarator renders the loop header and swaps the bounds for DownTo.
 */
using System;
using System.Linq;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Infrastructure;

namespace SYDENOR.Code.Generator.Delphi
{
	public partial class GenForLoop:BaseBlock<IGenMultiLine>
	{
		/// <summary>
		/// The enum value's name becomes the function name, so Low with "arr" gives "Low(arr)".
		/// </summary>
		public static string PrintBoundary(string array, BoundaryType type)
		{
			return string.Format("{0}({1})",type,array);
		}

		/// <summary>
		/// A dimension 1..10 yields "1" for Low and "10" for High. A side without a value falls
		/// back to the Low/High call on the array name.
		/// </summary>
		public static string PrintBoundary(string id,Dimension dimension,BoundaryType boundaryType)
		{
			int? dim=GetBoundary(dimension,boundaryType);
			if(!dim.HasValue)return PrintBoundary(id,boundaryType);
			return dim.Value.ToString();
		}
		public static int? GetBoundary(Dimension dimension,BoundaryType boundaryType)
		{
			switch(boundaryType)
			{
				case BoundaryType.Low:return dimension.FromIncl;
				case BoundaryType.High:return dimension.ToIncl;
					default:
					throw new ArgumentException(boundaryType+" is not known","boundaryType");
			}
		}
		public enum BoundaryType { Low, High }

		public GenForLoop(string variable, string array, LoopDirection direction=LoopDirection.To,params IGenMultiLine[] bodyParts)
			:this(variable,PrintBoundary(array,BoundaryType.Low),PrintBoundary(array,BoundaryType.High),direction,bodyParts)
		{}

		public GenForLoop(string variable, string array,Dimension dimension, LoopDirection direction=LoopDirection.To,params IGenMultiLine[] bodyParts)
			:this(variable,PrintBoundary(array,dimension,BoundaryType.Low),PrintBoundary(array,dimension,BoundaryType.High),direction,bodyParts.AsEnumerable())
		{}

		public GenForLoop(string variable, string from, string to, LoopDirection direction = LoopDirection.To, params IGenMultiLine[] bodyParts) :this(variable,from,to,direction,bodyParts.AsEnumerable())
		{}

		public enum LoopDirection {To,DownTo}

		/// <summary>
		/// A null body is ignored and returns null; any other body goes to the loop-body section,
		/// and that section's Add result is returned.
		/// </summary>
		public sealed override IGenMultiLine Add(IGenMultiLine body)
		{
			if(body==null)return null;
			return this[GenSectionKind.ForLoopBody].Add(body);
		}

		public string From { get; set; }

		public string To { get; set; }

		public string Variable { get; set; }

		public LoopDirection Direction { get; set; }

		public override string Declarator
		{
			get
			{
				// With From "Low(arr)", To "High(arr)" and DownTo, this gives "for i := High(arr)
				// downto Low(arr)", because the lowercased direction name supplies "to" or
				// "downto".
				var directed=this.PrintDirection();
				return string.Format("for {0} := {1} {2} {3}",Variable,directed.Item1,Direction.ToString().ToLowerInvariant(),directed.Item2);
			}
		}

		private Tuple<string,string> PrintDirection()
		{
			switch (Direction)
			{
				case LoopDirection.DownTo:
					return Tuple.Create(this.To, this.From);
				case LoopDirection.To:
					return Tuple.Create(this.From, this.To);
				default:
					throw new Exception(string.Format("Value {0} in type {1} is not known", this.Direction, typeof(LoopDirection)));
			}
		}

	}
}
