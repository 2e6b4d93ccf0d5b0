/*
 * Shows an about window as soon as the object is built. It fills a read-only text box with the
 * assembly's major and minor version followed by fixed contact lines, and makes each link label
 * open a fixed web address when clicked.
 */
using System;

using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace EscProgrammer
{
    public partial class frmAbtUs : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.LinkLabel linkLabel2;

        public frmAbtUs()
        {
            InitializeComponent();
            // Shown from the constructor, so creating an instance is enough to display it.
            this.Show();

            richTextBox1.Text = "NovaLink v. " + Assembly.GetExecutingAssembly().GetName().Version.Major.ToString() + "." + Assembly.GetExecutingAssembly().GetName().Version.Minor.ToString() + "\r\n© 2010 Sample Devices Ltd.\r\n100 Example Street\r\nSpringfield, ST 00000\r\nTel : 000-555-0100\r\n";

            linkLabel1.Text = "Website : http://www.vendor.example";
            linkLabel1.LinkBehavior = LinkBehavior.NeverUnderline;
            linkLabel1.AutoSize = true;
            // Click handlers are attached here, not in InitializeComponent, and the texts set here
            // replace the designer placeholders.
            linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(linkLabel1_click);

            linkLabel2.Text = "Tutorials : http://www.youtube.com";
            linkLabel2.LinkBehavior = LinkBehavior.NeverUnderline;
            linkLabel2.AutoSize = true;
            linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(linkLabel2_click);
        }
        private void linkLabel1_click(object sender, EventArgs e)
        {
        // Opens the same address that the constructor writes into linkLabel1's text, so the two
        // should be changed together.
        System.Diagnostics.Process.Start("http://www.vendor.example");
        }

        private void linkLabel2_click(object sender, EventArgs e)
        {
        System.Diagnostics.Process.Start("http://www.youtube.com");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.linkLabel2);
            this.panel1.Controls.Add(this.linkLabel1);
            this.panel1.Controls.Add(this.richTextBox1);
            this.panel1.Location = new System.Drawing.Point(12, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(268, 221);
            this.panel1.TabIndex = 0;
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.BackColor = System.Drawing.SystemColors.Control;
            this.linkLabel1.Location = new System.Drawing.Point(38, 129);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(55, 13);
            this.linkLabel1.TabIndex = 1;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "linkLabel1";
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBox1.Location = new System.Drawing.Point(12, 21);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(243, 173);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            // 
            // linkLabel2
            // 
            this.linkLabel2.BackColor = System.Drawing.SystemColors.Control;
            this.linkLabel2.Location = new System.Drawing.Point(38, 153);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new System.Drawing.Size(139, 13);
            this.linkLabel2.TabIndex = 1;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Text = "Tutorials : youtube.com";
            // 
            // frmAbtUs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Controls.Add(this.panel1);
            this.Name = "frmAbtUs";
            this.Text = "About Nova Link";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
