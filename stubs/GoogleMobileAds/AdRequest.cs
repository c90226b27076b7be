// Stand-in for the Google Mobile Ads plug-in's AdRequest and its Builder.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		private AdRequest( List<string> testDevices )
		{
			TestDevices = testDevices;
		}
		
		public List<string> TestDevices { get; private set; }
		
		/// <summary>
		/// Only test devices; the plug-in's Builder also takes keywords.
		/// </summary>
		public class Builder
		{
			private readonly List<string> _testDevices = new List<string>();
			
			public Builder AddTestDevice( string deviceId )
			{
				_testDevices.Add( deviceId );
				return this;
			}
			
			public AdRequest Build()
			{
				return new AdRequest( new List<string>( _testDevices ) );
			}
		}
	}
}
