/*
 * Shows a borderless, maximized black screen of fixed-position images and text labels, opened
 * modally from the main form's About menu. Controls are placed in pixels for a 480x800 client area
 * with auto scaling off and scrolling on, so anything beyond the visible area is reached by
 * scrolling. Its single button sits in a bottom panel and closes the form.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace HDWallS
{
    public class frmAbout : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private PictureBox pictureBox1;
        private Label label1;
        private Button button1;
        private Label label2;
        private LinkLabel linkLabel1;
        private Label label3;
        private Label label4;
        private PictureBox pictureBox2;
        private Panel panel1;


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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (frmAbout));
            this.pictureBox1 = new PictureBox();
            this.label1 = new Label();
            this.button1 = new Button();
            this.label2 = new Label();
            this.linkLabel1 = new LinkLabel();
            this.label3 = new Label();
            this.label4 = new Label();
            this.pictureBox2 = new PictureBox();
            this.panel1 = new Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = (Image) (resources.GetObject("pictureBox1.Image"));
            this.pictureBox1.Location = new Point(112, 44);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(256, 256);
            // 
            // label1
            // 
            this.label1.Font = new Font("Verdana", 14F, FontStyle.Bold);
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(3, 526);
            this.label1.Name = "label1";
            this.label1.Size = new Size(474, 38);
            this.label1.Text = "HDWall v0.24b";
            this.label1.TextAlign = ContentAlignment.TopCenter;
            // 
            // button1
            // 
            this.button1.BackColor = Color.Black;
            this.button1.ForeColor = Color.White;
            this.button1.Location = new Point(3, 3);
            this.button1.Name = "button1";
            this.button1.Size = new Size(119, 45);
            this.button1.TabIndex = 2;
            this.button1.Text = "Close";
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // label2
            // 
            this.label2.Font = new Font("Verdana", 9F, FontStyle.Bold);
            this.label2.ForeColor = Color.White;
            this.label2.Location = new Point(3, 329);
            this.label2.Name = "label2";
            this.label2.Size = new Size(474, 26);
            this.label2.Text = "CAB Wallpaper Selector";
            this.label2.TextAlign = ContentAlignment.TopCenter;
            // 
            // linkLabel1
            // 
            this.linkLabel1.Font = new Font("Verdana", 8F, FontStyle.Underline);
            this.linkLabel1.ForeColor = Color.LightSteelBlue;
            this.linkLabel1.Location = new Point(3, 615);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(474, 58);
            this.linkLabel1.TabIndex = 6;
            this.linkLabel1.Text = "http://forum.example/showthread.php?t=1";
            this.linkLabel1.TextAlign = ContentAlignment.TopCenter;
            // 
            // label3
            // 
            this.label3.BackColor = Color.Black;
            this.label3.Font = new Font("Verdana", 9F, FontStyle.Regular);
            this.label3.ForeColor = Color.White;
            this.label3.Location = new Point(3, 579);
            this.label3.Name = "label3";
            this.label3.Size = new Size(474, 26);
            this.label3.Text = "by wallfan @ xda-developers";
            this.label3.TextAlign = ContentAlignment.TopCenter;
            // 
            // label4
            // 
            this.label4.Font = new Font("Verdana", 9F, FontStyle.Bold);
            this.label4.ForeColor = Color.White;
            this.label4.Location = new Point(3, 303);
            this.label4.Name = "label4";
            this.label4.Size = new Size(474, 26);
            this.label4.Text = "HDWallS";
            this.label4.TextAlign = ContentAlignment.TopCenter;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = (Image) (resources.GetObject("pictureBox2.Image"));
            this.pictureBox2.Location = new Point(176, 380);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(128, 128);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.button1);
            this.panel1.Location = new Point(333, 731);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(126, 51);
            // 
            // frmAbout
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoScroll = true;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(480, 800);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.Location = new Point(0, 0);
            this.Name = "frmAbout";
            this.Text = "frmAbout";
            this.WindowState = FormWindowState.Maximized;
            this.KeyDown += new KeyEventHandler(this.frmAbout_KeyDown);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        public frmAbout()
        {
            this.InitializeComponent();
        }

        private void menuItem1_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Closing ends the caller's ShowDialog, and the caller disposes the form afterwards.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void frmAbout_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                    break;
            }
        }
    }
}
