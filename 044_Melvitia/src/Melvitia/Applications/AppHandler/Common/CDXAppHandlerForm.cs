using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Melvitia.Applications.AppHandler.Common
{
    public class CDXAppHandlerForm : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        public CDXAppHandlerForm()
        {
            InitializeComponent();
        }

        private void CDXAppHandlerForm_Activated(object sender, EventArgs e)
        {
            var form = (Form)sender;
            // Moving the form off screen and closing it on first activation lets the process take
            // the foreground without leaving a visible window, which ends the Application.Run
            // loop.
            form.SetDesktopBounds(-100, -100, 10, 10);
            form.Close();
        }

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
            this.components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Text = "Form1";
            this.Activated += CDXAppHandlerForm_Activated;
            this.ShowInTaskbar = false;
        }

        #endregion
    }
}
