/*
 * Serializable data classes for the banner configuration: a version, an application ID and a list
 * of banners, each with an active flag, ID, file, link and weight.
 */
using System.Collections.Generic;
using System;

namespace GALMEZA.CrossPromo
{
	[Serializable]
	public sealed class BannerInfo
	{
		public bool Active { get; set; }
		public string Banner_ID { get; set; }
		public string Banner_File {get; set;}
		public string Banner_Link {get; set;}
		/// <summary>
		/// Used as the random-pick weight, and a banner with a Percent of zero or less is never
		/// shown.
		/// </summary>
		public int Percent {get; set;}
	} 

	[Serializable]
	public sealed class BannersConfig
	{
		public int Version { get; set; }
		public int Application_ID { get; set; }
		public List<BannerInfo> Banners { get; set; }
	}
}
