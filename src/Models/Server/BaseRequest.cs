/*
 * Common base for server requests. Subclasses send and cancel, and may override two flags that
 * default to true.
 */
using System;
using SimpleJSON;

namespace Pics.Models.Server
{
    public abstract class BaseRequest
    {
        protected static readonly int UserNotLinkedErrorCode = 7;

        public abstract void SendRequest(Action onComplete);
        public abstract void CancelRequest();

        public virtual bool IsSessionRequest()
        {
            return true;
        }

        public virtual bool SingleInstance()
        {
            return true;
        }

        /// <summary>
        /// Reads error.code from a reply and falls back to 0 if reading throws. The subclasses
        /// treat 0 as no error.
        /// </summary>
        public int GetErrorCode(JSONNode json)
        {
            try
            {
                return json["error"]["code"].AsInt;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
