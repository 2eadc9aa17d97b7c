using System;
using MDTWeb;
using MDTWeb.Enums;
using MDTWeb.Models;

namespace EllaRen.Models
{
    /// <summary>
    /// The driver's current shift, with the time spent on break so far while a break runs.
    /// </summary>
    public class ShiftModel : Bindable
    {
        private readonly double serverSyncDiff;
        private Shift shift;
        private string breakSpan;

        /// <summary>
        /// serverSyncDiff is how many seconds the server's clock is behind the device's
        /// (App.ServerSyncDiff).
        /// </summary>
        public ShiftModel(Shift shift, double serverSyncDiff)
        {
            this.serverSyncDiff = serverSyncDiff;
            Shift = shift;
        }

        /// <summary>
        /// Setting a new shift updates HasBreak and the break time at once.
        /// </summary>
        public Shift Shift
        {
            get => shift;
            set
            {
                if (SetPropertyAndNotifyChanged(ref shift, value))
                {
                    NotifyPropertyChanged(nameof(HasBreak));
                    UpdateBreakTime();
                }
            }
        }

        /// <summary>
        /// True while the shift's status is BreakStarted.
        /// </summary>
        public bool HasBreak => Shift != null && Shift.CodeToStatus(Shift.Status) == ShiftStatus.BreakStarted;

        /// <summary>
        /// Time on break as hours, minutes and seconds, e.g. "0:12:05"; null without a break.
        /// </summary>
        public string BreakSpan
        {
            get => breakSpan;
            private set => SetPropertyAndNotifyChanged(ref breakSpan, value);
        }

        /// <summary>
        /// The break started when the shift's status last changed on the server (LastUpdated, on
        /// the server's clock); the time since then is counted on the server's clock as well.
        /// </summary>
        public void UpdateBreakTime()
        {
            if (!HasBreak)
            {
                BreakSpan = null;
                return;
            }

            var serverNow = DateTime.UtcNow.AddSeconds(-serverSyncDiff);
            var span = serverNow - Shift.LastUpdated;
            if (span < TimeSpan.Zero)
            {
                span = TimeSpan.Zero;
            }

            BreakSpan = string.Format("{0}:{1:mm\\:ss}", (int)span.TotalHours, span);
        }
    }
}
