/*
 * Connects bridge request types to the messaging service: Send builds a request of the given type
 * around a model and publishes it, and RegisterCommandHandler subscribes so that a published
 * request of that type hands its model to the command. The messaging service comes from the
 * resolver at construction.
 */
namespace ObviTec.Services
{
    using System;
    using System.Windows.Input;

    using ObviTec.Data.Messages;
    using ObviTec.Data.Services;

    public class BridgeRequestDispatcher : IBridgeRequestDispatcher
    {
        private IMessagingService _messagingService;

        public BridgeRequestDispatcher()
        {
            this._messagingService = Resolver.Resolve<IMessagingService>();
        }

        public void RegisterCommandHandler<TBridgeRequest>(ICommand commandHandler) where TBridgeRequest : BridgeRequestBase
        {
            this._messagingService.Subscribe<TBridgeRequest>(
                this,
                (bridgeRequest) =>
                    {
                        commandHandler.Execute(bridgeRequest.Model);
                    });
        }

        public void Send<TBridgeRequest>(object model) where TBridgeRequest : BridgeRequestBase
        {
            // Activator.CreateInstance<T> needs a public parameterless constructor on the request
            // type.
            var request = Activator.CreateInstance<TBridgeRequest>();
            request.Model = model;
            this._messagingService.Send(request);
        }
    }
}
