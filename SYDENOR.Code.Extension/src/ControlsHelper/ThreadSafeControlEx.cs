/*
 * Helpers that let WinForms controls be used from any thread. Each call checks InvokeRequired and
 * either runs directly or marshals synchronously through Control.Invoke; the Action overloads
 * reduce to the Func overload. The file also parses caption and description text from a control's
 * Tag and renders a control to a bitmap, optionally scaled, for saving.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.Annotations;
using Expression = System.Linq.Expressions.Expression;

namespace SYDENOR.Code.Extension.ControlsHelper
{
    public static class ThreadSafeControlEx
    {
        //https://stackoverflow.com/questions/25140499/setting-a-control-property-in-a-thread-safe-way-cross-threaded-operation-not-va
        public static void EnableSafe( this Control control, bool enable ) { 
            // Any exception from the marshalled call, for example on a disposed control, is
            // swallowed, so the enabled state may silently stay as it was.
            try //ignore all exception cases here ... (when control is disposed but the controls call's don't RTFM ...)
            { control.InvokeEx(pThis => pThis.Enabled = enable); }
            catch (System.Exception)
            { //yeah, ignore any in an event-dispatching thread ...
            }
        }
        
        public static void SetPropertyThreadSafe<TResult>( this Control @this, [NotNull] System.Linq.Expressions.Expression<Func<TResult>> property, TResult value )
        {
            //get the full property name:
            var propertyInfo = ((System.Linq.Expressions.MemberExpression)property.Body).Member as PropertyInfo;
            // The property must be declared on a type the control derives from, and the control's
            // own type must expose a property of that name and type.
            if ( propertyInfo == null || !propertyInfo.ReflectedType.IsAssignableFrom(@this.GetType()) || @this.GetType().GetProperty(propertyInfo.Name, propertyInfo.PropertyType) == null )
                throw new ArgumentException("The lambda expression 'property' must reference a valid property on this Control.");
            
            // Off the UI thread, the method re-enters itself through Control.Invoke. That second
            // call passes the InvokeRequired test and sets the value by reflection.
            if ( @this.InvokeRequired )
                @this.Invoke(
                    new SetPropertyThreadSafeDelegate<TResult>(SetPropertyThreadSafe),
                    new object[] { @this, property, value }
                 );
            else
                @this.GetType().InvokeMember(propertyInfo.Name, BindingFlags.SetProperty, null, @this, new object[] { value });
        }
        
        public static TResult InvokeEx<TControl,TResult>(this TControl control, [NotNull] Func<TControl,TResult> func) where TControl : Control
        {
            if ( !control.InvokeRequired )
                return func(control);
            
            // Control.Invoke blocks until the UI thread has run func. The boxed result is then
            // cast back to TResult.
            return (TResult)control.Invoke(func, control);
        }

        public static void InvokeEx<TControl>(this TControl control, [NotNull] Action<TControl> func) where TControl : Control
        { control.InvokeEx( c => { func(c); return c; } ); }
        
        public static void InvokeEx<TControl>( this TControl control, [NotNull] Action action ) where TControl : Control
        { control.InvokeEx<TControl>( c => action() ); }

        [CanBeNull]
        public static CaptionAndDescription CaptionAndDescription(this Control control)
        {
            var tag = control.Tag as string;
            if (string.IsNullOrWhiteSpace(tag))
                return null;
            
            int dashAt = tag.IndexOf('-');
            bool textIsGiven = !string.IsNullOrWhiteSpace(control.Text);

            if (dashAt < 0 && !textIsGiven)
                return null;

            // The Tag is split at the dash only when it contains one and either Text is empty or
            // the Tag starts with '!'. Otherwise Text is the caption and the whole Tag is the
            // description. For example, Text "OK" with Tag "Save-desc" gives "OK"/"Save-desc",
            // while Text "OK" with Tag "!Save-desc" gives "Save"/"desc".
            bool dashOrExclamationIsMissing = dashAt < 0 || textIsGiven && tag[0] != '!';
            
            string caption = dashOrExclamationIsMissing ? control.Text : tag.Substring(0, dashAt).Trim(' ', '\t', '!');
            string description = dashOrExclamationIsMissing ? tag : tag.Substring(dashAt + 1);

            return new CaptionAndDescription( caption, description );
        }

        public static Bitmap ToBitmap(this Control control)
        {
            // The caller owns the returned Bitmap and must dispose it.
            var bmp = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bmp, new Rectangle(0, 0, control.Width, control.Height));
            return bmp;
        }
        
        /// <summary> Convert parent control  into sampled down image using scaling of the controls </summary>
        public static void SaveAsScaledBitmap(this Control control, string fileName, double scale = 1.0)
        {
            using ( Bitmap bmp = control.ToBitmap() )
            {
                if ( Math.Abs(scale - 1.0) < double.Epsilon )
                    bmp.Save(fileName);
                else
                {
                    // Convert.ToInt32 rounds halves to even. For example, a width of 101 at scale
                    // 0.5 gives 50.5, which rounds to 50.
                    var size = new System.Drawing.Size { Height = Convert.ToInt32(control.Height * scale), Width = Convert.ToInt32(control.Width * scale) };
                    using ( var image = new Bitmap(bmp, size) )
                        image.Save(fileName); //size the image for your needs
                }
            }
        }
    }
}
