using System;

namespace ILOG.Views.Windows.Forms
{
    /// <summary>
    /// The ValueChangedEventArgs class provides information about a ValueChanged event.
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The reason of the value change.
        /// </summary>
        private ValueChangedReason _reason;

        /// <summary>
        /// Initializes a new ValueChangedEventArgs instance.
        /// </summary>
        public ValueChangedEventArgs(ValueChangedReason reason)
        {
            // Set only here, since the class has no setter, so every handler that receives this
            // instance sees the same reason.
            _reason = reason;
        }

        /// <summary>
        /// Gets the reason of the value change.
        /// </summary>
        public ValueChangedReason Reason
        {
            get
            {
                return _reason;
            }
        }
    }
}
