/*
 * Lets the user choose a CAB file from a configured folder by its thumbnail and installs it with
 * the system CAB installer. On load, GetSettings reads the folder from the registry and falls back
 * to the options dialog. DisplayThumbnails then places one thumbnail per CAB into a three-column
 * grid in pnlThumbs, which the user scrolls inside pnlScroll by dragging. The static grid and drag
 * fields are shared by these methods, and installing tears down the grid and exits.
 */
#region

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using HDWallS.Properties;

#endregion

namespace HDWallS
{
    public class frmMain : Form
    {
        /// <summary>
        /// Folder scanned for CAB files; GetSettings overwrites it before any listing.
        /// </summary>
        public static string StartupFolder = @"\";

        /// <summary>
        /// Grid cursor for AddThumbnail: the column and row of the last thumbnail placed, where
        /// None means the grid is empty. DisplayThumbnails resets both on each reload.
        /// </summary>
        private static thumbPos LastThumbCol = thumbPos.None;
        private static int LastThumbRow = 0;
        /// <summary>
        /// Drag state: set on press and cleared on release; currentY is the press point's Y within
        /// the pressed control.
        /// </summary>
        private static bool isDragging = false;
        private static int currentY;
        /// <summary>
        /// Highlighted thumbnail, whose Tag holds the CAB path given to the installer.
        /// </summary>
        private PictureBox picSelected;
        private IContainer components = null;
        private MainMenu mainMenu1;
        private MenuItem mnuInstall;
        private MenuItem menuItem2;
        private MenuItem mnuOptions;
        private MenuItem mnuAbout;
        private MenuItem mnuExit;
        private Panel pnlScroll;
        private Panel pnlThumbs;
        private Panel pnlTop;
        private Label lblTitle;
        private Label lblWait;
        private Button btnClose;
        private PictureBox picWait;


        public frmMain()
        {
            this.InitializeComponent();
        }

        #region Menu

        private void mnuExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            frmAbout o = new frmAbout();
            o.ShowDialog();
            o.Dispose();
        }

        /// <summary>
        /// Retrieves startup options, will display options dialog
        /// if options are not found
        /// </summary>
        /// <returns></returns>
        private bool GetSettings()
        {
            // A missing key (OpenSubKey returns null) or a missing value makes a call below throw,
            // which lands in the catch and shows the options dialog.
            RegistryKey rk;
            try
            {
                rk = Registry.LocalMachine;
                rk = rk.OpenSubKey(@"Software\HDWallS", false);
                // The key is closed before the value is used, so a missing value (null) does not
                // leave it open.
                object value = rk.GetValue("StartupFolder");
                rk.Close();
                StartupFolder = value.ToString();
            }
            catch
            {
                frmOptions frm = new frmOptions();
                frm.btnClose.Text = "Exit";

                // Cancel exits and returns false so nothing is listed; OK rereads recursively, so
                // the dialog comes back until the registry names an existing folder.
                if (frm.ShowDialog() == DialogResult.Cancel)
                {
                    Application.Exit();
                    return false;
                }
                else
                {
                    frm.Dispose();
                    return GetSettings();
                }
            }
            // A stored folder that no longer exists gets the same dialog and retry.
            if (!Directory.Exists(StartupFolder))
            {
                frmOptions frm = new frmOptions();
                frm.btnClose.Text = "Exit";
                if (frm.ShowDialog() == DialogResult.Cancel)
                {
                    Application.Exit();
                    return false;
                }
                else
                {
                    frm.Dispose();
                    return GetSettings();
                }
            }
            return true;
        }

        private void mnuInstall_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            picWait.Image = Resources.images_128_black;
            picWait.Visible = true;

            // With the top bar and grid disposed the form cannot be used again, so the method ends
            // by exiting the application.
            pnlTop.Dispose();
            pnlThumbs.Dispose();

            lblWait.Visible = true;

            this.Refresh();
            // Under Mono the screen shows the refresh only once pending messages are handled.
            Application.DoEvents();

            Process wceload = new Process();
            wceload.StartInfo.FileName = @"\Windows\wceload.exe";
            // wceload.exe is the Windows CE CAB installer: /noui hides its prompts, /delete 0
            // keeps the CAB in the folder, and quoting keeps paths with spaces whole.
            wceload.StartInfo.Arguments = "/delete 0 /noui \"" + picSelected.Tag + "\"";
            wceload.Start();
            this.Activate();
            wceload.WaitForExit();

            Cursor.Current = Cursors.Default;

            if (wceload.ExitCode != 0)
                MessageBox.Show("An error occured during installation: " + wceload.ExitCode);

            Application.Exit();
        }

        #endregion

        private void frmMain_Load(object sender, EventArgs e)
        {
            // False means the user cancelled the options dialog and the application is exiting.
            if (GetSettings())
                DisplayThumbnails();
        }

        private void DisplayThumbnails()
        {
            string[] thumbFiles = Directory.GetFiles(StartupFolder, "*.cab");
            picSelected = null;
            LastThumbCol = thumbPos.None;
            LastThumbRow = 0;
            // Reset the shared grid state and the scroll position so a reload starts at the
            // top-left cell with a one-row panel.
            pnlThumbs.Top = 0;
            pnlThumbs.Height = 232;
            //Unload the pictureboxes if there are any
            for (int i = pnlThumbs.Controls.Count - 1; i >= 0; i--)
            {
                // Disposing a control removes it from the collection, so the loop runs backwards
                // to keep the remaining indexes valid. Its picture is a bitmap of its own, which
                // the control does not dispose, so it is disposed here.
                Image thumbImage = ((PictureBox)pnlThumbs.Controls[i]).Image;
                pnlThumbs.Controls[i].Dispose();
                thumbImage.Dispose();
            }
            if(thumbFiles.Length > 0)
            {
                foreach (string file in thumbFiles)
                {
                    AddThumbnail(file);
                }
                UpdateSelectedThumb((PictureBox)pnlThumbs.Controls[0]);
                mnuInstall.Enabled = true;
            }
            else
            {
                // An empty folder gets the options dialog: Cancel exits, and OK rereads the
                // settings and reloads, recursing until a folder with a CAB file is chosen.
                frmOptions frm = new frmOptions();
                frm.btnClose.Text = "Exit";
                if ( frm.ShowDialog() == DialogResult.Cancel)
                {
                    Application.Exit();
                    return;
                }
                else
                {
                    frm.Dispose();
                    if (GetSettings())
                        DisplayThumbnails();
                }
            }

        }

        private void AddThumbnail(string fileName)
        {

            PictureBox pb = new PictureBox();
            // Cells are 160x232, three across the 480-wide panel.
            pb.Size = new Size(160, 232);
            pb.BackColor = Color.Black;
            pb.SizeMode = PictureBoxSizeMode.CenterImage;

            thumbPos curPos = thumbPos.None;
            // Cells fill left, center, right, then wrap. Example: the fourth file finds Right,
            // goes to (0, 232) in row 1, and the panel grows from 232 to 464.
            if (LastThumbCol == thumbPos.None)
            {
                pb.Location = new Point(0, 0);
                curPos = thumbPos.Left;
            }
            else if (LastThumbCol == thumbPos.Left)
            {
                pb.Location = new Point(160, LastThumbRow*232);
                curPos = thumbPos.Center;
            }
            else if (LastThumbCol == thumbPos.Center)
            {
                pb.Location = new Point(320, LastThumbRow*232);
                curPos = thumbPos.Right;
            }
            else if (LastThumbCol == thumbPos.Right)
            {
                pb.Location = new Point(0, (LastThumbRow + 1)*232);
                curPos = thumbPos.Left;
                LastThumbRow++;
                pnlThumbs.Height += 232;
            }
            LastThumbCol = curPos;

            // The preview sits beside the CAB: \Walls\blue.cab gives \Walls\blue-P.jpg, after
            // cutting the four-character .cab extension.
            string thumbPath = fileName.Substring(0, fileName.Length - 4) + "-P.jpg";
            if (File.Exists(thumbPath))
            {
                // The preview is scaled to a fixed 140x203 copy whatever its size, and the loaded
                // bitmap is disposed so only the copy is kept.
                Bitmap bmp = new Bitmap(140, 203, PixelFormat.Format24bppRgb);
                Bitmap thumb = new Bitmap(thumbPath);
                Graphics g = Graphics.FromImage(bmp);
                g.DrawImage( thumb, new Rectangle(0,0, bmp.Width, bmp.Height), new Rectangle(0,0,thumb.Width, thumb.Height), GraphicsUnit.Pixel );
                pb.Image = bmp;
                g.Dispose();
                thumb.Dispose();
            }
            else
            {
                pb.Image = Resources.tile_default;
            }

            // Tag carries the CAB path to the title and the installer. Thumbnails share the
            // panel's mouse handlers, so a press selects the thumbnail and also starts a drag,
            // while a press on bare panel only drags.
            pb.Tag = fileName;
            pb.MouseDown += new MouseEventHandler(this.pnlThumbs_MouseDown);
            pb.MouseMove += new MouseEventHandler(this.pnlThumbs_MouseMove);
            pb.MouseUp += new MouseEventHandler(this.pnlThumbs_MouseUp);
            pnlThumbs.Controls.Add(pb);
        }

        private void pnlThumbs_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender.GetType() == typeof (PictureBox))
            {
                UpdateSelectedThumb((PictureBox) sender);
            }

            // Set the isDragging flag to true.
            isDragging = true;
            // e.Y is relative to the pressed control, which moves with the panel, so this point
            // stays under the finger.
            currentY = e.Y;
        }

        /// <summary>
        /// Restores the old selection's black, centered look before highlighting the new one; the
        /// title is the bare file name, e.g. blue for \Walls\blue.cab.
        /// </summary>
        private void UpdateSelectedThumb(PictureBox selPB)
        {
            if (picSelected != null)
            {
                picSelected.BackColor = Color.Black;
                picSelected.SizeMode = PictureBoxSizeMode.CenterImage;
            }
            picSelected = selPB;
            lblTitle.Text = Path.GetFileNameWithoutExtension((string) picSelected.Tag);
            picSelected.BackColor = Color.LightGray;
            picSelected.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        private void pnlThumbs_MouseUp(object sender, MouseEventArgs e)
        {
            // Reset the flag whenever the mouse is up.
            isDragging = false;
        }

        private void pnlThumbs_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging && pnlThumbs.Height > pnlScroll.Height)
            {
                // Shift by how far the pressed point has drifted from where it was grabbed;
                // because e.Y is measured in the moving control, currentY is not updated.
                int newPos = pnlThumbs.Top + (e.Y - currentY);
                if (newPos > 0) newPos = 0;
                // Clamp Top between the negative overflow and 0. Example: a 928-high grid in a
                // 690-high area keeps Top within -238 to 0.
                if (newPos < pnlScroll.Height - pnlThumbs.Height) newPos = pnlScroll.Height - pnlThumbs.Height;
                pnlThumbs.Top = newPos;
                pnlThumbs.Refresh();
            }
        }

        private void mnuOptions_Click(object sender, EventArgs e)
        {
            frmOptions f = new frmOptions();
            f.btnClose.Text = "Close";
            // Only OK rereads the settings and rebuilds the grid; Cancel keeps the current list.
            if (f.ShowDialog() == DialogResult.OK)
            {
                f.Dispose();
                if (GetSettings())
                    DisplayThumbnails();
            }
            else
            {
                f.Dispose();
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.mnuInstall = new MenuItem();
            this.menuItem2 = new MenuItem();
            this.mnuOptions = new MenuItem();
            this.mnuExit = new MenuItem();
            this.mnuAbout = new MenuItem();
            this.pnlScroll = new Panel();
            this.picWait = new PictureBox();
            this.lblWait = new Label();
            this.pnlThumbs = new Panel();
            this.pnlTop = new Panel();
            this.btnClose = new Button();
            this.lblTitle = new Label();
            this.pnlScroll.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mnuInstall);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // mnuInstall
            // 
            this.mnuInstall.Enabled = false;
            this.mnuInstall.Text = "Set Wallpaper";
            this.mnuInstall.Click += new EventHandler(this.mnuInstall_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.MenuItems.Add(this.mnuOptions);
            this.menuItem2.MenuItems.Add(this.mnuExit);
            this.menuItem2.MenuItems.Add(this.mnuAbout);
            this.menuItem2.Text = "Menu";
            // 
            // mnuOptions
            // 
            this.mnuOptions.Text = "Options...";
            this.mnuOptions.Click += new EventHandler(this.mnuOptions_Click);
            // 
            // mnuExit
            // 
            this.mnuExit.Text = "Exit";
            this.mnuExit.Click += new EventHandler(this.mnuExit_Click);
            // 
            // mnuAbout
            // 
            this.mnuAbout.Text = "About...";
            this.mnuAbout.Click += new EventHandler(this.mnuAbout_Click);
            // 
            // pnlScroll
            // 
            this.pnlScroll.BackColor = Color.Black;
            this.pnlScroll.Controls.Add(this.picWait);
            this.pnlScroll.Controls.Add(this.lblWait);
            this.pnlScroll.Controls.Add(this.pnlThumbs);
            this.pnlScroll.Dock = DockStyle.Bottom;
            this.pnlScroll.Location = new Point(0, 75);
            this.pnlScroll.Name = "pnlScroll";
            this.pnlScroll.Size = new Size(480, 690);
            // 
            // picWait
            // 
            this.picWait.Location = new Point(176, 408);
            this.picWait.Name = "picWait";
            this.picWait.Size = new Size(128, 128);
            this.picWait.Visible = false;
            // 
            // lblWait
            // 
            this.lblWait.BackColor = Color.Black;
            this.lblWait.Font = new Font("Verdana", 9F, FontStyle.Bold);
            this.lblWait.ForeColor = Color.White;
            this.lblWait.Location = new Point(48, 219);
            this.lblWait.Name = "lblWait";
            this.lblWait.Size = new Size(385, 66);
            this.lblWait.Text = "Setting wallpaper, please wait...";
            this.lblWait.TextAlign = ContentAlignment.TopCenter;
            this.lblWait.Visible = false;
            // 
            // pnlThumbs
            // 
            this.pnlThumbs.BackColor = Color.Black;
            this.pnlThumbs.Location = new Point(0, 0);
            this.pnlThumbs.Name = "pnlThumbs";
            this.pnlThumbs.Size = new Size(480, 232);
            this.pnlThumbs.MouseMove += new MouseEventHandler(this.pnlThumbs_MouseMove);
            this.pnlThumbs.MouseDown += new MouseEventHandler(this.pnlThumbs_MouseDown);
            this.pnlThumbs.MouseUp += new MouseEventHandler(this.pnlThumbs_MouseUp);
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = Color.DimGray;
            this.pnlTop.Controls.Add(this.btnClose);
            this.pnlTop.Controls.Add(this.lblTitle);
            this.pnlTop.Dock = DockStyle.Fill;
            this.pnlTop.Location = new Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new Size(480, 75);
            // 
            // btnClose
            // 
            this.btnClose.BackColor = Color.DimGray;
            this.btnClose.ForeColor = Color.Silver;
            this.btnClose.Location = new Point(418, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(59, 52);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "X";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = Color.DimGray;
            this.lblTitle.Font = new Font("Verdana", 9F, FontStyle.Bold);
            this.lblTitle.ForeColor = Color.White;
            this.lblTitle.Location = new Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(412, 75);
            this.lblTitle.Text = "No Wallpaper Selected";
            // 
            // frmMain
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(480, 765);
            this.ControlBox = false;
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlScroll);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Location = new Point(0, 0);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "frmMain";
            this.Text = "HD Wallpaper";
            this.WindowState = FormWindowState.Maximized;
            this.Load += new EventHandler(this.frmMain_Load);
            this.pnlScroll.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        #endregion

        private enum thumbPos : int
        {
            Left,
            Center,
            Right,
            None
        }
    }
}
