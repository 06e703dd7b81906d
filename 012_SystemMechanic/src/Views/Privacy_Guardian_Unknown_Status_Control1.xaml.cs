/*
 * A plain user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace SM.PrivacyGuardian
{
    public partial class PGUnknownStatusControl1 : UserControl
    {
        public PGUnknownStatusControl1()
        {
            InitializeComponent();
        }
    }
}
