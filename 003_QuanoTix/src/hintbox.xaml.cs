using System.Windows;
using System.Windows.Controls;

/// <summary>
/// hintbox.xaml 的交互逻辑
/// </summary>
public partial class HintBox : UserControl
{
    public HintBox()
    {
        InitializeComponent();
    }
    public void ShowHint()
    {
        VisibilitySetter.SetVisibility(icon, System.Windows.Visibility.Visible);
        VisibilitySetter.SetVisibility(text, System.Windows.Visibility.Collapsed);
    }
    public void HideHint()
    {
        VisibilitySetter.SetVisibility(icon, System.Windows.Visibility.Collapsed);
        VisibilitySetter.SetVisibility(text, System.Windows.Visibility.Collapsed);
    }

}
