namespace BV_Map_Locator {
    partial class Whois {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox txtWhois;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.txtWhois = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtWhois
            // 
            this.txtWhois.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtWhois.Font = new System.Drawing.Font("Courier New", 9F);
            this.txtWhois.Multiline = true;
            this.txtWhois.Name = "txtWhois";
            this.txtWhois.ReadOnly = true;
            this.txtWhois.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtWhois.WordWrap = false;
            // 
            // Whois
            // 
            this.ClientSize = new System.Drawing.Size(560, 420);
            this.Controls.Add(this.txtWhois);
            this.Name = "Whois";
            this.Text = "Whois";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
