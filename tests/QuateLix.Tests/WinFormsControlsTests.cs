using System;
using System.Reflection;
using System.Windows.Forms;
using QuateLix.Controls;
using QuateLix.Utilities;
using Xunit;

namespace QuateLix.Tests
{
    /// <summary>
    /// The Windows Forms controls as the older program's windows use them (no drawing). They need
    /// a display: the tests run under xvfb-run.
    /// </summary>
    public class WinFormsControlsTests
    {
        [Fact]
        public void AScreensTextsComeFromTheLocaleTable()
        {
            using (Form form = new Form())
            using (LocaleMgrExtender locale = new LocaleMgrExtender())
            {
                RadioButton tab = new RadioButton();
                tab.Text = "designer text";
                locale.SetLocaleID(tab, "GENERIC_TAB_RETRIEVE");
                form.Controls.Add(tab);
                form.Show();
                Assert.Equal("Retrieve", tab.Text);
            }

            Assert.Equal("Total: 1.5 GB", LocaleMgr.LookupStringResource("GENERIC_LABEL_TOTAL", "1.5 GB"));
            Assert.Equal("NOT_A_KEY", LocaleMgr.LookupStringResource("NOT_A_KEY"));
            // The default font set is chosen for the table's culture.
            Assert.Equal("en_US.lproj", LocaleMgr.CultureName);
            Assert.True(FontMgr.RetrieveFont(FontMgr.FontHeaderStandard).Bold);
        }

        [Fact]
        public void CaptionButtonsTellTheWindowWhichWasClicked()
        {
            using (Form form = new Form())
            {
                AppControlButtons buttons = new AppControlButtons();
                buttons.MaximizeButtonEnable = false;
                form.Controls.Add(buttons);
                form.Show();
                AppControlButtonType? clicked = null;
                buttons.RaiseClickEvent += (s, e) => clicked = e.Button;

                CloseButton close = null;
                MinimizeButton minimize = null;
                foreach (Control control in buttons.Controls)
                {
                    close = close ?? control as CloseButton;
                    minimize = minimize ?? control as MinimizeButton;
                }

                // A mouse click lands on the picture the button shows.
                Click(minimize.Controls[0]);
                Assert.Equal(AppControlButtonType.Minimize, clicked);
                Click(close.Controls[0]);
                Assert.Equal(AppControlButtonType.Close, clicked);

                // Esc on a dialog clicks its cancel button.
                clicked = null;
                close.PerformClick();
                Assert.Equal(AppControlButtonType.Close, clicked);
            }
        }

        [Fact]
        public void CheckingATabUnchecksTheOthers()
        {
            using (Form form = new Form())
            {
                TabButton home = new TabButton();
                TabButton backup = new TabButton();
                TabButton retrieve = new TabButton();
                form.Controls.AddRange(new Control[] { home, backup, retrieve });
                form.Show();
                int changes = 0;
                backup.CheckedChanged += (s, e) => changes++;

                home.Checked = true;
                backup.Checked = true;

                Assert.False(home.Checked);
                Assert.True(backup.Checked);
                Assert.False(retrieve.Checked);

                retrieve.Checked = true;
                Assert.False(backup.Checked);
                Assert.Equal(2, changes);
            }
        }

        [Fact]
        public void TheDriveStripPagesOneDriveAtATime()
        {
            using (Form form = new Form())
            {
                EcoSystemPanel strip = new EcoSystemPanel();
                strip.Size = new System.Drawing.Size(334, 100);
                form.Controls.Add(strip);
                form.Show();
                // As Home adds the drives' cards: docked left, each brought to the front.
                for (int i = 0; i < 3; i++)
                {
                    Panel card = new Panel();
                    card.Width = 167;
                    card.Dock = DockStyle.Left;
                    strip.Controls.Add(card);
                    card.BringToFront();
                }

                Assert.False(strip.CanScrollLeft);
                Assert.True(strip.CanScrollRight);

                strip.ScrollRight();
                Assert.True(strip.CanScrollLeft);
                Assert.False(strip.CanScrollRight);

                strip.ScrollLeft();
                Assert.False(strip.CanScrollLeft);
                Assert.True(strip.CanScrollRight);
            }
        }

        private static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { EventArgs.Empty });
        }
    }
}
