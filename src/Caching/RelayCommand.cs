/*
 * Adapts an action and an optional predicate into a WPF ICommand.
 */
namespace Caching {
    using System;
    using System.Windows.Input;
    /// <summary>
    /// Handlers are attached to CommandManager.RequerySuggested, so WPF decides when bound controls
    /// re-check CanExecute.
    /// </summary>
    public class RelayCommand : ICommand { private readonly Predicate<object> canExecute;private readonly Action<object> execute;public RelayCommand(Action<object> execute) : this(execute, null) { }public RelayCommand(Action<object> execute, Predicate<object> canExecute) { this.execute = execute;this.canExecute = canExecute; }public event EventHandler CanExecuteChanged { add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }
        /// <summary>
        /// With no predicate the command can always execute.
        /// </summary>
        public bool CanExecute(object parameter) { if(canExecute != null) return canExecute(parameter); return true; }
        public void Execute(object parameter) { execute(parameter); } }
}
