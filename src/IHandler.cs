/*
 * Generic counterpart of the monitor contract: a handler is started and stopped, exposes the same
 * four capability flags, and reports through an assignable trigger that receives read data and
 * typed notifications.
 */
using System;

namespace SelveLix.Common
{

    public interface IHandler<T>
    {
        void Start();
        void Stop();
        Boolean AcceptsEventViewer
        {
            get;
        }

        Boolean AcceptsLogs
        {
            get;
        }

        Boolean AcceptsNotifications
        {
            get;
        }

        Boolean AcceptsAdditionalServices
        {
            get;
        }

        ITrigger<T> Trigger { get; set; }
    }

    public interface ITrigger<T>
    {
        void TriggerRead(T data);
        void TriggerNotify(String type, T data);
    }

}
