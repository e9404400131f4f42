namespace BV_Map_Locator {
    partial class GoogleMap {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.WebBrowser wbMap;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.wbMap = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // wbMap
            // 
            this.wbMap.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbMap.Name = "wbMap";
            // 
            // GoogleMap
            // 
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.wbMap);
            this.Name = "GoogleMap";
            this.Text = "Google Map";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
