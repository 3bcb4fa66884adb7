/*
 * Offers a paid license: the buy button opens the order page with Process.Start and then closes
 * the form, while the close button or Escape returns Cancel.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace RenteMex
{
    // Opened when a country that only paid users get is chosen.
    public class BuyForm : Form
    {
        public BuyForm()
        {
            InitializeComponent();
        }

        private void buttonBuy_Click(object sender, EventArgs e)
        {
            Process.Start("https://shop.example/order");
            // Close on a form shown with ShowDialog leaves its DialogResult as Cancel, because the
            // buy button sets no result of its own.
            Close();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.labelText = new System.Windows.Forms.Label();
            this.buttonBuy = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelText
            // 
            this.labelText.Location = new System.Drawing.Point(12, 12);
            this.labelText.Name = "labelText";
            this.labelText.Size = new System.Drawing.Size(300, 40);
            this.labelText.Text = "Эта страна доступна только с платной лицензией.";
            // 
            // buttonBuy
            // 
            this.buttonBuy.Location = new System.Drawing.Point(12, 60);
            this.buttonBuy.Name = "buttonBuy";
            this.buttonBuy.Size = new System.Drawing.Size(190, 28);
            this.buttonBuy.Text = "КУПИТЬ КОД АКТИВАЦИИ";
            this.buttonBuy.Click += new System.EventHandler(this.buttonBuy_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(212, 60);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(100, 28);
            this.buttonClose.Text = "ЗАКРЫТЬ";
            // 
            // BuyForm
            // 
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(324, 100);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.buttonBuy);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BuyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Платная лицензия";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label labelText;
        private System.Windows.Forms.Button buttonBuy;
        private System.Windows.Forms.Button buttonClose;
    }
}
