/*
 * Receives five daily prayer and sun times and exposes the latest Android Location known to the
 * implementer.
 */
using System;
using Android.Locations;

namespace IXRIVAN.Interfaces
{
    internal interface IPrayerDemonstrator
    {
        void SetPrayer(TimeSpan sobh, TimeSpan zohr, TimeSpan asha, TimeSpan sunrise, TimeSpan sunset);
        Location LastLocation { get; }
    }
}
