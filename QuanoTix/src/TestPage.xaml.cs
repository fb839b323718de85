/*
 * Page that only loads its XAML-defined content in the constructor.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

public partial class TestPage : Page
{
	public TestPage()
	{
		this.InitializeComponent();
	}
}
