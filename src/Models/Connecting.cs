/*
 * Checks reachability with a coroutine that requests a fixed web page. It passes true to the
 * callback only when the request finishes with no error.
 */
using System.Collections;
using UnityEngine;

namespace Pics.Models
{
    public class Connecting : UnitySingleton<Connecting>
    {
        public void IsConnectionInternet(System.Action<bool> action)
        {
            StartCoroutine(CheckInternetConnection(action));
        }

        private static IEnumerator CheckInternetConnection(System.Action<bool> action)
        {
            var www = new WWW("http://google.com");
            yield return www;
            action(string.IsNullOrEmpty(www.error));
        }
    }
}
