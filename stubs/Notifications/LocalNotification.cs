// Stand-in for the device's local notification plugin (the device is not here): scheduling and
// cancelling print "[notification] ...".
using System;
using System.Globalization;

namespace Notifications
{
    public static class LocalNotification
    {
        public static void SendNotification(int id, TimeSpan delay, string title, string message, string bigIcon)
        {
            Console.WriteLine("[notification] " + id + " in " + delay.TotalSeconds.ToString(CultureInfo.InvariantCulture)
                + " s: " + title + " / " + message + (string.IsNullOrEmpty(bigIcon) ? "" : " (icon " + bigIcon + ")"));
        }

        public static void CancelNotification(int id)
        {
            Console.WriteLine("[notification] " + id + " cancelled");
        }
    }
}
