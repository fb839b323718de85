/*
 * Exposes two text elements from the control's XAML as string properties, so callers read and set
 * the phonetic and meaning text without reaching into the elements.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Shapes;

public partial class DictionaryIntroControl : UserControl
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
}
