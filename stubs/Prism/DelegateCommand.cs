// Stand-in for Prism.Core's DelegateCommand, which is not served here: the constructor and
// members this project calls, and ICommand so WPF can bind it.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _executeMethod;

        public DelegateCommand(Action executeMethod)
        {
            _executeMethod = executeMethod;
        }

        // CanExecute never changes, so there is nothing to raise.
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public void Execute()
        {
            _executeMethod();
        }

        public bool CanExecute()
        {
            return true;
        }

        void ICommand.Execute(object parameter)
        {
            Execute();
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute();
        }
    }
}
