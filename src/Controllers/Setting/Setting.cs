/*
 * The values sit on a UnitySingleton, so other code reads them through Instance, as
 * ServerRequestManager does for UrlServer. Each initializer is only a default, and the scene's
 * serialized value takes its place.
 */
using Pics.Models;
using UnityEngine;

namespace Pics.Controllers.Setting
{
    /// <summary>
    /// The game's tuned values, as set in the inspector. Sprites are filled by the scene.
    /// </summary>
    public class Setting : UnitySingleton<Setting>
    {
        public Sprite BackLitter;

        // Coin shop. MoneyBuyStore has one entry more than there are offer positions (six);
        // MoneyDollars[i] is the price of MoneyBuyStore[i] (the store buttons read both at i-1).
        public int[] MoneyBuyStore = { 100, 250, 600, 1300, 2800, 6000, 13000 };
        public float[] MoneyDollars = { 0.99f, 1.99f, 3.99f, 7.99f, 14.99f, 29.99f, 59.99f };
        /// <summary>
        /// Six entries, each twice the MoneyBuyStore entry at the same index: 100 becomes 200 and
        /// 6000 becomes 12000.
        /// </summary>
        public int[] DoubleMoneyBuyStore = { 200, 500, 1200, 2600, 5600, 12000 };
        /// <summary>
        /// Six entries, the same length as BenefitDoubleMoneyBuyStore and DoubleMoneyBuyStore, one
        /// for each offer position.
        /// </summary>
        public int[] BenefitMoneyBuyStore = { 0, 25, 50, 60, 85, 100 };
        public int[] BenefitDoubleMoneyBuyStore = { 100, 150, 200, 220, 270, 300 };
        public int TimePromo = 24;
        public int TimeNotPromo = 48;
        public int ShareActivityMinutes = 60;
        public int ShareHours = 24;
        public int CountMoneyAdw = 25;
        public int MoneyStart = 200;
        public int BonusDay = 1;
        public int DailyBonus = 50;

        // Game.
        public int PriceUseAHint = 50;
        public int TimeToHint = 60;
        public int CountFalseAnswerToHint = 3;
        public int StarToMoney = 2;
        public int CountCardOnClick = 3;
        public int MaxCountBuyOnClick = 3;
        public int BuyOnClickMoney = 10;
        public float TimeEffect = 3f;
        /// <summary>
        /// Each pulse vector stretches one axis by a tenth: x to 1.1 for width and y to 1.1 for
        /// height, with the other axes kept at 1.
        /// </summary>
        public Vector3 VectorWidthPulse = new Vector3(1.1f, 1f, 1f);
        public Vector3 VectorHeightPulse = new Vector3(1f, 1.1f, 1f);
        public float DurationShowHideContinue = 0.3f;
        public float DurationPulse = 0.5f;
        public int CountLevelForBeggar = 10;
        public int CountStepDayBeggar = 3;

        // Ads.
        public int CountMinutesNotAppodeal = 3;
        public int StartLevelShowAppodealInterstitial = 3;
        public float ProbabilityShowInterstitial = 0.5f;
        /// <summary>
        /// Both arrays hold the same three minute values.
        /// </summary>
        public int[] MinutesPauseShowVideoRussian = { 5, 10, 30 };
        public int[] MinutesPauseShowVideoAllNotRussian = { 5, 10, 30 };

        // Packs, friends, reminders (seconds).
        public string[] SortirovkaPack = { "sale", "new" };
        public int ProgressArcMaxFriendsCount = 5;
        public Vector2 CellSizeFriendJacke = new Vector2(900, 150);
        /// <summary>
        /// In seconds, 86400 is one day, 604800 is seven days and 2592000 is thirty days.
        /// </summary>
        public float StartNotificationSecondDay = 86400;
        public float StartNotificationSecondSevenDay = 604800;
        public float StartNotificationSecondThirty = 2592000;

        // Addresses.
        public string UrlServer = "http://pics.test/api/";
        public string UrlConfig = "http://pics.test/config.json";
        public string UrlPlayMarket = "http://store.pics.test/app";
        public string URLInstagram = "http://instagram.pics.test/pics";
        public string UrlVk = "http://vk.pics.test/pics";
        public string UrlFacebook = "http://facebook.pics.test/pics";
        public string GameVk = "100001";
        public string GroupVk = "100002";
        public string Attachments = "http://pics.test/share";
    }
}
