/*
 * Pairs the link a house banner opens with its downloaded texture; InHouseAdsManager caches one
 * per ad size.
 */
using UnityEngine;

namespace VelraVel.Common.Runtime.Ads.InHouse
{
	public struct AdBannerData
	{
		public AdBannerData( string url, Texture2D texture2D ) : this()
		{
			Url = url;
			Texture2D = texture2D;
		}
		
		public string Url { get; private set; }
		
		public Texture2D Texture2D { get; private set; }
	}
}
