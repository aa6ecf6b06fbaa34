/*
 * Saves the player's score for one pack on the server and reports the result to the callbacks
 * given at construction. SendRequest posts the session code, the score and the serialized current
 * game state to the path built from the language and the pack id. A reply counts as success only
 * when its error code is 0, and a transport failure counts as failure. Finish then runs exactly
 * one of the two result callbacks, followed by onComplete. CancelRequest reports failure but never
 * calls onComplete.
 */
using System;
using System.Collections.Generic;
using Pics.Controllers.Main;
using SimpleJSON;

namespace Pics.Models.Server
{
    /// <summary>
    /// Stores the level reached in a pack for the current language, together with the saved state,
    /// in the player's profile.
    /// </summary>
    public class SetScoreRequest : BaseRequest
    {
        private Action _onSuccess;
        private Action _onFailure;
        private string _idPack;
        private int _score;

        public SetScoreRequest(Action onSuccess, Action onFailure, string idPack, int score)
        {
            _onSuccess = onSuccess;
            _onFailure = onFailure;
            _idPack = idPack;
            _score = score;
        }

        public override void SendRequest(Action onComplete)
        {
            // The language is read when the request is sent, not when it was built, so a language
            // change in between sends the score under the new language.
            string url = string.Format("{0}/{1}/score", SettingsPrefs.Instance.CurrentLanguage, _idPack);
            UnitySingleton<ServerRequestManager>.Instance.DoRequest(url, "POST", new Dictionary<string, string>
            {
                {"scode", SettingsPrefs.Instance.SessionCode},
                {"score", _score.ToString()},
                {"data", new GameState().GetParametersString()}
            }, result =>
            {
                bool success;
                try
                {
                    // Any exception while parsing the reply or reading its error code counts as
                    // failure instead of escaping the callback.
                    success = GetErrorCode(JSON.Parse(result)) == 0;
                }
                catch (Exception)
                {
                    success = false;
                }
                Finish(success, onComplete);
            }, () => Finish(false, onComplete));
        }

        private void Finish(bool success, Action onComplete)
        {
            if (success)
                _onSuccess?.Invoke();
            else
                _onFailure?.Invoke();
            onComplete?.Invoke();
        }

        public override void CancelRequest()
        {
            _onFailure?.Invoke();
        }
    }
}
