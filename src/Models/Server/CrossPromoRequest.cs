/*
 * Fetches cross-promotion data for the current language and hands the raw reply text to a Cross
 * object. The URL path is android, then the lowercased language, then cross_promo, and no
 * parameters are sent. The error code alone decides success or failure.
 */
using System;
using System.Collections.Generic;
using Pics.Controllers.Main;
using SimpleJSON;

namespace Pics.Models.Server
{
    public class CrossPromoRequest : BaseRequest
    {
        private Action _onFailure;
        private Action<Cross> _onSuccess;

        public CrossPromoRequest(Action<Cross> onSuccess, Action onFailure)
        {
            _onSuccess = onSuccess;
            _onFailure = onFailure;
        }

        public override void SendRequest(Action onComplete)
        {
            // The platform segment is always android, whatever the runtime platform.
            string platform = "android";
            string url = string.Format("{0}/{1}/cross_promo", platform,
                SettingsPrefs.Instance.CurrentLanguage.ToLower());
            UnitySingleton<ServerRequestManager>.Instance.DoRequest(url, "GET", new Dictionary<string, string>()
            {
            }, result =>
            {
                try
                {
                    JSONNode answer = JSON.Parse(result);
                    int errorCode = GetErrorCode(answer);
                    // Code 0 also covers replies where reading the code failed, so such replies
                    // still reach the Cross constructor. An exception there is caught and reported
                    // as failure.
                    if (errorCode == 0)
                    {
                        if (_onSuccess != null)
                            _onSuccess(new Cross(result));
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

        /// <summary>
        /// Only reports failure; onComplete is not called.
        /// </summary>
        public override void CancelRequest()
        {
            if (_onFailure != null)
                _onFailure();
        }
    }
}
