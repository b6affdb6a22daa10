/*
 * Supplies the database view model whose InitTables fills BaseTables and UsedTables with
 * TablesCollectionViewModelSingle instances titled from localized strings. It adds nothing else to
 * the base class.
 */
using System.Collections.Generic;
using System.Resources;
using MainDataBaseControl.Resources;
using DataBaseCore;

namespace MainDataBaseControl.ViewModels
{
    public class MainDatabaseViewModelSingle : MainDatabaseViewModel
    {
        public MainDatabaseViewModelSingle(ManagementModel model, ResourceManager manager = null, NewViewModel viewModel = null,
            List<string>  columnsToSkip = null)
            : base(model, manager, viewModel, columnsToSkip)
        {
        }

        public override void InitTables(ResourceManager manager = null)
        {
            BaseTables = new TablesCollectionViewModelSingle(this, manager) { TablesName = Strings.SelectSourcePartsTable };
            UsedTables = new TablesCollectionViewModelSingle(this, manager) { TablesName = Strings.SelectUsedPartsTable };
        }

    }
}
