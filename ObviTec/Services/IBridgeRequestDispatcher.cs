using System.Windows.Input;

using ObviTec.Data.Messages;

namespace ObviTec.Services
{
    /// <summary>
    /// Provides mechanism to send bridge requests and register request handlers
    /// </summary>
    public interface IBridgeRequestDispatcher
    {
        /// <summary>
        /// The model is optional and defaults to null.
        /// </summary>
        void Send<TBridgeRequest>(object model = null) where TBridgeRequest : BridgeRequestBase;

        /// <summary>
        /// Registers the command that handles requests of the type TBridgeRequest.
        /// </summary>
        void RegisterCommandHandler<TBridgeRequest>(ICommand commandHandler) where TBridgeRequest : BridgeRequestBase;
    }
}
