using Pics.Controllers.Dialog.BuyMoney;
using TMPro;
using UnityEngine;

namespace Pics.Controllers
{
    /// <summary>
    /// Writes a countdown as text.
    /// </summary>
    public static class PromoTimerController
    {
        /// <summary>
        /// Returns the time left as hours:minutes:seconds and writes it into text when there is one.
        /// With fitWidth, a time under an hour drops its hours and the text is narrowed from
        /// widthHours to widthMinutes.
        /// </summary>
        public static string UpdateTextStatic(TextMeshProUGUI text, int seconds, bool fitWidth = false,
            float widthHours = 190f, float widthMinutes = 130f)
        {
            var hours = seconds >= BuyMoneyController.SecondHour || !fitWidth;
            var value = hours
                ? string.Format(PromoController.Format(), seconds / BuyMoneyController.SecondHour,
                    seconds % BuyMoneyController.SecondHour / BuyMoneyController.SecondMinutes, seconds % BuyMoneyController.SecondMinutes)
                : string.Format("{0:00}:{1:00}", seconds / BuyMoneyController.SecondMinutes, seconds % BuyMoneyController.SecondMinutes);
            if (text != null)
            {
                text.text = value;
                if (fitWidth)
                {
                    var rect = text.GetComponent<RectTransform>();
                    rect.sizeDelta = new Vector2(hours ? widthHours : widthMinutes, rect.sizeDelta.y);
                }
            }
            return value;
        }
    }
}
