/*
 * Exposes six text elements from the control's XAML as string properties for one word entry. Each
 * getter and setter passes straight through to its element's Text, so the control keeps no copy of
 * its own. InitializeComponent must run before any property is used, because that call creates the
 * elements.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Shapes;

public partial class SingleWordControl : UserControl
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
			return this.exampleBox.Text;
		}
		set
		{
			this.exampleBox.Text = value;
		}
	}

	public string Translation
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
}
