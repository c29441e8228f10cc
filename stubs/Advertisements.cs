// A stand-in for the ad service: always ready; showing an ad prints a line.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady() => true;
        public static void Show() => Console.WriteLine("ad: an ad was shown");
    }
}
