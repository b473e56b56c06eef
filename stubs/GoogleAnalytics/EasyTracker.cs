// Stands in for the Google Analytics SDK for Windows Phone (GoogleAnalytics), a service: each screen view sent is written to the console.
using System;

namespace GoogleAnalytics
{
    public static class EasyTracker
    {
        private static readonly Tracker _tracker = new Tracker();
        public static Tracker GetTracker() => _tracker;
    }

    public sealed class Tracker
    {
        public void SendView(string screenName) => Console.WriteLine("Analytics: view " + screenName);
    }
}
