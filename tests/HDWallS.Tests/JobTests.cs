/*
 * Drives the program end to end. Each test seeds the StartupFolder registry value with Store,
 * builds folders of cab files under a per-test temporary root with Packages, and opens frmMain
 * with Start. A dialog that opens during a step is answered by a WhenShown timer that must be
 * armed before that step. Find reads controls by name, and Mouse calls their protected mouse
 * handlers directly. Each part runs on its own thread through Run. Tests run one at a time because
 * they share the registry hive and the installer's log.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

#endregion

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HDWallS.Tests
{
    /// <summary>
    /// The program's jobs, through frmMain as Program.Main starts it. Dialogs are answered
    /// by a timer that runs inside their modal loop.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder, and
        /// Dispose removes it.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        /// <summary>
        /// Runs once before any test touches Registry, so Store and Stored use the temporary hive.
        /// </summary>
        static JobTests()
        {
            // Mono keeps the local machine hive in this folder, so the tests leave the machine's alone.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        }

        /// <summary>
        /// Every test here calls Packages, so root exists by the time this deletes it.
        /// </summary>
        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void Start_BuildsTheGridFromTheStoredFolder()
        {
            Run(() =>
            {
                // Store must come before Start, because StartupFolder is expected to hold the
                // stored path once Show returns.
                Store(Packages("a", 2));
                frmMain main = Start();
                Assert.Equal(Path.Combine(root, "a"), frmMain.StartupFolder);
                Assert.Equal(2, Thumbs(main).Length);
                main.Dispose();
            });
        }

        [Fact]
        public void FirstStart_AsksForAFolder_AndExitQuitsWhenTheStoredOneIsGone()
        {
            Run(() =>
            {
                Store(null);
                string closeText = null;
                // With no stored value, the dialog opens during Start and its Close button reads
                // Exit; saving folder a then yields three thumbnails.
                WhenShown<frmOptions>(o => { closeText = o.btnClose.Text; Save(o, Packages("a", 3)); });
                frmMain main = Start();
                Assert.Equal("Exit", closeText);
                Assert.Equal(3, Thumbs(main).Length);
                main.Dispose();
            });
            Run(() =>
            {
                // A stored path that no longer exists also brings up the dialog, and pressing
                // Close there must quit during Show.
                Store(Path.Combine(root, "gone"));
                WhenShown<frmOptions>(o => o.btnClose.PerformClick());
                AssertQuitsOnStart();
            });
        }

        [Fact]
        public void Browse_LaysThreeToARow_WithScaledPreviewsAndTheFirstSelected()
        {
            Run(() =>
            {
                Store(Packages("a", 4));
                using (Bitmap preview = new Bitmap(300, 400))
                {
                    Graphics.FromImage(preview).Clear(Color.Red);
                    preview.Save(Path.Combine(root, "a", "Wall0-P.jpg"), ImageFormat.Jpeg);
                }
                frmMain main = Start();
                PictureBox[] thumbs = Thumbs(main);
                for (int i = 0; i < thumbs.Length; i++)
                {
                    // Each cell is 160 by 232 at column i % 3 and row i / 3; for example, index 3
                    // sits at (0, 232) and index 1 at (160, 0).
                    Assert.Equal(new Rectangle(i % 3 * 160, i / 3 * 232, 160, 232), thumbs[i].Bounds);
                    Bitmap image = (Bitmap) thumbs[i].Image;
                    Assert.Equal(new Size(140, 203), image.Size);
                    bool isPreview = Path.GetFileName((string) thumbs[i].Tag) == "Wall0.cab";
                    // Only Wall0 has a -P.jpg preview, so only its centre pixel must be red; the
                    // others must not be.
                    Assert.Equal(isPreview, image.GetPixel(70, 100).R > 200);
                }
                // Four items make two rows, so the height is 2 * 232 = 464.
                Assert.Equal(464, Find<Panel>(main, "pnlThumbs").Height);
                Assert.Equal(Path.GetFileNameWithoutExtension((string) thumbs[0].Tag), Find<Label>(main, "lblTitle").Text);
                Assert.Equal(Color.LightGray, thumbs[0].BackColor);
                Assert.True(main.Menu.MenuItems[0].Enabled);
                main.Dispose();
            });
        }

        [Fact]
        public void EmptyFolder_AsksForAnother_AndExitQuits()
        {
            Run(() =>
            {
                // A folder with no cab files is treated like a missing one: the dialog opens, and
                // saving a filled folder builds the grid.
                Store(Packages("empty", 0));
                WhenShown<frmOptions>(o => Save(o, Packages("a", 2)));
                frmMain main = Start();
                Assert.Equal(2, Thumbs(main).Length);
                main.Dispose();
            });
            Run(() =>
            {
                Store(Packages("empty", 0));
                WhenShown<frmOptions>(o => o.btnClose.PerformClick());
                AssertQuitsOnStart();
            });
        }

        [Fact]
        public void Press_SelectsTheThumbnail()
        {
            Run(() =>
            {
                Store(Packages("a", 3));
                frmMain main = Start();
                PictureBox[] thumbs = Thumbs(main);
                // The y value of 10 lies inside the 232-high thumbnail. Pressing it turns it
                // LightGray and stretched, and resets the others to Black and centred.
                Mouse(thumbs[1], "OnMouseDown", 10);
                Mouse(thumbs[1], "OnMouseUp", 10);
                Assert.Equal(Color.LightGray, thumbs[1].BackColor);
                Assert.Equal(PictureBoxSizeMode.StretchImage, thumbs[1].SizeMode);
                Assert.Equal(Color.Black, thumbs[0].BackColor);
                Assert.Equal(PictureBoxSizeMode.CenterImage, thumbs[0].SizeMode);
                Assert.Equal(Path.GetFileNameWithoutExtension((string) thumbs[1].Tag), Find<Label>(main, "lblTitle").Text);
                main.Dispose();
            });
        }

        [Fact]
        public void Drag_ScrollsATallGridWithinItsEnds_AndNotAShortOne()
        {
            Run(() =>
            {
                Store(Packages("tall", 10));
                frmMain main = Start();
                Panel grid = Find<Panel>(main, "pnlThumbs");
                // Ten packages make four rows, 928 high, so a drag upward from 500 to 400 moves
                // Top by -100.
                Mouse(grid, "OnMouseDown", 500);
                Mouse(grid, "OnMouseMove", 400);
                Assert.Equal(-100, grid.Top);
                Mouse(grid, "OnMouseMove", 100);
                // Dragging to 100 would give -400, but Top stops at 690 - 928 = -238.
                Assert.Equal(690 - 4 * 232, grid.Top);
                Mouse(grid, "OnMouseMove", 900);
                // Dragging down to 900 would give +400, but Top stops at 0.
                Assert.Equal(0, grid.Top);
                Mouse(grid, "OnMouseUp", 900);
                main.Dispose();

                Store(Packages("short", 3));
                main = Start();
                grid = Find<Panel>(main, "pnlThumbs");
                Mouse(grid, "OnMouseDown", 200);
                Mouse(grid, "OnMouseMove", 100);
                // Three items make one row of 232, which is under 690, so no drag moves it.
                Assert.Equal(0, grid.Top);
                Mouse(grid, "OnMouseUp", 100);
                main.Dispose();
            });
        }

        [Fact]
        public void Options_SavesAFolderAndRebuilds_CloseChangesNothing_AndExitQuits()
        {
            Run(() =>
            {
                Store(Packages("a", 2));
                frmMain main = Start();
                // The tests use [1][0] for Options, [1][1] for Exit and [1][2] for About.
                MenuItem options = main.Menu.MenuItems[1].MenuItems[0];
                string closeText = null;
                // Opened from the menu, the Close button reads Close rather than Exit.
                WhenShown<frmOptions>(o => { closeText = o.btnClose.Text; Save(o, Packages("b", 4)); });
                options.PerformClick();
                Assert.Equal("Close", closeText);
                Assert.Equal(4, Thumbs(main).Length);

                // Editing the text and then pressing Close must store nothing: the grid and the
                // registry value stay at b.
                WhenShown<frmOptions>(o => { Find<TextBox>(o, "txtFolder").Text = root; o.btnClose.PerformClick(); });
                options.PerformClick();
                Assert.Equal(4, Thumbs(main).Length);
                Assert.Equal(Path.Combine(root, "b"), Stored());

                // A saved folder that is gone brings the dialog back, again after a second one; Exit quits.
                string gone = Path.Combine(root, "gone");
                // Each answer arms the next one inside itself, because the test regains control
                // only after options.PerformClick returns. A timer started now ticks in whichever
                // modal loop runs next.
                WhenShown<frmOptions>(o =>
                {
                    WhenShown<frmOptions>(again =>
                    {
                        WhenShown<frmOptions>(last => last.btnClose.PerformClick());
                        Save(again, gone);
                    });
                    Save(o, gone);
                });
                options.PerformClick();
                Assert.True(main.IsDisposed);
            });
        }

        [Fact]
        public void SetWallpaper_RunsTheInstallerOnTheSelectedPackage_AndQuits()
        {
            Run(() =>
            {
                Store(Packages("a", 2));
                frmMain main = Start();
                PictureBox selected = Thumbs(main)[1];
                Mouse(selected, "OnMouseDown", 10);
                main.Menu.MenuItems[0].PerformClick();
                // The installer at /Windows/wceload.exe appends its command line to wceload.log
                // beside itself, so the last line must end with the flags and the path held in
                // Tag.
                string log = File.ReadAllLines("/Windows/wceload.log").Last();
                Assert.EndsWith(" /delete 0 /noui " + selected.Tag, log);
                Assert.True(main.IsDisposed);
            });
        }

        [Fact]
        public void About_ShowsItsPictures_AndCloseReturnsToTheGrid()
        {
            Run(() =>
            {
                Store(Packages("a", 1));
                frmMain main = Start();
                frmAbout about = null;
                Size[] pictures = null;
                WhenShown<frmAbout>(a =>
                {
                    about = a;
                    // The sizes are read while About is shown, before button1 closes it.
                    pictures = new[] { Find<PictureBox>(a, "pictureBox1").Image.Size, Find<PictureBox>(a, "pictureBox2").Image.Size };
                    Find<Button>(a, "button1").PerformClick();
                });
                main.Menu.MenuItems[1].MenuItems[2].PerformClick();
                Assert.Equal(new[] { new Size(256, 256), new Size(128, 128) }, pictures);
                // About is expected to be hidden, and main shown again.
                Assert.False(about.Visible);
                Assert.True(main.Visible);
                main.Dispose();
            });
        }

        [Fact]
        public void ExitAndTheXButton_Quit()
        {
            Run(() =>
            {
                Store(Packages("a", 1));
                frmMain main = Start();
                main.Menu.MenuItems[1].MenuItems[1].PerformClick();
                Assert.True(main.IsDisposed);
            });
            Run(() =>
            {
                // No Store here: the part reuses folder a, which the previous part left in the
                // shared hive.
                frmMain main = Start();
                Find<Button>(main, "btnClose").PerformClick();
                Assert.True(main.IsDisposed);
            });
        }

        /// <summary>
        /// Makes a folder of packages that begin with the cabinet signature.
        /// </summary>
        private string Packages(string name, int count)
        {
            string folder = Path.Combine(root, name);
            Directory.CreateDirectory(folder);
            // Each file holds just the cabinet signature that the installer checks; a count of 0
            // leaves an existing, empty folder.
            for (int i = 0; i < count; i++)
                File.WriteAllText(Path.Combine(folder, "Wall" + i + ".cab"), "MSCF");
            return folder;
        }

        private static void Store(string folder)
        {
            RegistryKey rk = Registry.LocalMachine.CreateSubKey(@"Software\HDWallS");
            // Passing null removes the value to give the first-start case; with false, DeleteValue
            // does not throw when the value is absent.
            if (folder == null)
                rk.DeleteValue("StartupFolder", false);
            else
                rk.SetValue("StartupFolder", folder);
            rk.Close();
        }

        private static string Stored()
        {
            // OpenSubKey returns null if the key is absent; the only caller runs after Store has
            // created the key.
            return (string) Registry.LocalMachine.OpenSubKey(@"Software\HDWallS").GetValue("StartupFolder");
        }

        private static frmMain Start()
        {
            frmMain main = new frmMain();
            // Show raises the form's Load, so any startup dialog has to be answered by a timer
            // armed before Start.
            main.Show();
            return main;
        }

        /// <summary>
        /// Application.Exit, called while the form loads, disposes it; Mono's Show then throws.
        /// </summary>
        private static void AssertQuitsOnStart()
        {
            frmMain main = new frmMain();
            // Record.Exception catches whatever Show throws, so the disposal check still runs.
            Record.Exception(() => main.Show());
            Assert.True(main.IsDisposed);
        }

        private static void Save(frmOptions options, string folder)
        {
            Find<TextBox>(options, "txtFolder").Text = folder;
            // PerformClick runs btnSave_Click, which writes the registry value and sets
            // DialogResult to OK.
            Find<Button>(options, "btnSave").PerformClick();
        }

        private static PictureBox[] Thumbs(frmMain main)
        {
            // The thumbnails come back in Controls order, which Browse checks against the grid
            // layout.
            return Find<Panel>(main, "pnlThumbs").Controls.Cast<PictureBox>().ToArray();
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches nested children too; indexing [0] throws when no control has that name.
            return (T) parent.Controls.Find(name, true)[0];
        }

        private static void Mouse(Control control, string raise, int y)
        {
            // The handler is found by name among Control's non-public instance methods. The event
            // carries the left button, one click, x of 10 and the given y in the control's own
            // coordinates.
            typeof(Control).GetMethod(raise, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, y, 0) });
        }

        /// <summary>
        /// Answers the next dialog of type T once it shows.
        /// </summary>
        private static void WhenShown<T>(Action<T> answer) where T : Form
        {
            // A Windows Forms timer ticks on this thread's message loop, so it fires inside a
            // modal dialog's loop, checking every 50 ms for a visible form of type T.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                // The timer is disposed before answering, so it answers one dialog, and a
                // WhenShown called inside answer gets a timer of its own.
                timer.Dispose();
                answer(form);
            };
            timer.Start();
        }

        /// <summary>
        /// Runs a part on a thread of its own, as Application.Exit ends the message loops of its thread.
        /// </summary>
        private static void Run(Action part)
        {
            Exception error = null;
            // An exception on the worker is caught and rethrown here, wrapped, so xUnit reports it
            // on the test thread.
            Thread thread = new Thread(() =>
            {
                try { part(); }
                catch (Exception e) { error = e; }
            });
            // As a background thread, a worker still stuck in a modal loop after the 30-second
            // timeout does not keep the process alive.
            thread.IsBackground = true;
            thread.Start();
            if (!thread.Join(30000))
                throw new TimeoutException("A dialog was left open.");
            if (error != null)
                throw new Exception(error.Message, error);
        }
    }
}
