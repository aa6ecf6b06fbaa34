using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Pics.Controllers.Dialog.ProgressLoadPack;
using Pics.Controllers.LoadJSON;
using Pics.Controllers.LoadPackSprite;
using Pics.Controllers.Main;
using Pics.Controllers.Pool;
using Pics.Controllers.TwoImage;
using Pics.Models;
using Pics.Models.Server;
using Pics.Models.Social;
using TMPro;
using UnityEngine;

namespace Pics.Controllers.Progress
{
    /// <summary>
    /// The progress screen of a bought pack: levels passed in the current language, the percent,
    /// the pack's picture, the pointer under its tile and the friends who play, ranked by level.
    /// </summary>
    public class ProgressController : MonoBehaviour
    {
        /// <summary>
        /// What a finished pack (stored level -1) counts for when its level count is unknown.
        /// </summary>
        public const int MaxCountLevel = 100;

        private const string PeoplePrefs = "_progressPeople";

        public CanvasGroup CanvasGroup;
        public float Duration;
        public TextMeshProUGUI LevelText;
        public TextMeshProUGUI ScoreCountText;
        public LoadText PercentText;
        public ImageViewController PackImage;
        public TriangleController Triangle;
        public RectTransform PeopleParent;

        private readonly List<PeopleController> _people = new List<PeopleController>();
        private readonly Dictionary<string, string> _names = new Dictionary<string, string>();
        private Pack _pack;
        private Action<Action> _onPlay;

        public bool Activity { get; private set; }

        /// <summary>
        /// Opens the screen for pack, or switches it to pack. A click on the pack already shown
        /// returns false and the caller closes the screen. onDone runs once the screen is shown.
        /// </summary>
        public bool SetPackages(Pack pack, Action<Action> onPlay, RectTransform jacket, Action onShowHeader,
            Action onAlignScroll, Action onHideGrid, Action onDone)
        {
            if (Activity && _pack == pack)
            {
                return false;
            }

            var opening = !Activity;
            Activity = true;
            _pack = pack;
            _onPlay = onPlay;
            gameObject.SetActive(true);
            onShowHeader?.Invoke();
            onAlignScroll?.Invoke();
            ShowPack(pack);
            Triangle.SetParentTransformToMove(jacket);
            CanvasGroup.DOKill();
            CanvasGroup.DOFade(1, opening ? Duration : 0).OnComplete(() =>
            {
                onHideGrid?.Invoke();
                onDone?.Invoke();
            });
            return true;
        }

        public void Hide(bool moment)
        {
            if (!Activity)
            {
                return;
            }

            Activity = false;
            _pack = null;
            _onPlay = null;
            ClearPeople();
            CanvasGroup.DOKill();
            CanvasGroup.DOFade(0, moment ? 0 : Duration).OnComplete(() =>
            {
                if (Activity) return;
                PackImage.Clear();
                gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// The play button. A pack whose content is missing is downloaded first; a finished pack is
        /// played again from its first level as a repeated passage.
        /// </summary>
        public void Play()
        {
            if (!Activity)
            {
                return;
            }

            var pack = _pack;
            if (pack.NotLoad)
            {
                MainController.Instance.OnClicPackPurchased(pack);
                return;
            }

            var prefs = SettingsPrefs.Instance;
            var count = CountLevels(pack.Id);
            if (count > 0 && Level(pack.Id, count) >= count && (!prefs.ActivityCurrentLevelPackRepeatedPassage(pack.Id)
                                                                || prefs.GetCurrentLevelPackRepeatedPassage(pack.Id) >= count))
            {
                prefs.SetActivityCurrentLevelPackRepeatedPassage(pack.Id, true);
                prefs.SetCurrentLevelPackRepeatedPassage(pack.Id, 0);
            }

            // Once the game screen is up, this screen is put away at once behind it.
            _onPlay(() => Hide(true));
        }

        /// <summary>
        /// Number of levels in the pack's unpacked content, 0 when it is not on disk.
        /// </summary>
        internal static int CountLevels(string idPack)
        {
            try
            {
                var levels = new LoadLevelsJson(idPack);
                var count = 0;
                while (levels.LoadLevel(count) != null) count++;
                return count;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Levels passed in the current language; a finished pack (-1) counts as all of them.
        /// </summary>
        internal static int Level(string idPack, int count)
        {
            var level = SettingsPrefs.Instance.GetCurrentLevelPack(idPack);
            return level == -1 ? (count > 0 ? count : MaxCountLevel) : level;
        }

        /// <summary>
        /// "3 of 10" in the current language, or the level alone while the content is not on disk.
        /// </summary>
        internal static string ProgressText(string idPack)
        {
            var count = CountLevels(idPack);
            return ProgressText(Level(idPack, count), count);
        }

        private static string ProgressText(int level, int count)
        {
            return count > 0 ? string.Format(LoadLocalizeJson.Instance.LocaleString("pack_progress"), level, count) : level.ToString();
        }

        private void ShowPack(Pack pack)
        {
            var count = CountLevels(pack.Id);
            var level = Level(pack.Id, count);
            LevelText.text = ProgressText(level, count);
            PercentText.SetText(count > 0 ? Math.Min(100, level * 100 / count) : 0);
            ScoreCountText.text = string.Empty;
            LoadResources.Instance.LoadImageUrlOrLocale(pack.UrlPromo, (sprite, load) =>
            {
                if (_pack == pack) PackImage.ChangeJacket(sprite, load);
            });

            // The last known ranking shows at once; the server's answer replaces it.
            var cached = PlayerPrefs.GetString(PeoplePrefs + pack.Id).Split(';').Where(s => s.Length > 0)
                .Select(s => new PlayerInfo(s)).Where(p => p.Id != null).ToList();
            ShowPeople(cached, level);

            var server = ServerRequestManager.Instance;
            var platform = SocialPlatformFactory.Instance.CurrentSocialPlatfom();
            var friends = SettingsPrefs.Instance.FriendsId.FindAll(id => id.Length > 0);
            if (friends.Count > 0)
            {
                if (platform.IsLoggedIn)
                {
                    platform.GetFriends(true, infos => infos.ForEach(info => _names[info.Id] = info.Name));
                }

                server.SendRequest(new ScoreListRequest(platform.SocialPlatform, friends, players =>
                    {
                        PlayerPrefs.SetString(PeoplePrefs + pack.Id, string.Join(";", players.Select(p => p.Description())));
                        if (_pack == pack) ShowPeople(players, level);
                    }, null, pack.Id));
            }

            // The server counts the players whose levels in this language add up to the player's.
            var total = Config.Instance.Packs.Where(p => p.Purchased).Sum(p => Math.Max(0, SettingsPrefs.Instance.GetCurrentLevelPack(p.Id)));
            if (total > 0)
            {
                server.SendRequest(new ScoreCountRequest(total, players =>
                {
                    if (_pack == pack)
                        ScoreCountText.text = string.Format(LoadLocalizeJson.Instance.LocaleString("score_count"), players);
                }, null));
            }
        }

        /// <summary>
        /// Friends and the player, ranked by level; nothing is shown without friends.
        /// </summary>
        private void ShowPeople(List<PlayerInfo> friends, int level)
        {
            ClearPeople();
            if (friends.Count == 0)
            {
                return;
            }

            var self = new PlayerInfo(SocialPlatformFactory.Instance.CurrentSocialPlatfom().UserId, level, false);
            var all = friends.Append(self).OrderByDescending(p => p.CurrentLevel).ToList();
            for (var i = 0; i < all.Count; i++)
            {
                var people = PoolController.Instance.PeoplePool.CreatePop();
                people.SetParent(PeopleParent);
                people.SetPlayer(all[i], all[i] == self ? LoadLocalizeJson.Instance.LocaleString("progress_you")
                    : _names.TryGetValue(all[i].Id, out var name) ? name : string.Empty, i + 1);
                _people.Add(people);
            }
        }

        private void ClearPeople()
        {
            foreach (var people in _people)
            {
                PoolController.Instance.PeoplePool.DeletePush(people);
            }

            _people.Clear();
        }
    }
}
