/*
 * Downloads the saved game state for the current session code and wraps the response string in a
 * GameState. A non-zero error code, a parse exception or a transport error goes to the failure
 * callback, and onComplete follows.
 */
using System;
using System.Collections.Generic;
using Pics.Controllers.Main;
using SimpleJSON;

namespace Pics.Models.Server
{
    public class DataRequest : BaseRequest
    {
        private Action<GameState> _onSuccess;
        private Action _onFailure;

        public DataRequest (Action<GameState> onSuccess, Action onFailure)
        {
            _onSuccess = onSuccess;
            _onFailure = onFailure;
        }

        public override void SendRequest(Action onComplete)
        {
            UnitySingleton<ServerRequestManager>.Instance.DoRequest("data", "GET", new Dictionary<string, string>()
                {
                    {"scode", SettingsPrefs.Instance.SessionCode}
                }, result =>
            {
                try
                {
                    JSONNode answer = JSON.Parse(result);
                    int errorCode = GetErrorCode(answer);
                    if (errorCode != 0)
                    {
                        if(_onFailure != null)
                            _onFailure();
                        if (onComplete != null)
                            onComplete();
                        return;
                    }
                    if(_onSuccess != null)
                        _onSuccess(new GameState(answer["response"].Value));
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
        /// Only reports failure; onComplete is not called.
        /// </summary>
        public override void CancelRequest()
        {
            if (_onFailure != null)
                _onFailure();
        }
    }
}
