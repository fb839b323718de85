using System.Windows;
using System.Windows.Input;

namespace DicCommon.Helpers
{
    /// <summary>
    /// 按住窗口主体即可拖动窗口
    /// </summary>
    public class DragWindow
    {
        public DragWindow(Window window)
        {
            window.MouseLeftButtonDown += (sender, e) =>
            {
                // DragMove throws unless the left button is down, hence the check.
                if (e.ButtonState == MouseButtonState.Pressed) window.DragMove();
            };
        }
    }
}
