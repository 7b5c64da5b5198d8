/*
 * Holds an immutable caption and description pair, and declares a delegate shape for setting a
 * control's property, given as an expression, to a value.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace SYDENOR.Code.Extension.ControlsHelper
{
    public class CaptionAndDescription
    {
        public CaptionAndDescription(string caption, string description)
        {
            Caption = caption;
            Description = description;
        }

        public string Caption { get; }

        public string Description { get; }
    }

    public delegate void SetPropertyThreadSafeDelegate<TResult>(Control @this, Expression<Func<TResult>> property, TResult value);
}
