/*
 * Wraps a delegate as a command that a button can run, with an optional guard. Execute raises
 * Executing, runs the action and then raises Executed. Callers raise CanExecuteChanged so that
 * bound controls query CanExecute again.
 */
using System;

namespace VELVORA.Core.Commands
{
    /// <summary>
    /// A command with an execute action and an optional can-execute predicate. What the action
    /// throws goes to DefaultExecuteExceptionHandler when one is set; Executed follows only a
    /// successful run.
    /// </summary>
    public class DefaultCommand<T>
    {
        private readonly Action<T> execute;
        private readonly Predicate<T> canExecute;

        public static Action<Exception> DefaultExecuteExceptionHandler { get; set; }

        public DefaultCommand(Action<T> execute, Predicate<T> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;
        public event EventHandler Executing;
        public event EventHandler Executed;

        public bool CanExecute(T parameter = default(T))
        {
            // Without a predicate the command can always execute.
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(T parameter = default(T))
        {
            Executing?.Invoke(this, EventArgs.Empty);
            // Executing is raised even when the action then throws, so a listener of Executing
            // cannot count on a matching Executed.
            try
            {
                execute(parameter);
            }
            catch (Exception ex) when (DefaultExecuteExceptionHandler != null)
            {
                DefaultExecuteExceptionHandler(ex);
                return;
            }
            Executed?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Non-generic form for parameterless use: ControlExtensions.AddCommand calls Execute() with a
    /// null parameter.
    /// </summary>
    public class DefaultCommand : DefaultCommand<object>
    {
        public DefaultCommand(Action<object> execute, Predicate<object> canExecute = null)
            : base(execute, canExecute)
        {
        }
    }
}
