using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

public class TestPage : Page, IComponentConnector
{
	public TestPage()
	{
		this.InitializeComponent();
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
		Uri resourceLocator = new Uri("/QuanoTix;V1.2.0.0;component/pages/testpage.xaml", UriKind.Relative);
		Application.LoadComponent(this, resourceLocator);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	[DebuggerNonUserCode]
	[GeneratedCode("PresentationBuildTasks", "6.0.0.0")]
	void IComponentConnector.Connect(int connectionId, object target)
	{
		this._contentLoaded = true;
	}

	private bool _contentLoaded;
}
