/*
 * Exchanges a social network token for a game session code. It sends a GET to oauth/ followed by
 * the platform's string value. The reply ends in one of three outcomes: not linked, failure, or a
 * new session code, which is stored in SettingsPrefs before being handed on. On each path through
 * the response and error handlers the outcome callback runs before onComplete.
 */
using System;
using System.Collections.Generic;
using Pics.Controllers.Main;
using Pics.Models.Social;
using SimpleJSON;

namespace Pics.Models.Server
{
    public class AuthRequest : BaseRequest
    {
        private SocialPlatform _socialPlatform;
        private string _token;
        private Action<string> _onSuccess;
        private Action _onFailure;

        public AuthRequest(SocialPlatform socialPlatform, string token, Action<string> onSuccess, Action onFailure)
        {
            _socialPlatform = socialPlatform;
            _token = token;
            _onSuccess = onSuccess;
            _onFailure = onFailure;
        }

        public override void SendRequest(Action onComplete)
        {
            string url = string.Format("oauth/{0}", _socialPlatform.StringValue());
            UnitySingleton<ServerRequestManager>.Instance.DoRequest(url, "GET", new Dictionary<string, string>()
                {
                    {"token", _token}
                }, result =>
                {
                    try
                    {
                        JSONNode answer = JSON.Parse(result);
                        int errorCode = GetErrorCode(answer);
                        // Error code 7 is not a failure. The success callback gets null, so the
                        // caller can tell an unlinked account from a linked one.
                        if (errorCode == UserNotLinkedErrorCode)
                        {
                            // Social network account does not linked to any game profile.
                            if (_onSuccess != null)
                                _onSuccess(null);
                            if (onComplete != null)
                                onComplete();
                            return;
                        }
                        // A missing or empty response value is treated as failure.
                        string sessionCode = answer["response"].Value;
                        if (string.IsNullOrEmpty(sessionCode))
                        {
                            if (_onFailure != null)
                                _onFailure();
                            if (onComplete != null)
                                onComplete();
                            return;
                        }
                        SettingsPrefs.Instance.SessionCode = sessionCode;
                        if (_onSuccess != null)
                            _onSuccess(sessionCode);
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
                    // Error handler of the request manager, reported as failure.
                    if (_onFailure != null)
                        _onFailure();
                    if (onComplete != null)
                        onComplete();
                });
        }

        /// <summary>
        /// Only reports failure; onComplete is not called from here.
        /// </summary>
        public override void CancelRequest()
        {
            if (_onFailure != null)
                _onFailure();
        }
    }
}
