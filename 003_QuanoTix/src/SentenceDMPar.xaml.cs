using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Shapes;

public class DictionaryIntroControl : UserControl, IComponentConnector
{
	public DictionaryIntroControl()
	{
		this.InitializeComponent();
	}

	public string PhoneticText
	{
		get
		{
			return this.phoneticLabel.Text;
		}
		set
		{
			this.phoneticLabel.Text = value;
		}
	}

	public string MeaningText
	{
		get
		{
			return this.meaningLabel.Text;
		}
		set
		{
			this.meaningLabel.Text = value;
		}
	}

	[DebuggerNonUserCode]
	[GeneratedCode("PresentationBuildTasks", "6.0.0.0")]
	public void InitializeComponent()
	{
		if (this._contentLoaded)
		{
			return;
		}
		this._contentLoaded = true;
		Uri resourceLocator = new Uri("/QuanoTix;V1.2.0.0;component/usercontrol_zidianjieshi.xaml", UriKind.Relative);
		Application.LoadComponent(this, resourceLocator);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	[GeneratedCode("PresentationBuildTasks", "6.0.0.0")]
	[DebuggerNonUserCode]
	void IComponentConnector.Connect(int connectionId, object target)
	{
		switch (connectionId)
		{
		case 1:
			this.phoneticLabel = (TextBlock)target;
			return;
		case 2:
			this.meaningLabel = (TextBlock)target;
			return;
		case 3:
			this.divider = (Rectangle)target;
			return;
		default:
			this._contentLoaded = true;
			return;
		}
	}

	internal TextBlock phoneticLabel;

	internal TextBlock meaningLabel;

	internal Rectangle divider;

	private bool _contentLoaded;
}
