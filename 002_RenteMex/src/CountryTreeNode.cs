/*
 * A TreeNode that carries three flags and a Path string next to its usual text and children.
 */
using System.Windows.Forms;

namespace RenteMex
{
    public class CountryTreeNode : TreeNode
    {
        public bool IsParent { get; set; }
        public bool Disabled { get; set; }
        public bool UDP { get; set; }
        public string Path { get; set; }
    }
}
