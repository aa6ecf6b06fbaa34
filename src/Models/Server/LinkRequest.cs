/*
 * Links a social network account to the current game profile. It POSTs the session code and the
 * network token to link/ plus the platform's string value. Success is reported only when the reply
 * carries error code 0. Any other code, a parse exception or a transport error calls the failure
 * callback, and onComplete follows on every handler path.
 */
using System;
using System.Collections.Generic;
using Pics.Controllers.Main;
using Pics.Models.Social;
using SimpleJSON;

namespace Pics.Models.Server
{
    public class LinkRequest : BaseRequest
    {
        private SocialPlatform _socialPlatform;
        private string _token;
        private Action _onSuccess;
        private Action _onFailure;

        public LinkRequest(SocialPlatform socialPlatform, string token, Action onSuccess, Action onFailure)
        {
            _socialPlatform = socialPlatform;
            _token = token;
            _onSuccess = onSuccess;
            _onFailure = onFailure;
        }

        public override void SendRequest(Action onComplete)
        {
            string url = string.Format("link/{0}", _socialPlatform.StringValue());
            UnitySingleton<ServerRequestManager>.Instance.DoRequest(url, "POST", new Dictionary<string, string>()
                {
                    {"scode", SettingsPrefs.Instance.SessionCode},
                    {"token", _token}
                }, result => {
                    try
                    {
                        JSONNode answer = JSON.Parse(result);
                        int errorCode = GetErrorCode(answer);
                        if (errorCode == 0)
                        {
                            // Success carries no data; the caller only learns that linking worked.
                            if (_onSuccess != null)
                                _onSuccess();
                            if (onComplete != null)
                                onComplete();
                        }
                        else {
                            if (_onFailure != null)
                                _onFailure();
                            if (onComplete != null)
                                onComplete();
                        }
                    }
                    catch (Exception )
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

        /// <summary>
        /// Cancelling reports failure without calling onComplete.
        /// </summary>
        public override void CancelRequest()
        {
            if (_onFailure != null)
                _onFailure();
        }
    }
}
