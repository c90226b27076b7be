/*
 * EventArgs subclass carrying a settable reward type string and a numeric amount.
 */
using System;

using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }
}
