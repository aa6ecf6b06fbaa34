using System;
using Notifications;

namespace Pics.Utils
{
    /// <summary>
    /// Local reminders on the device, each in a numbered slot.
    /// </summary>
    public class NotificationUtil
    {
        public static NotificationUtil Instance { get; } = new NotificationUtil();

        public void CleanNotification(int id)
        {
            LocalNotification.CancelNotification(id);
        }

        /// <summary>
        /// addMoney shows the coins picture, for a reminder that promises coins.
        /// </summary>
        public void NotificationMessage(int id, string title, string body, float delaySeconds, bool addMoney)
        {
            LocalNotification.SendNotification(id, TimeSpan.FromSeconds(delaySeconds), title, body, addMoney ? "coins" : null);
        }
    }
}
