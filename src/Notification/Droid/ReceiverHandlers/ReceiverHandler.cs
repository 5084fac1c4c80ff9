/*
 * Dispatches a broadcast action to a handler chosen by action string. The static constructor finds
 * every BaseHandler subclass in the executing assembly, creates each one with its parameterless
 * constructor and keys it by its Action. Two classes with the same Action would make ToDictionary
 * throw, which fails type initialization. The matched handler runs through Task.Run, and its
 * faults are absorbed by the continuation chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Notification.Droid.ReceiverHandlers
{
    public static class ReceiverHandler
    {
        private static Dictionary<string, BaseHandler> Handlers;

        static ReceiverHandler()
        {
            Handlers = Assembly.GetExecutingAssembly()
                .GetTypes()
                .Where(t => t.IsSubclassOf(typeof(BaseHandler)))
                .Select(t => (BaseHandler)Activator.CreateInstance(t))
                .ToDictionary(t => t.Action, t => t);
        }

        /// <summary>
        /// 处理广播过来的事件
        /// </summary>
        public async static Task Handle(string action, Android.OS.Bundle bundle)
        {
            // Receiver passes intent.Extras, which can be null; such broadcasts are dropped here.
            if (string.IsNullOrWhiteSpace(action) || bundle == null)
            {
                return;
            }

            // Actions with no handler class, for example UNREGISTRATION or CONNECTION, fall
            // through without any work.
            if (Handlers != null && Handlers.ContainsKey(action))
            {
                var handler = Handlers[action];
                // The handler runs off the caller's thread; the fault continuation marks every
                // exception it throws as handled, and the last one ends the chain either way.
                await Task.Run(() =>
                {
                    handler.Handle(bundle);
                }).ContinueWith(t =>
                {
                    t.Exception.Handle(e =>
                    {
                        return true;
                    });
                }, TaskContinuationOptions.OnlyOnFaulted)
                .ContinueWith(t =>
                {
                }, TaskContinuationOptions.None);
            }
        }
    }
}
