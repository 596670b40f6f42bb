/*
 * Handler signature for XML element serialized events, with XmlElementSerializedEventArgs.
 */
namespace ILOG.Views.Gantt.Data
{
    public delegate void XmlElementSerializedEventHandler(object sender, XmlElementSerializedEventArgs e);
}
