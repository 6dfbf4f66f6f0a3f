/*
 * Holds rating entries, their rating type and when they were cached.
 */
using System;

namespace Rating {
	public class CachedRating {
		public GetRatingInfo[] RatingInfo;
		public RatingType RType;
		public DateTime CacheTime;
	}
}
