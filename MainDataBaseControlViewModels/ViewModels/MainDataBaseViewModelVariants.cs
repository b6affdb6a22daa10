/*
 * Supplies the database view model whose two table collections also carry a localized category
 * caption. Default entries are removed from both collections after construction and after every
 * data-table reset.
 */
using System.Collections.Generic;
using System.Resources;
using MainDataBaseControl.Resources;
using DataBaseCore;

namespace MainDataBaseControl.ViewModels
{
    public class MainDatabaseViewModelVariants : MainDatabaseViewModel
    {

        public MainDatabaseViewModelVariants(ManagementModel model, ResourceManager manager = null, NewViewModel viewModel = null,
            List<string> columnsToSkip = null)
            : base(model, manager, viewModel, columnsToSkip)
        {
            // Runs after the base constructor has created and filled both collections. The default
            // arguments trim both collections but leave the model's entries in place.
            RemoveDefaults();
        }

        public override void InitTables(ResourceManager manager = null)
        {
            BaseTables = new TablesCollectionViewModelVariants(this, manager) { TablesName = Strings.SelectSourcePartsTable, CategoriesName = Strings.SelectSourcePartsCategory };
            UsedTables = new TablesCollectionViewModelVariants(this, manager) { TablesName = Strings.SelectUsedPartsTable, CategoriesName = Strings.SelectUsedPartsCategory }; 
        }

        public override void ResetDataTables(ResourceManager manager = null, NewViewModel viewModel = null, List<string> columnsToSkip = null)
        {
            base.ResetDataTables(manager, viewModel, columnsToSkip);
            RemoveDefaults();
        }

    }
}
