using System;
using System.Threading;
using System.Threading.Tasks;

namespace MCAnalysis {
    /// <summary>
    /// The cancellation of the background calculations that every window starts: one token
    /// source, renewed before each task, and the waits and questions around a running task.
    /// </summary>
    public static class MCTask {

        public enum MCCancelWaitErrorMsg {
            NO_MSG = 0,
            TIMING_ERROR_MSG = 1
        }

        /// <summary>
        /// Codes that results of a task share with the error enums of its callers.
        /// </summary>
        public enum TaskReturnCodes {
            ERROR_CANCELLED = -3,
            ERROR_EXCEPTION = -2,
            UNDEF = -1,
            NO_ERROR = 0
        }

        public const int TASK_IS_CANCELED_BY_USER_ERROR_CODE = (int)TaskReturnCodes.ERROR_CANCELLED;
        public const int Const_WaitForTaskTimeout_ms = 10000;

        private static CancellationTokenSource cts = new CancellationTokenSource();
        public static CancellationToken cancellationToken = cts.Token;
        private static readonly object lockObj = new object();

        public static void resetCtsAndToken() {
            lock (lockObj) {
                cts = new CancellationTokenSource();
                cancellationToken = cts.Token;
            }
        }

        public static void cancel() {
            lock (lockObj) {
                cts.Cancel();
            }
        }

        public static void throwIfCancellationRequested() {
            cancellationToken.ThrowIfCancellationRequested();
        }

        public static bool isOperationCanceledException(Exception exc) {
            for (Exception e = exc; e != null; e = e.InnerException) {
                if (e is OperationCanceledException) {
                    return true;
                }
                if (e is AggregateException ae && ae.InnerExceptions.Count > 0 && ae.InnerExceptions[0] is OperationCanceledException) {
                    return true;
                }
            }
            return false;
        }

        public static bool isRunning(Task task) {
            return task != null && !task.IsCompleted;
        }

        /// <summary>
        /// True while task runs: the caller must not go on. The user is asked whether to cancel
        /// it; a yes cancels the running calculation.
        /// </summary>
        public static bool questionForCancellation(Task task, string msg = null) {
            if (!isRunning(task)) {
                return false;
            }
            string text = msg ?? ("Angewählter Vorgang nicht möglich! Die Berechnung dauert noch an!\r\n\r\n"
                                  + "Soll die Berechnung abgebrochen werden?");
            if (System.Windows.Forms.MessageBox.Show(text, "Berechnung läuft", System.Windows.Forms.MessageBoxButtons.YesNo,
                    System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes) {
                cancel();
            }
            return true;
        }

        /// <summary>
        /// Waits until the task has ended (also by an exception or cancellation). False when it
        /// has not ended in time; with TIMING_ERROR_MSG that is shown.
        /// </summary>
        public static bool waitForTask(Task task, MCCancelWaitErrorMsg msg = MCCancelWaitErrorMsg.NO_MSG) {
            bool ended = waitForTask(task, Const_WaitForTaskTimeout_ms);
            if (!ended && msg == MCCancelWaitErrorMsg.TIMING_ERROR_MSG) {
                System.Windows.Forms.MessageBox.Show("Zeitüberschreitung beim Warten auf das Ende der Berechnung!", "Fehler");
            }
            return ended;
        }

        public static bool waitForTask(Task task, int timeout_ms) {
            if (task == null) {
                return true;
            }
            try {
                return task.Wait(timeout_ms);
            } catch (AggregateException) {
                return true;
            } catch (OperationCanceledException) {
                return true;
            }
        }

        /// <summary>
        /// Waits for every task of the array (null entries are skipped); their exceptions are
        /// left to the tasks' own handling.
        /// </summary>
        public static void waitAll(Task[] tasks) {
            foreach (Task t in tasks) {
                waitForTask(t, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Locks or unlocks a window for a running calculation (wait cursor) and renews the
        /// cancellation token.
        /// </summary>
        public static void isEnabled(System.Windows.UIElement element, bool isEn, System.Windows.FrameworkElement window, System.Windows.Input.Cursor orgCursor) {
            element.IsEnabled = isEn;
            window.Cursor = isEn ? orgCursor : System.Windows.Input.Cursors.Wait;
            resetCtsAndToken();
        }
    }
}
