/*
 * Keeps pending web requests in a list and polls them once per OnUpdate, running the callbacks of
 * finished requests and then dropping those requests.
 */
using System;
using System.Collections.Generic;

namespace GameLogic
{
    public class WebManager
    {
        private readonly LogMessager LogMessager;
        private readonly List<WebRequest> WebRequestList = new List<WebRequest>();

        public WebManager(LogMessager logMessager)
        {
            LogMessager = logMessager;
        }

        public void Request(string url, Dictionary<string, string> paramList, WebRequestType requestType, Action<string, bool> onReceiveAction)
        {
            WebRequestList.Add(new WebRequest(url, paramList, requestType, LogMessager, onReceiveAction));
        }

        public void OnUpdate()
        {
            // Callbacks are only queued while the list is enumerated and run afterwards, so a
            // callback may call Request without changing the list mid-loop; the queue stays null
            // when nothing finished.
            Queue<Action> queue = null;
            
            foreach (WebRequest webRequest in WebRequestList)
                webRequest.OnUpdate(ref queue);

            if (queue != null)
            {
                foreach (Action action in queue)
                    action();
            }
            // Requests added by callbacks are not done yet, so they survive this removal.
            WebRequestList.RemoveAll(webRequest => webRequest.IsDone);
        }
    }
}
