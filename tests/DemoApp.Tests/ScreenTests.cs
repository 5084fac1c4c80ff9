using Android.Views;
using StandIn;
using Xunit;

namespace DemoApp.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void FirstActivity_GoNextStartsTheMainScreenAndFinishesItself()
        {
            var first = Phone.Launch("FirstActivity");

            first.FindViewById<View>(Resource.Id.goNext).PerformClick();

            Assert.IsType<MainActivity>(Device.FrontActivity);
            Assert.Contains("finish DemoApp.FirstActivity", Device.Records);
        }

        [Fact]
        public void NotifyActivity_OpensItsLayout()
        {
            var notify = Phone.Launch("NotifyActivity");

            Assert.Same(notify, Device.FrontActivity);
            Assert.Null(notify.FindViewById<View>(Resource.Id.goNext));
        }
    }
}
