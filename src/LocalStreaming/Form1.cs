/*
 * Shows a small window with a progress image while a WebBrowser control loads a temporary HTML
 * page that embeds the miniserver.jar applet through an object tag, then closes as soon as the
 * page finishes loading. Closing ends the message loop of the form's thread, and disposal deletes
 * the page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace LocalStreaming
{
    public class Form1 : Form
    {
        public Form1()
        {
            this.InitializeComponent();
        }
        public string URL;
        private string htmlPath;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            this.CenterToParent();

            // GetTempFileName creates an empty .tmp file; it is renamed to .html so the browser
            // treats the page as HTML.
            var path = Path.GetTempFileName();
            // The applet archive points at miniserver.jar in the application's startup folder.
            string htmlContent = "<object id=\"msrv\" classid=\"clsid:8AD9C840-044E-11D1-B3E9-00805F499D93\" width=\"1\" height=\"1\" name=\"miniserver\" align=\"middle\" codebase=\"http://java.sun.com/update/1.6.0/jinstall-6u31-windows-i586.cab\"><param name=\"code\" value =\"CToolkitStarter.class\" ><param name=\"archive\" value=\"" + Path.Combine(Application.StartupPath, "miniserver.jar") + "\" ><param name=\"name\" value=\"miniserver\" ><param name=\"type\" value=\"application/x-java-applet;version=1.5\"><param name=\"scriptable\" value=\"true\"> <param name=\"mayscript\" value=\"yes\"></object>";
            if (Path.GetExtension(path) != ".html")
            {
                var newpath = Path.ChangeExtension(path, ".html");
                File.Move(path, newpath);
                path = newpath;
            }
            htmlPath = path;
            File.WriteAllText(path, htmlContent);
            // The handler is attached before Navigate, so the completion of this page is always
            // seen.
            webBrowser1.DocumentCompleted += wb_DocumentCompleted;
            webBrowser1.Navigate(path);
        }

        private void wb_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // The window stays open only until the first document completes.
            this.Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel)
            {
                // Ends this thread's message loop unless a handler cancelled the close.
                Application.ExitThread();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The designer-assigned image is disposed by hand here; PictureBox disposal does not
            // release it. Dispose may run twice, since ending the thread disposes its forms too.
            if (progressIndicator.Image != null)
            {
                progressIndicator.Image.Dispose();
                progressIndicator.Image = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // The page is removed once the browser that showed it is gone.
            if (htmlPath != null)
            {
                File.Delete(htmlPath);
                htmlPath = null;
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.progressIndicator = new System.Windows.Forms.PictureBox();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.progressIndicator)).BeginInit();
            this.SuspendLayout();
            // 
            // progressIndicator
            // 
            this.progressIndicator.BackColor = System.Drawing.Color.Transparent;
            this.progressIndicator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressIndicator.Image = global::LocalStreaming.Properties.Resources.download;
            this.progressIndicator.Location = new System.Drawing.Point(0, 0);
            this.progressIndicator.Name = "progressIndicator";
            this.progressIndicator.Size = new System.Drawing.Size(134, 112);
            this.progressIndicator.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.progressIndicator.TabIndex = 8;
            this.progressIndicator.TabStop = false;
            // 
            // webBrowser1
            // 
            this.webBrowser1.AllowWebBrowserDrop = false;
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(134, 112);
            this.webBrowser1.TabIndex = 9;
            this.webBrowser1.WebBrowserShortcutsEnabled = false;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(33)))), ((int)(((byte)(33)))));
            this.ClientSize = new System.Drawing.Size(134, 112);
            this.Controls.Add(this.progressIndicator);
            this.Controls.Add(this.webBrowser1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            ((System.ComponentModel.ISupportInitialize)(this.progressIndicator)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        protected PictureBox progressIndicator;
        private WebBrowser webBrowser1;
    }
}
