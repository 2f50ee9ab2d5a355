/*
 * Publish/subscribe contract in which each subscriber object registers one callback per message
 * type.
 */
using System;
namespace ObviTec.Data.Services
{
	public interface IMessagingService
    {
		void Send<TMessage>(TMessage message) where TMessage : class;
		void Subscribe<TMessage>(object subscriber, Action<TMessage> callback) where TMessage : class;
		void Unsubscribe<TMessage>(object subscriber) where TMessage : class;
    }
}
