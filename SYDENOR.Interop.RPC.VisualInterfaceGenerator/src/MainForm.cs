/*
 * Window listing the profiles: a fill-docked, monospaced list box with one ProfileView per profile
 * guid, each built from the whole dictionary and its key. The list is filled only in the
 * constructor, so later profile changes do not show.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SYDENOR.Interop.RPC.Shared.Settings;

namespace SYDENOR.Interop.RPC.VisualInterfaceGenerator
{
    /// <summary>Main window: one <see cref="ProfileView" /> line per profile</summary>
    public class MainForm : Form
    {
        public MainForm(IProgramSettings settings)
        {
            Text = "SYDENOR RPC Interface Generator - Profiles";
            ClientSize = new Size(640, 240);
            ProfileList = new ListBox {Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9)};
            foreach (Guid profile in settings.Profiles.Keys)
                ProfileList.Items.Add(new ProfileView(settings.Profiles, profile));
            Controls.Add(ProfileList);
        }

        public ListBox ProfileList { get; private set; }
    }
}
