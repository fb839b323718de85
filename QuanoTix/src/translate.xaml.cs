/*
 * Translates source text and plays spoken audio of the source or translated text. Translating
 * checks membership, a stored phone number and a 1000-character limit, filters the text and calls
 * NetRequest on a worker thread. On HTTP 200 with success "true", it fills the target box and
 * enables playback. Playback asks for an audio URL the same way and hands it to the COM player
 * created in the constructor. User messages pick between two texts by the stored language setting.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using DicBLL;
using DicCommon;
using DicModels;
using Newtonsoft.Json;

public partial class TranslatePage : Page
{
	public TranslatePage()
	{
		// Creates a COM object from a fixed CLSID and casts it to IWMPCore. Both playback buttons
		// reuse this one instance by setting its URL.
		this.Player = (IWMPCore)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("6BF52A52-394A-11D3-B153-00C04F79FAA6")));
		this.InitializeComponent();
	}

	public void ShowFloatingPanel(object 发送者, MouseEventArgs e)
	{
		// Sets IsLocked, which stays true until HideFloatingPanel clears it.
		ToolbarWindow.FloatingPanel.IsLocked = true;
	}

	public void HideFloatingPanel(object 发送者, MouseEventArgs e)
	{
		ToolbarWindow.FloatingPanel.IsLocked = false;
	}

	private async void 按钮_翻译(object 发送者, RoutedEventArgs e)
	{
		if (!ToolbarWindow.FloatingPanel.EnsureMembership())
		{
			return;
		}
		// Without a stored phone number, the bind dialog opens modally and the translation is
		// dropped, not retried after the dialog closes.
		if (string.IsNullOrEmpty(RegisterTools.Read("Phone")))
		{
			this.bindPhoneWindow = new BindPhoneWindow();
			this.bindPhoneWindow.Owner = ToolbarWindow.FloatingPanel;
			this.bindPhoneWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			this.bindPhoneWindow.ShowDialog();
			return;
		}
		// Counts UTF-16 characters, so 1000 passes and 1001 is rejected.
		if (this.sourceText.Text.Length > 1000)
		{
			if (RegisterTools.Read("language") == "ug")
			{
				ToolbarWindow.FloatingPanel.messageTip.ShowMessage("خەت سانى چەكلىمىدىن ئېشىپ كەتكەن، خەت سانىنى ئازايتىڭ");
			}
			else
			{
				ToolbarWindow.FloatingPanel.messageTip.ShowMessage("字数超过限制，请减少字数");
			}
			return;
		}
		Button button = 发送者 as Button;
		ToolbarWindow.FloatingPanel.messageTip.ShowHint();
		button.IsEnabled = false;
		int httpStatus = 0;
		string requestText = DictionaryLogic.Filter(this.sourceText.Text);
		// A null from Filter skips the request and only re-enables the button.
		if (requestText != null)
		{
			// httpStatus is a captured local, so the value written through ref on the worker
			// thread is visible after the await.
			string result = await Task.Run<string>(() => NetRequest.getResult(requestText, ref httpStatus, NetRequest.Option.REQUEST_SENTENCE, ""));
			if (httpStatus == 200)
			{
				TranslateDataModel model = JsonConvert.DeserializeObject<TranslateDataModel>(result);
				// When success is not "true", the hint is hidden but no message is shown and the
				// target text is left unchanged.
				if (model.success == "true")
				{
					this.targetText.Text = model.data.result;
					this.targetText.IsReadOnly = true;
					this.stopButton.Visibility = Visibility.Visible;
					this.speakButton.IsEnabled = true;
					this.stopButton.IsEnabled = true;
					this.clearPanel.Visibility = Visibility.Visible;
				}
				ToolbarWindow.FloatingPanel.messageTip.HideHint();
			}
			else
			{
				ToolbarWindow.FloatingPanel.messageTip.HideHint();
				ToolbarWindow.FloatingPanel.messageTip.ShowError(httpStatus);
			}
		}
		button.IsEnabled = true;
	}

	private void 按钮_清空(object 发送者, RoutedEventArgs e)
	{
		this.sourceText.Clear();
		this.targetText.Clear();
		this.speakButton.IsEnabled = false;
		this.stopButton.IsEnabled = false;
	}

	private void 按钮_复制(object 发送者, RoutedEventArgs e)
	{
		Clipboard.SetDataObject(this.targetText.Text);
		if (RegisterTools.Read("language") == "ug")
		{
			ToolbarWindow.FloatingPanel.messageTip.ShowMessage("چاپلاش تاختىسىغا كۆچۈرۈلدى");
			return;
		}
		ToolbarWindow.FloatingPanel.messageTip.ShowMessage("已复制到粘贴板");
	}

	private async void 按钮_播放(object 发送者, RoutedEventArgs e)
	{
		Button button = 发送者 as Button;
		string url = "";
		int httpStatus = 0;
		// The button's Tag supplies the service type sent as the last request argument.
		string serviceType = button.Tag.ToString();
		// stopButton reads the source text and speakButton reads the translation. Each swaps its
		// button for a loading icon while the request runs.
		if (button.Name == "stopButton")
		{
			this.loadingIcon.Visibility = Visibility.Visible;
			this.stopButton.Visibility = Visibility.Collapsed;
			string text = this.sourceText.Text;
			url = await Task.Run<string>(() => NetRequest.getResult(text, ref httpStatus, NetRequest.Option.REQUEST_TRUMPET, serviceType));
			this.loadingIcon.Visibility = Visibility.Collapsed;
			this.stopButton.Visibility = Visibility.Visible;
		}
		else if (button.Name == "speakButton")
		{
			this.speakingIcon.Visibility = Visibility.Visible;
			this.speakButton.Visibility = Visibility.Collapsed;
			string text;
			// Only the first 350 characters are sent, so a 500-character translation plays its
			// first 350.
			if (this.targetText.Text.Length > 350)
			{
				text = this.targetText.Text.Substring(0, 350);
			}
			else
			{
				text = this.targetText.Text;
			}
			url = await Task.Run<string>(() => NetRequest.getResult(text, ref httpStatus, NetRequest.Option.REQUEST_TRUMPET, serviceType));
			this.speakingIcon.Visibility = Visibility.Collapsed;
			this.speakButton.Visibility = Visibility.Visible;
		}
		// If the button matches neither name, httpStatus stays 0 and ShowError receives 0.
		if (httpStatus == 200)
		{
			this.Player.URL = url;
			this.Player.controls.play();
			return;
		}
		ToolbarWindow.FloatingPanel.messageTip.ShowError(httpStatus);
	}

	private void 文本框_已更改(object 发送者, TextChangedEventArgs e)
	{
		// Emptying the target makes it editable again and hides the clear panel.
		if (this.targetText.Text.Length == 0)
		{
			this.clearPanel.Visibility = Visibility.Collapsed;
			this.targetText.IsReadOnly = false;
			return;
		}
		this.clearPanel.Visibility = Visibility.Visible;
	}

	private void 文本框_已移除焦点(object 发送者, KeyboardFocusChangedEventArgs e)
	{
		// The placeholder is hidden on focus loss and only reappears on focus gain when the source
		// is empty.
		this.placeholderText.Visibility = Visibility.Collapsed;
	}

	private void 文本框_已获取焦点(object 发送者, KeyboardFocusChangedEventArgs e)
	{
		if (this.sourceText.Text.Length == 0)
		{
			this.placeholderText.Visibility = Visibility.Visible;
		}
	}

	/// <summary>
	/// Created once per page in the constructor.
	/// </summary>
	public IWMPCore Player;

	private BindPhoneWindow bindPhoneWindow;
}
