using System;
using System.Windows.Input;

namespace Telvelor.UI.Commands
{
    /// <summary>
    /// Command that can always run and hands its parameter, cast to T, to the execute delegate.
    /// </summary>
    public class ParameterizedCommand<T> : ICommand
    {
        private readonly Action<T> _Execute;

        public ParameterizedCommand(Action<T> execute)
        {
            _Execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _Execute((T)parameter);
        }
    }
}
