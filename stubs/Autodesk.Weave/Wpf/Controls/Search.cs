// Stand-in for Autodesk.Weave.Wpf.Controls.Search of the Weave WPF toolkit: the search box is a text box
// whose Text is the search text.
using System.Windows.Controls;

namespace Autodesk.Weave.Wpf.Controls;

public class Search : TextBox
{
}
