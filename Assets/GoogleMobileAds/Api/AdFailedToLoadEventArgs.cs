/*
 * EventArgs subclass that carries one settable string, Message, to event handlers.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message
        {
            get;
            set;
        }
    }
}
