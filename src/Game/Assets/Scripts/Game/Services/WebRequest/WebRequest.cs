/*
 * Wraps one Unity WWW request, sent either as POST form fields or as a GET query string built from
 * the parameters, and logs both the send and the reply. The owning manager calls OnUpdate every
 * frame. Once the request finishes or five seconds pass, OnUpdate enqueues the callback with
 * either the response text or an error message and sets IsDone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameLogic
{
    public class WebRequest
    {
        private readonly WWW Request;
        private readonly Action<string, bool> OnReceiveAction;
        private readonly LogMessager LogMessager;

        private DateTime SendTime;

        public WebRequest(string url, Dictionary<string, string> paramList, WebRequestType requestType, LogMessager logMessager, Action<string, bool> onReceiveAction)
        {
            // Start time for the five-second timeout that OnUpdate checks.
            SendTime = DateTime.Now;
            LogMessager = logMessager;
            if (requestType == WebRequestType.Post)
            {
                string logMessage = url + "\n";
                WWWForm form = new WWWForm();
                foreach (KeyValuePair<string, string> pair in paramList)
                {
                    form.AddField(pair.Key, pair.Value);
                    logMessage += pair.Key + "=" + pair.Value + "\n";
                }

                logMessager.Log(LogMessageType.WebManager, "send POST:", logMessage);
                Request = new WWW(url, form);
            }
            else
            {
                // For example, parameters a=1 and b=2 turn the url into url + "?a=1&b=2"; with no
                // parameters the url just gains a trailing "?".
                bool first = true;
                url += "?";
                foreach (KeyValuePair<string, string> pair in paramList)
                {
                    if (!first)
                        url += "&";
                    url += pair.Key + "=" + pair.Value;
                    first = false;
                }
                Request = new WWW(url);
                logMessager.Log(LogMessageType.WebManager, "send GET:", url);
            }
            OnReceiveAction = onReceiveAction;
        }

        public bool IsDone { get; private set; }

        public void OnUpdate(ref Queue<Action> queue)
        {
            // Measured from construction; once more than five seconds have passed, the request
            // counts as failed even if it later completes.
            bool isOverTime = (DateTime.Now - SendTime).TotalSeconds > 5.0; 

            if (Request.isDone || isOverTime)
            {
                // Copied into locals so the queued lambda captures these values and can run later,
                // outside the manager's loop.
                Action<string, bool> action = OnReceiveAction;
                string result = Request.text;
                bool ok = true;
                // A timeout takes precedence over the request's own error; ok stays true, with
                // result equal to Request.text, only when neither applies.
                if (isOverTime)
                {
                    result = "Time is over";
                    ok = false;
                }
                else if (Request.error != null)
                {
                    result = Request.error;
                    ok = false;
                }
                // Created lazily so the manager can skip its callback pass when nothing finished
                // this frame.
                if (queue == null)
                    queue = new Queue<Action>();
                
                if (ok)
                    LogMessager.Log(LogMessageType.WebManager, "reseive ok:", result);
                else
                    LogMessager.Log(LogMessageType.WebManager, "reseive error:", result);
                
                queue.Enqueue(() => action(result, ok));
                IsDone = true;
            }
        }
    }
}
