using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Shapes;

public class SingleWordControl : UserControl, IComponentConnector
{
	public SingleWordControl()
	{
		this.InitializeComponent();
	}

	public string Headword
	{
		get
		{
			return this.headwordBox.Text;
		}
		set
		{
			this.headwordBox.Text = value;
		}
	}

	public string Pronunciation
	{
		get
		{
			return this.pronunciationBox.Text;
		}
		set
		{
			this.pronunciationBox.Text = value;
		}
	}

	public string Definition
	{
		get
		{
			return this.definitionBox.Text;
		}
		set
		{
			this.definitionBox.Text = value;
		}
	}

	public string Example
	{
		get
		{
			return this.translationBox.Text;
		}
		set
		{
			this.translationBox.Text = value;
		}
	}

	public string Translation
	{
		get
		{
			return this.exampleBox.Text;
		}
		set
		{
			this.exampleBox.Text = value;
		}
	}

	public string Note
	{
		get
		{
			return this.noteBox.Text;
		}
		set
		{
			this.noteBox.Text = value;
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
		Uri resourceLocator = new Uri("/QuanoTix;V1.2.0.0;component/usercontrol_yici.xaml", UriKind.Relative);
		Application.LoadComponent(this, resourceLocator);
	}

	[GeneratedCode("PresentationBuildTasks", "6.0.0.0")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DebuggerNonUserCode]
	void IComponentConnector.Connect(int connectionId, object target)
	{
		switch (connectionId)
		{
		case 1:
			this.headwordBox = (TextBox)target;
			return;
		case 2:
			this.pronunciationBox = (TextBox)target;
			return;
		case 3:
			this.definitionBox = (TextBox)target;
			return;
		case 4:
			this.exampleBox = (TextBox)target;
			return;
		case 5:
			this.translationBox = (TextBox)target;
			return;
		case 6:
			this.noteBox = (TextBox)target;
			return;
		case 7:
			this.separator = (Rectangle)target;
			return;
		default:
			this._contentLoaded = true;
			return;
		}
	}

	internal TextBox headwordBox;

	internal TextBox pronunciationBox;

	internal TextBox definitionBox;

	internal TextBox exampleBox;

	internal TextBox translationBox;

	internal TextBox noteBox;

	internal Rectangle separator;

	private bool _contentLoaded;
}
