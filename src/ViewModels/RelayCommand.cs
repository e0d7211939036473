/*
 * An ICommand whose enabled state is fixed when it is made: CanExecute answers only from the
 * disabled flag, and Execute passes the parameter to the action without consulting it.
 */
using System;
using System.Windows.Input;

namespace Downloads
{
    /// <summary>
    /// A command that runs its action; a disabled command can't be executed.
    /// </summary>
    internal sealed class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly bool disabled;

        public RelayCommand(Action execute) : this(execute, false)
        {
        }

        public RelayCommand(Action<object> execute) : this(execute, false)
        {
        }

        /// <summary>
        /// A parameterless action is wrapped so that the command parameter is ignored.
        /// </summary>
        public RelayCommand(Action execute, bool disabled) : this(parameter => execute(), disabled)
        {
        }

        public RelayCommand(Action<object> execute, bool disabled)
        {
            this.execute = execute;
            this.disabled = disabled;
        }

        /// <summary>
        /// The enabled state never changes, so there is nothing to raise and handlers are not kept.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        public bool CanExecute(object parameter)
        {
            return !disabled;
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
