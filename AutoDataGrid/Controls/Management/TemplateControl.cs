using System.Windows.Controls;
using System.Windows.Data;

namespace AutoDataGrid.Controls.Management
{
    /// <summary>
    /// Shows its DataContext as its content.
    /// </summary>
    public class TemplateControl : ContentControl
    {
        public TemplateControl()
        {
            SetBinding(ContentProperty, new Binding());
        }
    }
}
