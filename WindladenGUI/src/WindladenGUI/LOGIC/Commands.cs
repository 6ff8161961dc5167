/*
 * Adapts two delegates into a WPF ICommand. Execute and CanExecute pass the parameter straight to
 * the delegates supplied at construction. CanExecuteChanged handlers are attached to
 * CommandManager.RequerySuggested, so WPF asks CanExecute again on its own input and focus events
 * instead of on explicit notifications.
 */
using System;
using System.Windows.Input;

namespace WindladenGUI.LOGIC
{
    public class Commands : ICommand
    {

        private ICommandOnExecute _execute;
        private ICommandOnCanExecute _canExecute;

        public Commands(ICommandOnExecute onExecuteMethod, ICommandOnCanExecute onCanExecuteMethod)
        {
            _execute = onExecuteMethod;
            _canExecute = onCanExecuteMethod;
        }

        public event EventHandler CanExecuteChanged {
                    add { CommandManager.RequerySuggested += value; }
                    remove { CommandManager.RequerySuggested -= value; }
        }
        public bool CanExecute(object parameter)
        {
                    return _canExecute(parameter);
        }
        public void Execute(object parameter)
        {
                    _execute(parameter);
        }


        public delegate void ICommandOnExecute(object parameter);
        public delegate bool ICommandOnCanExecute(object parameter);
    }
}
