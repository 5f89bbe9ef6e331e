/*
 * Shows the wallpaper folder full screen in a borderless form. The constructor fills the text box
 * from frmMain.StartupFolder. Save writes the box's text to the StartupFolder value under
 * HKEY_LOCAL_MACHINE\Software\HDWallS and then sets DialogResult to OK, which ends a modal dialog.
 * Close carries DialogResult.Cancel, so it ends the dialog without writing anything.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

#endregion

namespace HDWallS
{
    /// <summary>
    /// Full-screen borderless options screen; Save stores the folder that GetSettings reads.
    /// </summary>
    public class frmOptions : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private Label label1;
        private TextBox txtFolder;
        private Button btnSave;
        public Button btnClose;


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
            this.label1 = new Label();
            this.txtFolder = new TextBox();
            this.btnSave = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new Font("Verdana", 9F, FontStyle.Bold);
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(3, 80);
            this.label1.Name = "label1";
            this.label1.Size = new Size(474, 26);
            this.label1.Text = "Wallpaper folder";
            // 
            // txtFolder
            // 
            this.txtFolder.Font = new Font("Verdana", 9F, FontStyle.Regular);
            this.txtFolder.Location = new Point(3, 112);
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.Size = new Size(474, 30);
            this.txtFolder.TabIndex = 0;
            // 
            // btnSave
            // 
            this.btnSave.BackColor = Color.Black;
            this.btnSave.ForeColor = Color.White;
            this.btnSave.Location = new Point(208, 731);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(119, 45);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.BackColor = Color.Black;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.ForeColor = Color.White;
            this.btnClose.Location = new Point(336, 731);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(119, 45);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            // 
            // frmOptions
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(480, 800);
            this.ControlBox = false;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.txtFolder);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Location = new Point(0, 0);
            this.Name = "frmOptions";
            this.Text = "frmOptions";
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(false);
        }
        #endregion

        public frmOptions()
        {
            this.InitializeComponent();
            // Showing the folder in use means pressing Save without an edit writes the same value
            // back.
            this.txtFolder.Text = frmMain.StartupFolder;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // CreateSubKey opens the key, or creates it if it is absent, before the text is
            // written exactly as typed.
            RegistryKey rk = Registry.LocalMachine.CreateSubKey(@"Software\HDWallS");
            rk.SetValue("StartupFolder", this.txtFolder.Text);
            rk.Close();
            this.DialogResult = DialogResult.OK;
        }
    }
}
