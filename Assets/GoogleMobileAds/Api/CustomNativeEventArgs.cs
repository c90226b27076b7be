using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event payload holding the custom native template ad involved.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the native ad associated with this event.
        /// </summary>
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
