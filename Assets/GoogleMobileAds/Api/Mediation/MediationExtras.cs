using System.Collections.Generic;

namespace GoogleMobileAds.Api.Mediation
{
    /// <summary>
    /// An extra object is an additional parameter added to the ad request to provide additional
    /// information about how an ad should be fetched. Specifically, it provides SDK provided Unity
    /// ad adapter with params for ad request. To create a extra object for a ad request, please create
    /// a class that inherits this class.
    /// Please refer to https://developers.google.com/admob/unity/mediation/unity#get_network_extras for more information.
    /// </summary>
    public abstract class MediationExtras
    {
        /// <summary>
        /// Key-value mapping that declares extra headers.
        /// </summary>
        public Dictionary<string, string> Extras { get; protected set; }

        /// <summary>
        /// Every concrete extras type must give a builder class name for Android here and for iOS
        /// below; only subclasses can assign Extras.
        /// </summary>
        public abstract string AndroidMediationExtraBuilderClassName { get; }

        public abstract string IOSMediationExtraBuilderClassName { get; }
    }
}
