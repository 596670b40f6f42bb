/*
 * Supplies the owner window for dialogs that a designer opens.
 */
using System.Windows.Forms;

namespace ILOG.Views.Internal {
    internal interface IDropDownOwner {
        IWin32Window DropDownOwner { get; }
    }
}
