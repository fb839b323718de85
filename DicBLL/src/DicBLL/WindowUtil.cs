using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace DicBLL.WindowUtil
{
    /// <summary>
    /// 窗口位置与淡入
    /// </summary>
    public static class Fade
    {
        /// <summary>
        /// 窗口停靠到屏幕上的 top 处
        /// </summary>
        public static void Fade_Window_Top(Window window, double top)
        {
            window.Top = top;
        }

        /// <summary>
        /// 在 milliseconds 毫秒内淡入
        /// </summary>
        public static void Fade_Window_Opacity(Window window, double milliseconds)
        {
            // FillBehavior.Stop hands Opacity back to its local value after the fade, so later
            // direct Opacity sets take effect. HoldEnd would keep overriding them.
            window.BeginAnimation(UIElement.OpacityProperty, new DoubleAnimation(0.0, 1.0, TimeSpan.FromMilliseconds(milliseconds)) { FillBehavior = FillBehavior.Stop });
        }
    }

    public static class Transparent
    {
        public static double GetOpacity(Window window)
        {
            return window.Opacity;
        }

        public static void 不透明度_变化(Window window, double opacity)
        {
            window.Opacity = opacity;
        }
    }

    public static class Slide
    {
        /// <summary>
        /// 平移变换放在窗口内容上（WPF 不许窗口本身带变换）
        /// </summary>
        public static void 滑动_动画_入(Window window, TranslateTransform transform)
        {
            ((UIElement)window.Content).RenderTransform = transform;
        }
    }

    public static class WindowFloat
    {
        /// <summary>
        /// 浮在其他窗口之上
        /// </summary>
        public static void 窗口_浮现(Window window)
        {
            window.Topmost = true;
        }
    }

    public static class WindowDragger
    {
        public static void MoveWindow(Window window)
        {
            // DragMove throws InvalidOperationException unless the left mouse button is down, so
            // callers check that first.
            window.DragMove();
        }
    }

    public static class WindowManager
    {
        public static void Close(Window window)
        {
            window.Close();
        }
    }

    public static class ShowImg
    {
        /// <summary>
        /// 以图片为背景的画刷
        /// </summary>
        public static Brush 图片_画刷(string path)
        {
            // path must be an absolute URI such as a pack URI, because a relative string makes the
            // Uri constructor throw.
            return new ImageBrush(new BitmapImage(new Uri(path)));
        }
    }

    public static class ShowBrush
    {
        public static Brush 画笔_颜色(Color color)
        {
            return new SolidColorBrush(color);
        }
    }

    public static class Tool
    {
        public static Color 颜色转色号(int r, int g, int b)
        {
            // The casts keep only the low 8 bits, e.g. 256 becomes 0 and 300 becomes 44.
            return Color.FromRgb((byte)r, (byte)g, (byte)b);
        }
    }

    public static class Start
    {
        /// <summary>
        /// 打开窗口，并作为程序主窗口（各页的对话框以它为所有者）
        /// </summary>
        public static void Open_window(Window window)
        {
            // Each call replaces MainWindow, so the window opened last becomes the owner of later
            // dialogs.
            Application.Current.MainWindow = window;
            window.Show();
        }
    }

    public static class MainDictionary
    {
        public static void SetWindowState(Window window, WindowState state)
        {
            window.WindowState = state;
        }
    }

    public static class MainOperations
    {
        public static void ToFront(Window window)
        {
            // Show comes first so a hidden window is visible before Activate brings it forward.
            window.Show();
            window.Activate();
        }
    }
}
