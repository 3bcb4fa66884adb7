/*
 * Shows one promotion: SetPromo copies its header and text into the labels, keeps its link, and
 * shows the more link only when the promo's Linkon flag is set.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace RenteMex
{
    public partial class PromoBox : UserControl
    {
        private string _link;

        public PromoBox()
        {
            InitializeComponent();
        }

        public void SetPromo(Promo promo)
        {
            labelHeader.Text = promo.Header;
            labelText.Text = promo.Text;
            _link = promo.Link;
            linkLabelMore.Visible = promo.Linkon;
        }

        private void linkLabelMore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the link stored by the most recent SetPromo call.
            Process.Start(_link);
        }
    }
}
