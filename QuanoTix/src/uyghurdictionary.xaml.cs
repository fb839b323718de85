/*
 * A user control that only loads its markup when constructed.
 */
using System.Windows.Controls;

public partial class UyghurDictionaryControl : UserControl
{
    private UyghurDictionaryControl current;

    public UyghurDictionaryControl()
    {
        InitializeComponent();
    }
}
