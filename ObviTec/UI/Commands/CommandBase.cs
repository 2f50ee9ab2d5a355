/*
 * Base for command wrappers; each subclass assigns Command in its constructor.
 */
namespace ObviTec.UI.Commands
{
    using System.Windows.Input;

    public abstract class CommandBase
    {
        #region Properties

        public ICommand Command { get; protected set; }

        #endregion
    }
}
