using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
internal class LocalizedStrings
{
	internal LocalizedStrings()
	{
	}

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static ResourceManager ResourceTable
	{
		get
		{
			if (LocalizedStrings.resourceMan == null)
			{
				LocalizedStrings.resourceMan = new ResourceManager("1BE043C7", typeof(LocalizedStrings).Assembly);
			}
			return LocalizedStrings.resourceMan;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static CultureInfo Culture { get; set; }

	private static ResourceManager resourceMan;
}
