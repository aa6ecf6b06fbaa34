using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pics.Controllers.Main;
using Pics.Controllers.Setting;
using UnityEngine;

namespace Pics.Models.Server
{
    /// <summary>
    /// Sends the server requests. Single-instance requests run one at a time in the order sent; the
    /// others start at once. A request that needs a session waits until one exists: while the player
    /// is not authorized, a profile is created first, and if that fails the waiting session requests
    /// are cancelled.
    /// </summary>
    public class ServerRequestManager : UnitySingleton<ServerRequestManager>
    {
        private readonly List<BaseRequest> _queue = new List<BaseRequest>();
        private bool _busy;

        public void SendRequest(BaseRequest request)
        {
            if (!request.SingleInstance() && (!request.IsSessionRequest() || SettingsPrefs.Instance.IsAuthorized))
            {
                request.SendRequest(null);
                return;
            }
            _queue.Add(request);
            Next();
        }

        private void Next()
        {
            while (!_busy && _queue.Count > 0)
            {
                var request = _queue[0];
                if (request.IsSessionRequest() && !SettingsPrefs.Instance.IsAuthorized)
                {
                    _busy = true;
                    new CreateProfileRequest(null, () =>
                    {
                        var waiting = _queue.FindAll(r => r.IsSessionRequest());
                        _queue.RemoveAll(r => r.IsSessionRequest());
                        waiting.ForEach(r => r.CancelRequest());
                    }).SendRequest(Done);
                    return;
                }
                _queue.RemoveAt(0);
                if (request.SingleInstance())
                {
                    _busy = true;
                    request.SendRequest(Done);
                }
                else
                {
                    request.SendRequest(null);
                }
            }
        }

        private void Done()
        {
            _busy = false;
            Next();
        }

        /// <summary>
        /// Calls the server at Setting's UrlServer + url: GET with the parameters as a query string,
        /// POST as a form. An empty key holds an already joined query part.
        /// </summary>
        public void DoRequest(string url, string method, Dictionary<string, string> parameters,
            Action<string> onSuccess, Action onFailure)
        {
            StartCoroutine(Request(UnitySingleton<Setting>.Instance.UrlServer + url, method, parameters, onSuccess, onFailure));
        }

        private IEnumerator Request(string url, string method, Dictionary<string, string> parameters,
            Action<string> onSuccess, Action onFailure)
        {
            WWW www;
            if (method == "POST")
            {
                var form = new WWWForm();
                foreach (var parameter in parameters)
                    form.AddField(parameter.Key, parameter.Value);
                www = new WWW(url, form);
            }
            else
            {
                var query = string.Join("&", parameters
                    .Select(p => p.Key.Length == 0 ? p.Value : p.Key + "=" + WWW.EscapeURL(p.Value))
                    .Where(p => p.Length > 0));
                www = new WWW(query.Length > 0 ? url + "?" + query : url);
            }
            yield return www;
            if (string.IsNullOrEmpty(www.error))
                onSuccess(www.text);
            else
                onFailure();
        }
    }
}
