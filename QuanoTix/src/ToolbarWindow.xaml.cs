/*
 * Runs a small toolbar window that slides mostly up out of view when it loses focus while at or
 * above the top of the screen, and slides back when the mouse enters. Four private flags carry
 * state between the handlers: isActive steers hover dimming, isCollapsed records the slide-out,
 * isPinned blocks it, and isSwitched tracks the two-way switch. Three button handlers share one
 * static MainWindow. It is created on first use and reused afterwards, with NavHomeRadio,
 * NavCourseRadio or NavExamRadio checked depending on the handler.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DicBLL;
using DicBLL.WindowUtil;

public partial class ToolbarWindow : Window
{
	/// <summary>
	/// isActive and isSwitched start true, while isCollapsed and isPinned start false; both Fade
	/// calls run before InitializeComponent loads the XAML content.
	/// </summary>
	public ToolbarWindow()
	{
		this.isActive = true;
		this.isSwitched = true;
		Fade.Fade_Window_Top(this, 0.0);
		Fade.Fade_Window_Opacity(this, 600.0);
		this.InitializeComponent();
	}

	/// <summary>
	/// Moves the window only while the left button is held, so a plain mouse move does nothing.
	/// </summary>
	protected void HandleWindowDrag(object 发送者, MouseEventArgs e)
	{
		if (Mouse.LeftButton == MouseButtonState.Pressed)
		{
			WindowDragger.MoveWindow(this);
		}
	}

	/// <summary>
	/// Restores full opacity if needed, then reverses a collapse: Y starts at 12 minus Height and
	/// animates to 0. With Height 60 that is -48 to 0, and 0.6 s at SpeedRatio 2 plays in 0.3 s.
	/// Clearing isCollapsed lets the deactivate handler collapse the window again.
	/// </summary>
	private void 窗口_鼠标进入(object 发送者, MouseEventArgs e)
	{
		if (Transparent.GetOpacity(this) != 1.0)
		{
			Transparent.不透明度_变化(this, 1.0);
		}
		if (this.isCollapsed)
		{
			TranslateTransform translateTransform = new TranslateTransform();
			DoubleAnimation doubleAnimation = new DoubleAnimation();
			Duration duration = new Duration(TimeSpan.FromSeconds(0.6));
			Slide.滑动_动画_入(this, translateTransform);
			translateTransform.Y = 12.0 - base.Height;
			doubleAnimation.To = 0.0;
			doubleAnimation.SpeedRatio = 2.0;
			doubleAnimation.Duration = duration;
			translateTransform.BeginAnimation(TranslateTransform.YProperty, doubleAnimation);
			WindowFloat.窗口_浮现(this);
			this.isActive = true;
			this.isCollapsed = false;
		}
	}

	/// <summary>
	/// Dims to 0.8 only while the window is inactive.
	/// </summary>
	private void 窗口_鼠标悬停(object 发送者, MouseEventArgs e)
	{
		if (!this.isActive)
		{
			Transparent.不透明度_变化(this, 0.8);
		}
	}

	private void 窗口_激活(object 发送者, EventArgs e)
	{
		this.isActive = true;
		if (!this.isCollapsed)
		{
			Transparent.不透明度_变化(this, 1.0);
		}
	}

	/// <summary>
	/// Always dims to 0.8, but collapses only when Top is 0 or less, the window is not already
	/// collapsed and isPinned is false.
	/// </summary>
	private void 窗口_灭活(object 发送者, EventArgs e)
	{
		this.isActive = false;
		Transparent.不透明度_变化(this, 0.8);
		if (this.Top <= 0.0 && !this.isCollapsed && !this.isPinned)
		{
			Fade.Fade_Window_Top(this, 0.0);
			TranslateTransform translateTransform = new TranslateTransform();
			DoubleAnimation doubleAnimation = new DoubleAnimation();
			Duration duration = new Duration(TimeSpan.FromSeconds(0.6));
			Slide.滑动_动画_入(this, translateTransform);
			translateTransform.Y = 0.0;
			// Slides up until only 12 px remain in view; for example, Height 60 gives a target of
			// -48.
			doubleAnimation.To = 12.0 - base.Height;
			doubleAnimation.SpeedRatio = 2.0;
			doubleAnimation.Duration = duration;
			translateTransform.BeginAnimation(TranslateTransform.YProperty, doubleAnimation);
			this.isCollapsed = true;
		}
	}

	private void 窗口_鼠标离开(object 发送者, MouseButtonEventArgs e)
	{
		WindowFloat.窗口_浮现(this);
		this.isActive = true;
		Transparent.不透明度_变化(this, 1.0);
	}

	private void 按钮_关闭(object 发送者, RoutedEventArgs e)
	{
		WindowManager.Close(this);
	}

	/// <summary>
	/// Toggles isPinned and swaps the button image; while the window is pinned, the deactivate
	/// handler skips the collapse.
	/// </summary>
	private void 按钮_置顶(object 发送者, RoutedEventArgs e)
	{
		if (!this.isPinned)
		{
			this.pinButton.Background = ShowImg.图片_画刷("pack://application:,,,/QuanoTix;component/Resource/Images/pitch_fixed.png");
			this.isPinned = true;
			return;
		}
		if (this.isPinned)
		{
			this.pinButton.Background = ShowImg.图片_画刷("pack://application:,,,/QuanoTix;component/Resource/Images/cancel_fixed.png");
			this.isPinned = false;
			return;
		}
	}

	/// <summary>
	/// On the first click, creates the shared panel and opens it with NavHomeRadio checked. Later
	/// clicks restore the panel to Normal, check the radio and bring it to the front. The two
	/// handlers below follow the same path with other radios.
	/// </summary>
	private void 按钮_词典(object 发送者, RoutedEventArgs e)
	{
		if (ToolbarWindow.FloatingPanel == null)
		{
			ToolbarWindow.FloatingPanel = new MainWindow();
			ToolbarWindow.FloatingPanel.NavHomeRadio.IsChecked = true;
			Start.Open_window(ToolbarWindow.FloatingPanel);
			return;
		}
		MainDictionary.SetWindowState(ToolbarWindow.FloatingPanel, WindowState.Normal);
		ToolbarWindow.FloatingPanel.NavHomeRadio.IsChecked = true;
		MainOperations.ToFront(ToolbarWindow.FloatingPanel);
	}

	private void 按钮_关于(object 发送者, RoutedEventArgs e)
	{
		// Each click creates a new AboutWindow and replaces the reference held in HelpWindow.
		ToolbarWindow.HelpWindow = new AboutWindow();
		Start.Open_window(ToolbarWindow.HelpWindow);
	}

	/// <summary>
	/// Flips isSwitched and swaps the switch image. The 252,102,72 color goes to leftLabel when the
	/// flag turns false and to rightLabel when it turns true, and the other label turns black.
	/// </summary>
	private void 按钮_切换(object 发送者, MouseButtonEventArgs e)
	{
		if (this.isSwitched)
		{
			this.switchPanel.Background = ShowImg.图片_画刷("pack://application:,,,/QuanoTix;component/Resource/Images/switch_u.png");
			this.rightLabel.Foreground = ShowBrush.画笔_颜色(Tool.颜色转色号(0, 0, 0));
			this.leftLabel.Foreground = ShowBrush.画笔_颜色(Tool.颜色转色号(252, 102, 72));
			this.isSwitched = false;
			return;
		}
		if (!this.isSwitched)
		{
			this.switchPanel.Background = ShowImg.图片_画刷("pack://application:,,,/QuanoTix;component/Resource/Images/switch_h.png");
			this.rightLabel.Foreground = ShowBrush.画笔_颜色(Tool.颜色转色号(252, 102, 72));
			this.leftLabel.Foreground = ShowBrush.画笔_颜色(Tool.颜色转色号(0, 0, 0));
			this.isSwitched = true;
		}
	}

	private void 按钮_查词(object 发送者, RoutedEventArgs e)
	{
		if (ToolbarWindow.FloatingPanel == null)
		{
			ToolbarWindow.FloatingPanel = new MainWindow();
			ToolbarWindow.FloatingPanel.NavCourseRadio.IsChecked = true;
			Start.Open_window(ToolbarWindow.FloatingPanel);
			return;
		}
		MainDictionary.SetWindowState(ToolbarWindow.FloatingPanel, WindowState.Normal);
		ToolbarWindow.FloatingPanel.NavCourseRadio.IsChecked = true;
		MainOperations.ToFront(ToolbarWindow.FloatingPanel);
	}

	private void 按钮_收藏(object 发送者, RoutedEventArgs e)
	{
		if (ToolbarWindow.FloatingPanel == null)
		{
			ToolbarWindow.FloatingPanel = new MainWindow();
			ToolbarWindow.FloatingPanel.NavExamRadio.IsChecked = true;
			Start.Open_window(ToolbarWindow.FloatingPanel);
			return;
		}
		MainDictionary.SetWindowState(ToolbarWindow.FloatingPanel, WindowState.Normal);
		ToolbarWindow.FloatingPanel.NavExamRadio.IsChecked = true;
		MainOperations.ToFront(ToolbarWindow.FloatingPanel);
	}

	/// <summary>
	/// Binds the cdecl export named translate in DicDAL.dll; the result arrives as a raw IntPtr
	/// that callers must marshal themselves.
	/// </summary>
	[DllImport("DicDAL.dll", EntryPoint = "translate", CallingConvention = CallingConvention.Cdecl)]
	public static extern IntPtr Translate(byte[] phoneNumber, string URL);

	private bool isActive;

	private bool isCollapsed;

	private bool isPinned;

	private bool isSwitched;

	/// <summary>
	/// Static, so every ToolbarWindow shares this one panel.
	/// </summary>
	public static MainWindow FloatingPanel;

	public static AboutWindow HelpWindow;
}
