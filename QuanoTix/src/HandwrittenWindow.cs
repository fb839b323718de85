using System.Windows;

/// <summary>
/// 手写输入面板：随主窗口移动，随主窗口最小化而隐藏
/// </summary>
public class HandwrittenWindow : Window
{
    public bool IsOpen { get; set; }
}
