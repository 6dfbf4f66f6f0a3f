/*
 * An event bus keyed by data type: handlers subscribe for a type T, and values of T are pushed.
 */
using System;

namespace SharedLogic.Events
{
	public interface IEventManager
	{
		void PushEvent<T>(T eventData);

		void SubscribeTo<T>(Action<T> eventHadler);

		void UnSubscribeTo<T>(Action<T> eventHadler);
	}
}
