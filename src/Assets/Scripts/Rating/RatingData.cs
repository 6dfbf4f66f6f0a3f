/*
 * Keeps one integer counter per rating type and stores them in PlayerPrefs as one separator-joined
 * string. Load restores values by position in key order, Cache writes them, and Drop zeroes all
 * counters and saves.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
namespace Rating {
	public class RatingData  {

		private Dictionary<RatingType, int> _iterators; 
		private const string PREFS_NAME = "rt_data";
		private const char PREFS_SEPARATOR = ';';

		public RatingData() {
			_iterators =  new Dictionary<RatingType, int> ();
			_iterators.Add (RatingType.VIP, 0);
			_iterators.Add (RatingType.SURVIVAL, 0);
			_iterators.Add (RatingType.HUNTERS, 0);
			_iterators.Add (RatingType.RESOURCE, 0);
		}
		
		public void Load()  {
			if (PlayerPrefs.HasKey(PREFS_NAME)) {
				var pstr = PlayerPrefs.GetString (PREFS_NAME, null).Split(PREFS_SEPARATOR);
				int i = 0;
				// Keys are copied to a list so values can be reassigned while looping.
				foreach (var v in new List<RatingType> (_iterators.Keys)) {
					_iterators [v] = int.Parse(pstr[i]);
					i++;
				}
			}
		}

		public int GetValue (RatingType type) {
			return _iterators [type];
		}

		public void AddValue (RatingType type, int incrementValue) {
			_iterators [type] += incrementValue;
		}

		public void AddValue (RatingType type) {
			_iterators [type] += 1;
		}

		public void Cache() {
			var i = string.Empty;
			foreach  (var v in _iterators.Values) {
				// Each value gets a trailing separator, so four zeros become "0;0;0;0;" and
				// splitting yields an unused empty last part.
				i += v.ToString() + PREFS_SEPARATOR.ToString();
			}
			PlayerPrefs.SetString (PREFS_NAME, i);
		}
		
		public void Drop() {
			foreach  (var v in new List<RatingType> (_iterators.Keys)) {
				_iterators [v] = 0;
			}
			Cache ();
		}
	}
}
