/*
 * Asks the server to create a new profile and returns its session code. It POSTs to create with
 * the runtime platform's name. A non-empty response is stored as the session code in SettingsPrefs
 * and then passed to the success callback. Empty responses, parse exceptions and transport errors
 * go to the failure callback, and onComplete follows in each case.
 */
using System;
using System.Collections.Generic;
using Pics.Controllers.Main;
using SimpleJSON;
using UnityEngine;

namespace Pics.Models.Server
{
    public class CreateProfileRequest : BaseRequest
    {
        private Action<string> _onSuccess;
        private Action _onFailure;

        public CreateProfileRequest (Action<string> onSuccess, Action onFailure)
        {
            _onSuccess = onSuccess;
            _onFailure = onFailure;
        }

        public override void SendRequest(Action onComplete)
        {
            UnitySingleton<ServerRequestManager>.Instance.DoRequest("create", "POST", new Dictionary<string, string>
                {
                    {"platform", Application.platform.ToString()}
                }, result => {
                    try {
                        // No error code is checked here; only a non-empty response string decides
                        // success.
                        JSONNode answer = JSON.Parse(result);
                        string newSessionCode = answer["response"].Value;
                        if (string.IsNullOrEmpty(newSessionCode))
                        {
                            if (_onFailure != null)
                                _onFailure();
                            if(onComplete != null)
                                onComplete();
                            return;
                        }
                        SettingsPrefs.Instance.SessionCode = newSessionCode;
                        if(_onSuccess != null)
                            _onSuccess(newSessionCode);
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

        /// <summary>
        /// Cancelling only reports failure and does not call onComplete.
        /// </summary>
        public override void CancelRequest()
        {
            if (_onFailure != null)
                _onFailure();
        }
    }
}
