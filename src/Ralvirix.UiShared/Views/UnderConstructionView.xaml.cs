/*
 * Code-behind for a placeholder control. The constructor only loads its markup.
 */
using System.Windows.Controls;

namespace Ralvirix.UiShared.Views
{
    public partial class UnderConstructionView : UserControl
    {
        public UnderConstructionView()
        {
            InitializeComponent();
        }
    }
}
