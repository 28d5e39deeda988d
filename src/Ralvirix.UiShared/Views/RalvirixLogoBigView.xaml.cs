using System.Windows.Controls;

namespace Ralvirix.UiShared.Views
{
    /// <summary>
    /// Interaction logic for RalvirixLogoBigView.xaml
    /// </summary>
    public partial class RalvirixLogoBigView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and adds no behaviour.
        /// </summary>
        public RalvirixLogoBigView()
        {
            InitializeComponent();
        }
    }
}
