/*
 * Random picking helpers for lists and sequences. An empty or null list, and an empty sequence,
 * yield default(T).
 */
using System.Collections.Generic;
using System.Linq;

public static class ArraysExtensions {
	public static T PeekRandomItem<T>(this List<T> list) {
		if (list.IsNullOrEmpty()) {
			return default(T);
		}
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	public static T PopRandomItem<T>(this List<T> list) {
		var item = list.PeekRandomItem();
		// Remove drops the first item equal to the pick, which may sit at a different index when
		// the list holds duplicates.
		list.Remove(item);
		return item;
	}

	public static bool IsNullOrEmpty<T>(this List<T> list) {
		return list == null || list.Count == 0;
	}

	public static T PeekRandomItem<T>(this IEnumerable<T> collection) {
		return collection.ElementAtOrDefault(UnityEngine.Random.Range(0, collection.Count()));
	}
}
