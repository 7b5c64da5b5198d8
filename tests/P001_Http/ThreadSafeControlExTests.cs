/*
 * Drives the WinForms extension helpers in four ways. It sets and reads properties on a form owned
 * by a separate STA thread running a message loop. It sets a property declared on a control's own
 * type, and derives a caption and description from a control's Text and Tag. It also renders a
 * control to a bitmap. Only the first test starts a UI thread; the others use controls created on
 * the test thread.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using SYDENOR.Code.Extension.ControlsHelper;
using Xunit;

namespace SYDENOR.Tests.P001_Http
{
    // Needs a display: run under xvfb-run.
    public class ThreadSafeControlExTests
    {
        [Fact]
        public void SetsAndReadsPropertiesOfAControlOwnedByAnotherThread()
        {
            var form = new Form { Text = "before" };
            // The test waits for Shown so the form's handle and message loop exist before any
            // cross-thread call is made.
            var shown = new ManualResetEventSlim();
            form.Shown += (sender, e) => shown.Set();
            var ui = new Thread(() => Application.Run(form));
            // The apartment state must be set before the thread starts.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            try
            {
                Assert.True(shown.Wait(20000));
                Control control = form;
                Assert.True(control.InvokeRequired);

                // The property is named by a lambda over the control. The later call with
                // DateTime.Now shows that an expression not reading a property of the control is
                // rejected with ArgumentException.
                control.SetPropertyThreadSafe(() => control.Text, "after");
                Assert.Equal("after", form.InvokeEx(f => f.Text));
                // The matching thread id shows that InvokeEx runs the delegate on the UI thread,
                // not on the caller's.
                Assert.Equal(ui.ManagedThreadId, form.InvokeEx(f => Thread.CurrentThread.ManagedThreadId));
                Assert.Throws<ArgumentException>(() => control.SetPropertyThreadSafe(() => DateTime.Now, DateTime.MinValue));
            }
            finally
            {
                // Closing the form on its own thread ends Application.Run, which lets Join return.
                form.InvokeEx(f => f.Close());
                ui.Join(20000);
            }
        }

        [Fact]
        public void SetsAPropertyDeclaredOnTheControlsOwnType()
        {
            using (var label = new Label { UseMnemonic = true })
            {
                // UseMnemonic is not a member of Control, so the helper must find the property on
                // the label's own type.
                label.SetPropertyThreadSafe(() => label.UseMnemonic, false);
                Assert.False(label.UseMnemonic);
            }
        }

        /// <summary>
        /// The columns are Text, Tag, the expected caption and the expected description; a null
        /// pair means no result. With empty Text, the Tag is split at its dash: the caption loses
        /// its trailing space, but the description keeps its leading one. With Text set, the Text
        /// is the caption and the whole Tag is the description, unless the Tag starts with '!'.
        /// </summary>
        [Theory]
        [InlineData("", null, null, null)]                                          // no tag
        [InlineData("", "only a description", null, null)]                         // neither dash nor text
        [InlineData("", "Save - writes the file", "Save", " writes the file")]      // caption from the tag
        [InlineData("Open", "reads a file", "Open", "reads a file")]                // caption from the text
        [InlineData("Open", "Load-reads a file", "Open", "Load-reads a file")]      // text wins without '!'
        [InlineData("Open", "!Load-reads a file", "Load", "reads a file")]          // '!' makes the tag win
        public void CaptionAndDescriptionComeFromTextAndTag(string text, string tag, string caption, string description)
        {
            using (var button = new Button { Text = text, Tag = tag })
            {
                CaptionAndDescription result = button.CaptionAndDescription();
                Assert.Equal(caption, result?.Caption);
                Assert.Equal(description, result?.Description);
            }
        }

        [Fact]
        public void ToBitmapDrawsTheControl()
        {
            using (var panel = new Panel { Width = 20, Height = 10, BackColor = Color.Red })
            using (Bitmap bitmap = panel.ToBitmap())
            {
                Assert.Equal(new Size(20, 10), bitmap.Size);
                // A pixel from the middle must be the background red, so the control is drawn even
                // though it is never shown.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(10, 5).ToArgb());
            }
        }
    }
}
