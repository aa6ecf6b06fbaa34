/*
 * Loads friends' scores in one pack for a progress display. It sends the given user ids for a
 * social platform to packs_score_list/ plus the platform's string value. Each returned user who
 * has the pack becomes a PlayerInfo carrying that pack's score. The list is capped at
 * Setting.ProgressArcMaxFriendsCount, keeps reply order, and goes to the success callback,
 * followed by onComplete.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pics.Controllers.Main;
using Pics.Controllers.Setting;
using Pics.Models.Social;
using SimpleJSON;
using UnityEngine;

namespace Pics.Models.Server
{
    public class ScoreListRequest : BaseRequest
    {
        private SocialPlatform _socialPlatform;
        private List<string> _userIds;
        private Action<List<PlayerInfo>> _onSuccess;
        private Action _onFailure;
        private string _idPack;

        public ScoreListRequest(SocialPlatform socialPlatform, List<string> userIds, 
            Action<List<PlayerInfo>> onSuccess, Action onFailure, string idPack)
        {
            _socialPlatform = socialPlatform;
            _userIds = userIds;
            _onSuccess = onSuccess;
            _onFailure = onFailure;
            _idPack = idPack;
        }

        public override void SendRequest(Action onComplete)
        {
            string url = string.Format("packs_score_list/{0}", _socialPlatform.StringValue());

            // Builds a query string with each id URL-escaped; ids a and b give ids=a&ids=b. An
            // empty id list gives an empty string.
            StringBuilder sbIds = new StringBuilder();
            for (int i = 0; i < _userIds.Count; ++i)
            {
                if (sbIds.Length > 0)
                    sbIds.Append("&");

                sbIds.Append("ids").Append("=").Append(WWW.EscapeURL(_userIds[i]));

            }

            // The whole query string is passed as the value of a single entry with an empty key.
            UnitySingleton<ServerRequestManager>.Instance.DoRequest(url, "GET", new Dictionary<string, string>()
            {
                {string.Empty, sbIds.ToString()}
            }, result => {
                try
                {
                    JSONNode answer = JSON.Parse(result);
                    int errorCode = GetErrorCode(answer);
                    if (errorCode == 0)
                    {
                        var playerInfos = new List<PlayerInfo>();

                        var users = answer["response"].AsArray;
                        for (int i = 0; i < users.Count; ++i)
                        {
                            // The cap is checked before each user, so the list never exceeds the
                            // setting. With a cap of 3 and five matching users, only the first
                            // three in reply order are kept.
                            if (playerInfos.Count >= UnitySingleton<Setting>.Instance.ProgressArcMaxFriendsCount)
                                break;
                            var userPacks = users[i]["packs"].AsArray;
                            // Takes the first pack entry whose pack_id matches. Users without it
                            // are skipped and do not count toward the cap.
                            for (int k = 0; k < userPacks.Count; ++k)
                            {
                                if (userPacks[k]["pack_id"].Value.Equals(_idPack))
                                {
                                    // Friends are created as non-bots with speed 100, and the pack
                                    // score becomes CurrentLevel.
                                    playerInfos.Add(new PlayerInfo(users[i]["id"].Value, userPacks[k]["score"].AsInt, false, 100));
                                    break;
                                }
                            }
                        }

                        if (_onSuccess != null)
                            _onSuccess(playerInfos);
                        if (onComplete != null)
                            onComplete();
                    }
                    else
                    {
                        if (_onFailure != null)
                            _onFailure();
                        if (onComplete != null)
                            onComplete();
                    }
                }
                catch (Exception)
                {
                    if (_onFailure != null)
                        _onFailure();
                    if (onComplete != null)
                        onComplete();
                }
            }, () =>
            {
                if (_onFailure != null)
                    _onFailure();
                if (onComplete != null)
                    onComplete();
            });
        }

        public override void CancelRequest()
        {
            // Only reports failure; onComplete is not called.
            if (_onFailure != null)
                _onFailure();
        }
    }
}
