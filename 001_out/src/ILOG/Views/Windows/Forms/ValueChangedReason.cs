/*
 * Seven reasons a value changed, from UITypeEditor at zero to Unknown last, marked Serializable.
 */
namespace ILOG.Views.Windows.Forms
{
    using System;

    [Serializable]
    public enum ValueChangedReason
    {
        UITypeEditor,
        UpDownButton,
        MouseWheel,
        ArrowKeys,
        Validation,
        Return,
        Unknown
    }
}
