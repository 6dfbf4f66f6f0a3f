/*
 * Delivers events to subscribers grouped by the event's generic type, holding each subscriber's
 * target only through a WeakReference so the manager does not keep it alive. SubscribeTo stores
 * the target and method of an instance delegate, not the delegate itself. PushEvent invokes each
 * live entry by reflection, and UnSubscribeTo nulls the matching entry. Entries that were nulled
 * or whose target has been collected are skipped by the counting and lookup methods, and are
 * pruned from the list only on the next PushEvent for that type.
 */
using System;
using System.Collections.Generic;

namespace SharedLogic.Events{
	public class EventManager:IEventManager{
		private System.Collections.Generic.Dictionary<Type, List<ActionContainer>> _cache;

		public EventManager(){
			_cache = new Dictionary<Type, List<ActionContainer>> ();
		}

		private bool IsTargetAlive(ActionContainer container){
			return container != null && container.TargetReference.IsAlive && container.TargetReference.Target != null;
		}

		private bool IsTargetAlive(WeakReference reference){
			return reference.IsAlive && reference.Target != null;
		}

		public void PushEvent<T>(T eventData){
			// The key is the compile-time T, so PushEvent<Base>(derivedInstance) reaches only Base
			// subscribers, not subscribers of the derived type.
			Type type = typeof(T);

			if(_cache.ContainsKey(type)){
				var list = _cache[type];

				int c = list.Count;
				// The count is read once, so an entry added by a handler during this loop is not
				// invoked until the next push.
				for(int i = 0; i != c; i++){

					var item = list[i];

					if(IsTargetAlive(item)){
						item.Method.Invoke(item.TargetReference.Target, new object[] { eventData});
					}
					else{
						//If reference is dead for any reason, we will remove it
						list[i] = null; 
					}
				}

				// Compacts both dead targets and entries nulled by UnSubscribeTo.
				list.RemoveAll(x=>x == null);
			}
		}

		public void SubscribeTo<T>(Action<T> eventHadler){
			// ReSharper disable once ExpressionIsAlwaysNull
			if(eventHadler.Target == null)
				throw new NotImplementedException ("Delegate does not contain a reference to the Target.Events for static delegates that does not contains links for non-static objects not implemented.");

			var	type = typeof(T);

			AddTypeToCashIfNotExists<T> ();

			// Duplicates are found by target identity plus MethodInfo, so the same method on
			// another instance is still accepted.
			if(IsSubscribed<T>(eventHadler))
				throw new Exception ("Already subscribed to this event");
			_cache [type].Add (new ActionContainer (eventHadler.Target, eventHadler.Method));
		}

		private void AddTypeToCashIfNotExists<T>(){
			Type type = typeof(T);

			if(!_cache.ContainsKey(type))
				_cache.Add (type, new List<ActionContainer>());
		}

		public void UnSubscribeTo<T>(Action<T> eventHadler){
			// ReSharper disable once ExpressionIsAlwaysNull
			if(eventHadler.Target == null)
				throw new NotImplementedException ("Delegate does not contain a reference to the Target.Events for static delegates that does not contains links for non-static objects not implemented.");
			
			Type type = typeof(T);

			if(_cache.ContainsKey(type)){
				var list = _cache [type];

				int c = list.Count;
				for(int i = 0; i != c; i++){

					var item = list[i];
					if(IsTargetAlive(item) && IsEqual(eventHadler, item)){
						// Only the first live match is cleared, and the slot stays null until a
						// PushEvent for this type removes it.
						list[i] = null;
						break;
					}
				}
			}
		}

		private static bool IsEqual<T>(Action<T> eventHadler, ActionContainer container){
			// Targets are compared by reference, since both sides are typed as object.
			return container.TargetReference.Target == eventHadler.Target && container.Method == eventHadler.Method;
		}

		public int SubscribedCount<T>(){
			Type type = typeof(T);

			if(_cache.ContainsKey(type)){
				var list = _cache [type];

				int c = list.Count, count = 0;
				for(int i = 0; i != c; i++){

					var item = list[i];
					if(IsTargetAlive(item)){
						count++;
					}
				}

				return count;
			}

			return 0;
		}

		public bool IsSubscribed<T>(Action<T> eventHadler){
			Type type = typeof(T);

			if(_cache.ContainsKey(type)){
				var list = _cache [type];

				int c = list.Count;
				for(int i = 0; i != c; i++){

					var item = list[i];
					if(IsTargetAlive(item) && IsEqual(eventHadler, item)){
						return true;
					}
				}
			}

			return false;
		}
	}
}
