/*
 * Base class for handlers keyed by broadcast action; the default Handle does nothing.
 */
namespace Notification.Droid.ReceiverHandlers
{
    public abstract class BaseHandler
    {
        public abstract string Action { get; }

        public virtual void Handle(Android.OS.Bundle bundle) { }
    }
}
