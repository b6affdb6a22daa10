using System.Reflection;
using DataTypes;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// A grid row: the record it shows and one parameter per column. A name that is not a column
    /// gives a null parameter.
    /// </summary>
    public class RowViewModel
    {
        public RowViewModel(DataGridViewModel parent, object model)
        {
            Parent = parent;
            Model = model;
            Parameters = new SafeDictionary<string, ParameterViewModel>();
        }

        public object Model { get; }

        public DataGridViewModel Parent { get; }

        public SafeDictionary<string, ParameterViewModel> Parameters { get; }

        /// <summary>
        /// Reads one parameter's value from the model again.
        /// </summary>
        public void UpdateRow(string name, BindingFlags flags)
        {
            var parameter = Parameters[name];
            if (parameter != null)
            {
                parameter.UpdateValue(Model, flags, true);
            }
        }

        /// <summary>
        /// Reads every parameter's value from the model again.
        /// </summary>
        public void UpdateRow(BindingFlags flags, bool notify)
        {
            foreach (var parameter in Parameters.Values)
            {
                parameter.UpdateValue(Model, flags, notify);
            }
        }
    }
}
