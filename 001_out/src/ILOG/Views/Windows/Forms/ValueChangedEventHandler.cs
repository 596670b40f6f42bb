/*
 * Handler signature for value changes, taking ValueChangedEventArgs from the sender.
 */
namespace ILOG.Views.Windows.Forms
{
    public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);
}
