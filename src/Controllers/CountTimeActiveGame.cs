/*
 * Counts the seconds spent in the game across sessions and reports time achievements when set
 * totals are reached. Start loads the stored total and reports the thresholds already passed. A
 * self-rescheduling DOTween callback then adds AddSecond every AddSecond seconds and checks the
 * thresholds. The total is written back to SettingsPrefs on pause or quit.
 */
using DG.Tweening;
using Pics.Controllers.Main;
using Pics.Controllers.Progress;
using Pics.Models;

namespace Pics.Controllers
{
    public class CountTimeActiveGame : UnitySingleton<CountTimeActiveGame>
    {
        public int[] SecondsAchiev;
        public int AddSecond;

        private int _countSeconds;
        private SettingsPrefs _prefs;

        private void Start()
        {
            _prefs = SettingsPrefs.Instance;
            _countSeconds = _prefs.CountTimeActivityGame;
            // Walks the thresholds in array order, reports each one already met, and starts the
            // timer at the first unmet one; if every threshold is met, or the array is empty, the
            // timer never starts.
            foreach (var threshold in SecondsAchiev)
            {
                if (_countSeconds >= threshold)
                {
                    EventAchiev(threshold);
                }
                else
                {
                    StartTime();
                    break;
                }
            }
        }

        private void StartTime()
        {
            // Fires once after AddSecond seconds and then reschedules itself, so AddSecond 5 adds
            // 5 every 5 seconds.
            DOTween.Sequence().InsertCallback(AddSecond, () =>
            {
                _countSeconds += AddSecond;
                foreach (var threshold in SecondsAchiev)
                {
                    // A threshold is reported only when the running total equals it exactly, such
                    // as 60 reached from 0 in steps of 5, and at most one is reported per tick.
                    if (_countSeconds == threshold)
                    {
                        EventAchiev(threshold);
                        break;
                    }
                    if(threshold>SecondsAchiev[SecondsAchiev.Length-1])return;
                }
                
                StartTime();
            });
        }

        private void SetAchiev(string achiev)
        {
            FriendsUsingAppController.Instance.ReportProgress(achiev, 100f);
        }

        /// <summary>
        /// Only the first three thresholds map to achievement IDs; any other threshold reports
        /// nothing.
        /// </summary>
        private void EventAchiev(int threshold)
        {
            var achievementId = string.Empty;
            if (SecondsAchiev[0] == threshold)
            {
                achievementId = "ACHIEVEMENT_ID_1";
            }
            else if (SecondsAchiev[1] == threshold)
            {
                achievementId = "ACHIEVEMENT_ID_2";
            }
            else if (SecondsAchiev[2] == threshold)
            {
                achievementId = "ACHIEVEMENT_ID_3";
            }
            else return;

            SetAchiev(achievementId);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // pauseStatus is true on pausing, so resuming saves nothing.
            if (pauseStatus)
            {
                SaveCountSeconds();
            }
        }

        private void OnApplicationQuit()
        {
            SaveCountSeconds();
        }

        private void SaveCountSeconds()
        {
            _prefs.CountTimeActivityGame = _countSeconds;
        }
    }
}
