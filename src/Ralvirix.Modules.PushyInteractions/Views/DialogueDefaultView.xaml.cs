/*
 * WPF user control whose content is defined entirely by its XAML markup.
 */
using System.Windows.Controls;

namespace Ralvirix.Modules.PushyInteractions.Views
{
    public partial class DialogueDefaultView : UserControl
    {
        public DialogueDefaultView()
        {
            InitializeComponent();
        }
    }
}
