namespace EscProgrammer {
    partial class FrmSuggBox {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.textSuggBoxInput = new System.Windows.Forms.TextBox();
            this.suggBoxSendbutton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textSuggBoxInput
            // 
            this.textSuggBoxInput.BackColor = System.Drawing.Color.White;
            this.textSuggBoxInput.Location = new System.Drawing.Point(12, 66);
            this.textSuggBoxInput.Multiline = true;
            this.textSuggBoxInput.Name = "textSuggBoxInput";
            this.textSuggBoxInput.Size = new System.Drawing.Size(268, 196);
            this.textSuggBoxInput.TabIndex = 0;
            // 
            // suggBoxSendbutton
            // 
            this.suggBoxSendbutton.Location = new System.Drawing.Point(205, 280);
            this.suggBoxSendbutton.Name = "suggBoxSendbutton";
            this.suggBoxSendbutton.Size = new System.Drawing.Size(75, 23);
            this.suggBoxSendbutton.TabIndex = 1;
            this.suggBoxSendbutton.Text = "Send";
            this.suggBoxSendbutton.UseVisualStyleBackColor = true;
            this.suggBoxSendbutton.Click += new System.EventHandler(this.suggBoxSendbutton_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(268, 39);
            this.label1.TabIndex = 2;
            this.label1.Text = "Please send us any suggestions or bugs about this CaltaZo Software. An internet " +
                "connection is required.";
            // 
            // FrmSuggBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(295, 320);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.suggBoxSendbutton);
            this.Controls.Add(this.textSuggBoxInput);
            this.Name = "FrmSuggBox";
            this.Text = "Suggestions Box";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textSuggBoxInput;
        private System.Windows.Forms.Button suggBoxSendbutton;
        private System.Windows.Forms.Label label1;
    }
}
