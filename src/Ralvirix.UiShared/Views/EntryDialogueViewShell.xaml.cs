/*
 * Code-behind that only loads the markup of this shell control. It adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace Ralvirix.UiShared.Views
{
    /// <summary>
    /// Interaction logic for EntryDialogueViewShell.xaml
    /// </summary>
    public partial class EntryDialogueViewShell : UserControl
    {
        public EntryDialogueViewShell()
        {
            InitializeComponent();
        }
    }
}
