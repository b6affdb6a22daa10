using System;
using System.Windows.Input;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// Command made from a delegate; without a predicate it can always execute.
    /// </summary>
    public class CommandHelper : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public CommandHelper(Action<object> execute, Predicate<object> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Never raised: CanExecute asks the predicate afresh each time.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
