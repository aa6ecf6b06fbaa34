/*
 * Asks how many players in the current language have at least a given score in one pack. The path
 * is the language as stored, then the pack id, then score_count, and min_score is sent as a
 * parameter. A negative count is reported as failure, and any other count is passed to the success
 * callback. onComplete follows on every handler path.
 */
using System;
using System.Collections.Generic;
using Pics.Controllers.Main;
using SimpleJSON;

namespace Pics.Models.Server
{
    public class ScoreCountPackRequest : BaseRequest
    {
        private int _minScore;
        private Action<int> _onSuccess;
        private Action _onFailure;
        private string _idPack;

        /// <summary>
        /// onFailure is optional, and each use below checks it for null.
        /// </summary>
        public ScoreCountPackRequest(string idPack, int minScore, Action<int> onSuccess, Action onFailure = null)
        {
            _idPack = idPack;
            _minScore = minScore;
            _onSuccess = onSuccess;
            _onFailure = onFailure;
        }

        public override void SendRequest(Action onComplete)
        {
            // The language goes in unchanged here, unlike the lowercased form in the cross-promo
            // request.
            string url = string.Format("{0}/{1}/score_count", 
                SettingsPrefs.Instance.CurrentLanguage, _idPack);
            UnitySingleton<ServerRequestManager>.Instance.DoRequest(url, "GET", new Dictionary<string, string>()
            {
                {"min_score", _minScore.ToString()}
            }, result => {
                try
                {
                    JSONNode answer = JSON.Parse(result);
                    int count = answer["response"].AsInt;
                    // No error code is read; besides exceptions and transport errors, a negative
                    // value is the only failure signal.
                    if (count < 0)
                    {
                        if (_onFailure != null)
                            _onFailure();
                        if (onComplete != null)
                            onComplete();
                        return;
                    }
                    if (_onSuccess != null)
                        _onSuccess(count);
                    if (onComplete != null)
                        onComplete();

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
            if (_onFailure != null)
                _onFailure();
        }

        /// <summary>
        /// Both overrides turn off base defaults that are true.
        /// </summary>
        public override bool IsSessionRequest()
        {
            return false;
        }

        public override bool SingleInstance()
        {
            return false;
        }
    }
}
