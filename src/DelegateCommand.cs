/*
 * Adapts a pair of delegates to WPF's ICommand: Execute passes the parameter to the action, and
 * CanExecute is true whenever no predicate was given.
 */
using System;
using System.Windows.Input;

namespace BatteryARM
{
    class DelegateCommand : ICommand
    {
        private Action<object> execute;
        private Func<object, bool> canExecute;

        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged 
        { 
            // Handlers join CommandManager.RequerySuggested, so WPF asks CanExecute again by
            // itself after input changes.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        public bool CanExecute(object parameter)
        {
            return this.canExecute == null || this.canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            this.execute(parameter);
        }
    }
}
