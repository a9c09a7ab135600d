/*
 * Keeps named FLibTimer objects in a dictionary keyed by upper-cased name, creates the
 * System.Threading.Timer when a timer is added, and lets callers reschedule a timer or signal
 * cancellation by name. Each public method catches its own exceptions, logs them through the
 * provider's Logging with its method handle, and returns nothing, false or null. Cancel and
 * CancelAll only signal each FLibCanceler; they neither stop nor dispose the Timer, nor remove the
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace FuncLib
{
    public class FLibTimers
    {
        private readonly Dictionary<string, FLibTimer> m_TimerObjectDictionary;
        private readonly FLibProvider m_flibProvider;

        public FLibTimers(FLibProvider flibProvider)
        {
            m_flibProvider = flibProvider;
            m_TimerObjectDictionary = new Dictionary<string, FLibTimer>();
        }

        /// <summary>
        /// Returns the live dictionary itself, so callers can change it directly without the
        /// upper-casing used by the other methods.
        /// </summary>
        public Dictionary<string, FLibTimer> TimerObjectDictionary
        {
            get { return m_TimerObjectDictionary; }
        }

        /// <summary>
        /// Seconds are converted to milliseconds: dueTimeSeconds 5 and periodSeconds 60 give 5000
        /// and 60000. The ref parameter is only used to set its Timer and is never reassigned.
        /// </summary>
        public void Add(string timerName, ref FLibTimer fLibTimer, int dueTimeSeconds, int periodSeconds)
        {
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                int dueTime = dueTimeSeconds * 1000;
                // A period of Timeout.Infinite (-1) stays infinite: the timer fires once.
                int period = periodSeconds == Timeout.Infinite ? Timeout.Infinite : periodSeconds * 1000;

                // Upper-casing makes "job" and "JOB" the same timer. A second Add under an
                // existing name is ignored, and the timer passed in gets no Timer.
                timerName = timerName.ToUpper();
                if (Exists(timerName))
                    return;

                // The FLibTimer itself is the callback state, so the callback receives it and can
                // reach its Canceler and State.
                fLibTimer.Timer = new Timer(fLibTimer.TimerCallback, fLibTimer, dueTime, period);

                m_TimerObjectDictionary.Add(timerName, fLibTimer);
            }
            catch (System.Exception exception)
            {
                m_flibProvider.Logging.LogEvent(methodHandle, exception.Message, exception.StackTrace, FLibErrorLevels.Error);
            }
        }

        public void Cancel(string timerName)
        {
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                // Exists and Get upper-case the name themselves, so Cancel accepts any casing.
                if (!Exists(timerName))
                    return;
                Get(timerName).Canceler.Cancel();
            }
            catch (System.Exception exception)
            {
                m_flibProvider.Logging.LogEvent(methodHandle, exception.Message, exception.StackTrace, FLibErrorLevels.Error);
            }
        }

        public void CancelAll()
        {
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                foreach (var value in TimerObjectDictionary)
                {
                    value.Value.Canceler.Cancel();
                }
            }
            catch (System.Exception exception)
            {
                m_flibProvider.Logging.LogEvent(methodHandle, exception.Message, exception.StackTrace, FLibErrorLevels.Error);
            }
        }

        /// <summary>
        /// Returns the result of Timer.Change, or false when the name is unknown or anything
        /// throws.
        /// </summary>
        public bool Change(string timerName, int dueTimeSeconds, int periodSeconds)
        {
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                int dueTime = dueTimeSeconds * 1000;
                // A period of Timeout.Infinite (-1) stays infinite: the timer fires once.
                int period = periodSeconds == Timeout.Infinite ? Timeout.Infinite : periodSeconds * 1000;

                timerName = timerName.ToUpper();
                if (!Exists(timerName))
                    return false;

                // Reschedules the existing Timer in place; for example, arguments (0, -1) make it
                // fire once, immediately.
                return Get(timerName).Timer.Change(dueTime, period);
            }
            catch (System.Exception exception)
            {
                m_flibProvider.Logging.LogEvent(methodHandle, exception.Message, exception.StackTrace, FLibErrorLevels.Error);
                return false;
            }
        }

        public FLibTimer Get(string timerName)
        {
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                timerName = timerName.ToUpper();
                if (!Exists(timerName))
                    return null;

                return m_TimerObjectDictionary[timerName];
            }
            catch (System.Exception exception)
            {
                m_flibProvider.Logging.LogEvent(methodHandle, exception.Message, exception.StackTrace, FLibErrorLevels.Error);
                return null;
            }
        }

        public bool Exists(string timerName)
        {
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                // A null name throws here, is logged, and gives false.
                timerName = timerName.ToUpper();
                return m_TimerObjectDictionary.ContainsKey(timerName);
            }
            catch (System.Exception exception)
            {
                m_flibProvider.Logging.LogEvent(methodHandle, exception.Message, exception.StackTrace, FLibErrorLevels.Error);
                return false;
            }
        }
    }
}
