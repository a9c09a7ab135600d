/*
 * Holds the callback, the state object and a canceller for one scheduled job. Its Timer is created
 * later by FLibTimers.Add, which passes this whole object, not State, as the callback's argument.
 */
using System.Threading;

namespace FuncLib
{
    public class FLibTimer
    {
        public TimerCallback TimerCallback
        {
            get; private set;
        }

        public object State
        {
            get; private set;
        }

        public FLibCanceler Canceler
        {
            get; private set;
        }

        public Timer Timer
        {
            get; set;
        }

        public FLibTimer(TimerCallback timerCallback, object state)
        {
            TimerCallback = timerCallback;
            State = state;
            Canceler = new FLibCanceler();
        }
    }
}
