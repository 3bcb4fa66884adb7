namespace RenteMex
{
    partial class PromoBox
    {
        private System.ComponentModel.IContainer components = null;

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
            this.labelHeader = new System.Windows.Forms.Label();
            this.labelText = new System.Windows.Forms.Label();
            this.linkLabelMore = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // labelHeader
            // 
            this.labelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(325, 18);
            this.labelHeader.TabIndex = 0;
            // 
            // labelText
            // 
            this.labelText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelText.Name = "labelText";
            this.labelText.TabIndex = 1;
            // 
            // linkLabelMore
            // 
            this.linkLabelMore.Dock = System.Windows.Forms.DockStyle.Right;
            this.linkLabelMore.Name = "linkLabelMore";
            this.linkLabelMore.Size = new System.Drawing.Size(70, 44);
            this.linkLabelMore.TabIndex = 2;
            this.linkLabelMore.TabStop = true;
            this.linkLabelMore.Text = "Подробнее";
            this.linkLabelMore.Visible = false;
            this.linkLabelMore.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelMore_LinkClicked);
            // 
            // PromoBox
            // 
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.linkLabelMore);
            this.Controls.Add(this.labelHeader);
            this.Name = "PromoBox";
            this.Size = new System.Drawing.Size(325, 62);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label labelHeader;
        private System.Windows.Forms.Label labelText;
        private System.Windows.Forms.LinkLabel linkLabelMore;
    }
}
