using System;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// Represents the event arguments of the
    /// <see cref="XmlElementSerializedEventHandler"/> delegate.
    /// </summary>
    public class XmlElementSerializedEventArgs : EventArgs
    {
    }
}
