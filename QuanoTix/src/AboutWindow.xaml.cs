using System.Windows;
using DicCommon;

/// <summary>
/// 关于：程序版本
/// </summary>
public partial class AboutWindow : Window
{
    public AboutWindow()
    {
        InitializeComponent();
        // Shows all four parts of the DicCommon assembly version.
        versionText.Text = EnvFunc.GetVersionNumber().ToString();
    }
}
