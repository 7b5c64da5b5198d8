/*
 * Contract for any generated piece of code that renders as several lines. It yields its lines at a
 * requested indent and turns them into text with ToCode. Replacement markers are kept in ToReplace
 * and registered through AddReplacer, and Replace applies them to a single line.
 */
using SYDENOR.Code.Generator.Base.MirroringSupport;
using System;
using System.Collections.Generic;

namespace SYDENOR.Code.Generator.Base.GenerateSupport
{
    public interface IGenMultiLine : SYDENOR.Code.Extension.ObjectHelper.IDeepCloneable<IGenMultiLine>, IIdentifiable
    {
        IGenLine Replace(IGenLine line);

        /// <summary>
        /// Returns an IGenMultiLine so that several AddReplacer calls can be chained.
        /// </summary>
        IGenMultiLine AddReplacer(object index, string toReplace);

        bool IsBlock { get; }

        IEnumerable<IGenLine> Lines(Int32 indent);

        IDictionary<object, string> ToReplace { get; set; }

        String ToCode();
    }
}
