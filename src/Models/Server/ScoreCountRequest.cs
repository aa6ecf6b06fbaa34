/*
 * Asks how many players in the current language have at least a given score, with no pack in the
 * path. It sends a GET to the language followed by score_count, with min_score as the only
 * parameter. A negative count counts as failure, while zero or more goes to the success callback.
 * onComplete follows in every handler path.
 */
using System;
using System.Collections.Generic;
using Pics.Controllers.Main;
using SimpleJSON;

namespace Pics.Models.Server
{
    public class ScoreCountRequest : BaseRequest
    {
        private int _minScore;
        private Action<int> _onSuccess;
        private Action _onFailure;

        public ScoreCountRequest(int minScore, Action<int> onSuccess, Action onFailure)
        {
            _minScore = minScore;
            _onSuccess = onSuccess;
            _onFailure = onFailure;
        }

        public override void SendRequest(Action onComplete)
        {
            string url = string.Format("{0}/score_count", SettingsPrefs.Instance.CurrentLanguage);
            UnitySingleton<ServerRequestManager>.Instance.DoRequest(url, "GET", new Dictionary<string, string>()
            {
                {"min_score", _minScore.ToString()}
            }, result => {
                try
                {
                    JSONNode answer = JSON.Parse(result);
                    int count = answer["response"].AsInt;
                    // No error code is checked; besides exceptions and transport errors, a
                    // negative response value is the only failure signal.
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
        /// Opts out of both base defaults, which are true.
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
