using AutoDataGrid.ViewModels;
using DataBaseCore;

namespace MainDataBaseControl.ViewModels
{
    public abstract partial class TablesCollectionViewModel
    {
        /// <summary>
        /// Shows the model's current value in the cell, such as a Name made unique.
        /// </summary>
        public static void SetParamValue(ParameterViewModel p, object model)
        {
            p.UpdateValue(model, DataGridViewModel.DefaultFlags, true);
        }

        /// <summary>
        /// Shows the model's current value together with the names it offers: a used model takes
        /// the names of its catalogue table again first.
        /// </summary>
        public static void SetParamValues(ParameterViewModel p, object model)
        {
            var used = model as UsedBaseModel;
            if (used != null)
            {
                used.GetNames();
            }
            SetParamValue(p, model);
        }
    }
}
