using System.Runtime.InteropServices;

/// <summary>
/// Windows Media Player 对象（TranslatePage 以其 CLSID 创建）的 COM 接口：播放发音
/// </summary>
[ComImport, Guid("D84CCA99-CCE2-11D2-9ECC-0000F8085981"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
public interface IWMPCore
{
    [DispId(1)]
    string URL { get; set; }

    [DispId(4)]
    IWMPControls controls { get; }
}

[ComImport, Guid("74C09E02-F828-11D2-A74B-00A0C905F36E"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
public interface IWMPControls
{
    [DispId(51)]
    void play();
}
