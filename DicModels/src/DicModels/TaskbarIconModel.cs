/*
 * Provides an ICommand whose behaviour comes from assignable delegates, nested inside an otherwise
 * empty TaskbarIconModel class.
 */
using System;
using System.Windows.Input;

namespace DicModels
{
    public class TaskbarIconModel
    {
        public class DelegateCommand : ICommand
        {
            public Action CommandAction { get; set; }
            public Func<bool> CanExecuteFunc { get; set; }

            public void Execute(object parameter)
            {
                // The parameter is ignored, and with no action assigned, executing does nothing.
                CommandAction?.Invoke();
            }

            public bool CanExecute(object parameter)
            {
                // With no predicate set, the command is always executable.
                return CanExecuteFunc == null || CanExecuteFunc();
            }

            public event EventHandler CanExecuteChanged
            {
                // Bound controls re-query CanExecute whenever WPF raises RequerySuggested, not
                // when these delegates are changed.
                add => CommandManager.RequerySuggested += value;
                remove => CommandManager.RequerySuggested -= value;
            }
        }
    }
}
