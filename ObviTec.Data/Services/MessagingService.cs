/*
 * Keeps, for each message type, a list of subscriber objects with their callbacks; Send calls them
 * synchronously on the caller's thread, matching only the exact generic type argument, so
 * subscribers of a base type are not reached.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace ObviTec.Data.Services
{
	public class MessagingService : IMessagingService
	{
		private class MessageSubscriber
		{
			public object Subscriber { get; set; }
			public Action<object> Callback { get; set; }
		}

		/// <summary>
		/// Each list is replaced, never changed in place, so a Send enumerating an older list is
		/// unaffected by a concurrent Subscribe or Unsubscribe.
		/// </summary>
		private ConcurrentDictionary<Type, IEnumerable<MessageSubscriber>> _messageSubscribers;

		public MessagingService()
		{
			_messageSubscribers = new ConcurrentDictionary<Type, IEnumerable<MessageSubscriber>>();
		}

		public void Send<TMessage>(TMessage message) where TMessage : class
		{
			// The snapshot keeps a callback that subscribes or unsubscribes from altering this
			// loop; an exception from one callback stops delivery to the rest.
			var subscribers = GetSubscribers(typeof(TMessage)).ToList();

			foreach (var subscriber in subscribers)
				subscriber.Callback(message);
		}

		public void Subscribe<TMessage>(object subscriber, Action<TMessage> callback) where TMessage : class
		{
			// Read, copy and write back under one lock, so a subscriber added at the same time on
			// another thread is not overwritten.
			lock (_messageSubscribers)
			{
				var current = GetSubscribers(typeof(TMessage)).ToList();

				// A second Subscribe by the same object for the same type is ignored, and the
				// first callback stays.
				if (current.Where(s => s.Subscriber == subscriber).Count() > 0)
					return;

				// The typed callback is wrapped as Action<object>; the cast holds because Send
				// only passes TMessage values under this type key.
				current.Add(new MessageSubscriber { Subscriber = subscriber, Callback = (msg) => { callback((TMessage)msg); } });
				_messageSubscribers[typeof(TMessage)] = current;
			}
		}

		public void Unsubscribe<TMessage>(object subscriber) where TMessage : class
		{
			lock (_messageSubscribers)
			{
				var current = GetSubscribers(typeof(TMessage)).ToList();
				// Matches by reference; an unknown subscriber leaves the list unchanged, but an
				// entry for the type is still stored.
				current.RemoveAll(s => s.Subscriber == subscriber);
				_messageSubscribers[typeof(TMessage)] = current;
			}
		}

		private IEnumerable<MessageSubscriber> GetSubscribers(Type messageType)
		{
			// Entries are never removed from the dictionary, so a key found here is still present
			// for the indexer.
			if (!_messageSubscribers.ContainsKey(messageType))
				return new List<MessageSubscriber>();

			return _messageSubscribers[messageType];
		}
	}
}
