/*
 * Carries the failure text that AdmobAdsManager copies from the ad SDK's failure arguments and
 * passes to its own failure event subscribers.
 */
using System;

namespace VelraVel.Common.Runtime.Ads.Admob
{
	public class AdmobAdsFailedToLoadEventArgs : EventArgs
	{
		public AdmobAdsFailedToLoadEventArgs(string message)
		{
			Message = message;
		}
		
		public string Message { get; private set; }
	}
}
