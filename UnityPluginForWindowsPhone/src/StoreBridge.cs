/*
 * Static store members that do no work and return fixed answers, such as a constant device name
 * and trial mode that always reads true.
 */
using System;

namespace UnityPluginForWindowsPhone
{
    public class StoreBridge
    {
        public static string GetDeviceName { get { return "Not Windows Phone"; } }
        public static bool IsTrial { get { return true; } }
        public static void rateAndReview() { }
        public static void BuyFullVersion(String id) { }
        /// <summary>
        /// Always returns false, and IsTrial keeps returning true whatever is called.
        /// </summary>
        public static bool SwitchTrialMode() { return false; }
        public static void showDetail(String id) { }
        public static void moregame() { }
    }
}
