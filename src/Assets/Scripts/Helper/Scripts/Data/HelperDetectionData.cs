/*
 * Finds and caches the component of type T that belongs to a collider, keyed by the collider's
 * instance id. GetResource tries the collider's own object first, then its parents. Hits go into
 * the dictionary and misses go into the ignore list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace HelperSystem.Data
{
	public class HelperDetectionData<T> where T : Component
	{

		#region FIELDS
			
			List<int> _ignored;

			Dictionary<int, T> _cachedResources;

			private T _tempRes;

		#endregion

		#region INITIALIZE
			
			public HelperDetectionData ()
			{
				_ignored = new List<int>();
				_cachedResources = new Dictionary<int, T>();
			}

		#endregion

		#region METHODS

			public T GetResource(Collider col)
			{
				if (_ignored.Contains(col.GetInstanceID()))
				{
					return null;
				}

				if (!_cachedResources.TryGetValue(col.GetInstanceID(), out _tempRes))
				{
					_tempRes = col.GetComponent<T>();
					if (_tempRes == null)
					{
						_tempRes = col.GetComponentInParent<T>();
					}

					if (_tempRes == null)
					{
						// Once a collider is ignored, it keeps returning null even if a T is added
						// to it later.
						_ignored.Add(col.GetInstanceID());
						return null;
					}

					_cachedResources.Add(col.GetInstanceID(), _tempRes);
				}

				return _tempRes;
			}

		#endregion
	}
}
