/*
 * Checks FLibCache and FLibTimers. A cache entry keeps its first value, goes away on Remove, and
 * expires after the lifetime passed to the constructor. A named timer is found whatever the case
 * of its name and fires at once with due time 0. After Cancel, Change still restarts it, and the
 * callback then sees the cancellation.
 */
using System.Threading;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class CacheAndTimerTests
    {
        [Fact]
        public void CachedValuesExpire()
        {
            var cache = new FLibCache("FuncLibTest", 1);
            cache.Add("key", "first");
            cache.Add("key", "second");
            Assert.True(cache.Contains("key"));
            Assert.Equal("first", cache.Get("key"));
            cache.Remove("key");
            Assert.Null(cache.Get("key"));

            cache.Add("key", "again");
            // The wait must outlast the lifetime given to the constructor, or Contains would still
            // find the entry.
            Thread.Sleep(1500);
            Assert.False(cache.Contains("key"));
            Assert.Null(cache.Get("key"));
        }

        [Fact]
        public void NamedTimersFireChangeAndCancel()
        {
            var timers = new FLibTimers(TestProvider.Create());
            var fired = new ManualResetEventSlim();
            var canceledSeen = new ManualResetEventSlim();
            var timer = new FLibTimer(state =>
            {
                // The callback state is the FLibTimer itself, not "payload", which stays in its
                // State property.
                var self = (FLibTimer)state;
                if (self.Canceler.IsCancellationRequested)
                    canceledSeen.Set();
                else
                    fired.Set();
            }, "payload");

            // Due time 0 fires the callback at once; the long period keeps it from firing again
            // during the test.
            timers.Add("Poll", ref timer, 0, 3600);
            Assert.True(fired.Wait(5000));
            Assert.True(timers.Exists("POLL"));
            Assert.Same(timer, timers.Get("poll"));
            Assert.Equal("payload", timer.State);
            Assert.Null(timers.Get("other"));

            timers.Cancel("poll");
            Assert.True(timer.Canceler.IsCancellationRequested);
            Assert.Throws<System.OperationCanceledException>(() => timer.Canceler.ThrowIfCancellationRequested());
            // Change on a canceled timer still returns true and fires it again, this time taking
            // the canceled branch of the callback.
            Assert.True(timers.Change("Poll", 0, 3600));
            Assert.True(canceledSeen.Wait(5000));
            Assert.False(timers.Change("other", 0, 1));
            timer.Timer.Dispose();
        }
    }
}
