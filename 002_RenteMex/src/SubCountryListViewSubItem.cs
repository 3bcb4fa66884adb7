/*
 * ListView subitem that carries extra Path, Disabled and UDP values; ToString returns the
 * subitem's Name rather than its Text.
 */
using System.Windows.Forms;

namespace RenteMex
{
    public class SubCountryListViewSubItem : ListViewItem.ListViewSubItem
    {
        public string Path { get; set; }
        public bool Disabled { get; set; }
        public bool UDP { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }
}
