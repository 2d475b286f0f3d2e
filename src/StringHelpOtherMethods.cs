/*
 * Declares Windows interop types and has no method bodies. It holds enums of computer and account
 * name formats, small selectors for result, cookie and post-data kinds, and sequential structs
 * that mirror native image-list and shell file-info structures. It also declares the COM
 * IImageList interface those structs are passed through, and the SHGFI flag set. Field order,
 * value numbering and member order carry meaning here, because native code reads these layouts and
 * values directly.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The members take implicit values from 0 upward in declared order, so reordering them changes the
/// numbers passed to native code.
/// </summary>
public enum COMPUTER_NAME_FORMAT
{
    ComputerNameNetBIOS,
    ComputerNameDnsHostname,
    ComputerNameDnsDomain,
    ComputerNameDnsFullyQualified,
    ComputerNamePhysicalNetBIOS,
    ComputerNamePhysicalDnsHostname,
    ComputerNamePhysicalDnsDomain,
    ComputerNamePhysicalDnsFullyQualified
}
/// <summary>
/// The values are explicit and have gaps, so members must keep their assigned numbers rather than
/// be renumbered.
/// </summary>
public enum EXTENDED_NAME_FORMAT
{
    NameUnknown = 0,
    NameFullyQualifiedDN = 1,
    NameSamCompatible = 2,
    NameDisplay = 3,
    NameUniqueId = 6,
    NameCanonical = 7,
    NameUserPrincipal = 8,
    NameCanonicalEx = 9,
    NameServicePrincipal = 10,
    NameDnsDomain = 12,
    
}

public enum ResultType
{
    String,
    Byte
}
public enum ResultCookieType
{
    String,
    CookieCollection
}
public enum PostDataType
{
    String,
    Byte,
    FilePath
}
/// <summary>
/// Sequential layout keeps the fields in declared order in memory; as with the Win32 structure,
/// cbSize holds the structure's size before the struct is passed to Draw.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct IMAGELISTDRAWPARAMS
{
    public int cbSize;
    public IntPtr himl;
    public int i;
    public IntPtr hdcDst;
    public int x;
    public int y;
    public int cx;
    public int cy;
    public int xBitmap;
    public int yBitmap;
    public int rgbBk;
    public int rgbFg;
    public int fStyle;
    public int dwRop;
    public int fState;
    public int Frame;
    public int crEffect;
}
/// <summary>
/// The COM interface is bound by the given Guid with an IUnknown base. Method order defines the
/// vtable slots, so members must not be reordered or removed. PreserveSig returns each raw HRESULT
/// as an int instead of throwing.
/// </summary>
[ComImport(), Guid("46EB5926-582E-4017-9FDF-E8998DAA0950"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IImageList
{
    [PreserveSig]
    int Add(IntPtr hbmImage, IntPtr hbmMask, ref int pi);
    [PreserveSig]
    int ReplaceIcon(int i, IntPtr hicon, ref int pi);
    [PreserveSig]
    int SetOverlayImage(int iImage, int iOverlay);
    [PreserveSig]
    int Replace(int i, IntPtr hbmImage, IntPtr hbmMask);
    [PreserveSig]
    int AddMasked(IntPtr hbmImage, int crMask, ref int pi);
    [PreserveSig]
    int Draw(ref IMAGELISTDRAWPARAMS pimldp);
    [PreserveSig()]
    int Remove(int i);
    [PreserveSig()]
    int GetIcon(int i, int flags, ref IntPtr picon);
    [PreserveSig()]
    int GetImageInfo(int i, ref IMAGEINFO pImageInfo);
    [PreserveSig()]
    int Copy(int iDst, IImageList punkSrc, int iSrc, int uFlags);
    [PreserveSig()]
    int Merge(int i1, IImageList punk2, int i2, int dx, int dy, ref Guid riid, ref IntPtr ppv);
    [PreserveSig()]
    int Clone(ref Guid riid, ref IntPtr ppv);
    [PreserveSig()]
    int GetImageRect(int i, ref RECT prc);
    [PreserveSig()]
    int GetIconSize(ref int cx, ref int cy);
    [PreserveSig()]
    int SetIconSize(int cx, int cy);
    [PreserveSig()]
    int GetImageCount(ref int pi);
    [PreserveSig()]
    int SetImageCount(int uNewCount);
    [PreserveSig()]
    int SetBkColor(int clrBk, ref int pclr);
    [PreserveSig()]
    int GetBkColor(ref int pclr);
    [PreserveSig()]
    int BeginDrag(int iTrack, int dxHotspot, int dyHotspot);
    [PreserveSig()]
    int EndDrag();
    [PreserveSig()]
    int DragEnter(IntPtr hwndLock, int x, int y);
    [PreserveSig()]
    int DragLeave(IntPtr hwndLock);
    [PreserveSig()]
    int DragMove(int x, int y);
    [PreserveSig()]
    int SetDragCursorImage(ref IImageList punk, int iDrag, int dxHotspot, int dyHotspot);
    [PreserveSig()]
    int DragShowNolock(int fShow);
    [PreserveSig()]
    int GetDragImage(ref POINT ppt, ref POINT pptHotspot, ref Guid riid, ref IntPtr ppv);
    [PreserveSig()]
    int GetItemFlags(int i, ref int dwFlags);
    [PreserveSig()]
    int GetOverlayImage(int iOverlay, ref int piIndex);

}

#pragma warning disable 649
#pragma warning disable 169
public struct POINT
{
    int x;
    int y;
}


/// <summary>
/// The field order left, top, right, bottom matches the native rectangle layout.
/// </summary>
public struct RECT
{
    public int left;
    public int top;
    public int right;
    public int bottom;

}

/// <summary>
/// Embeds RECT by value, so the layout includes all four of its ints in place; filled by
/// IImageList.GetImageInfo.
/// </summary>
public struct IMAGEINFO
{
    public IntPtr hbmImage;
    public IntPtr hbmMask;
    public int Unused1;
    public int Unused2;
    public RECT rcImage;
}
#pragma warning restore 649
#pragma warning restore 169

/// <summary>
/// CharSet.Auto decides how the two strings are marshaled. They are fixed inline buffers of the
/// given sizes, so the struct's size depends on that character set.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public struct SHFILEINFO
{
    public const int NAMESIZE = 80;
    public IntPtr hIcon;
    public int iIcon;
    public uint dwAttributes;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
    public string szDisplayName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NAMESIZE)]
    public string szTypeName;
}
/// <summary>
/// A Flags enum meant to be ORed together. LargeIcon is 0, so it cannot be tested with HasFlag or a
/// bit mask; large is implied when SmallIcon is absent.
/// </summary>
[Flags]
public enum SHGFI : uint
{
    Icon = 0x000000100,     // get icon
    DisplayName = 0x000000200,     // get display name
    TypeName = 0x000000400,     // get type name
    Attributes = 0x000000800,     // get attributes
    IconLocation = 0x000001000,     // get icon location
    ExeType = 0x000002000,     // return exe type
    SysIconIndex = 0x000004000,     // get system icon index
    LinkOverlay = 0x000008000,     // put a link overlay on icon
    Selected = 0x000010000,     // show icon in selected state
    Attr_Specified = 0x000020000,     // get only specified attributes
    LargeIcon = 0x000000000,     // get large icon
    SmallIcon = 0x000000001,     // get small icon
    OpenIcon = 0x000000002,     // get open icon
    ShellIconSize = 0x000000004,    // get shell size icon
    PIDL = 0x000000008,     // pszPath is a pidl
    UseFileAttributes = 0x000000010,    // use passed dwFileAttribute
    AddOverlays = 0x000000020,     // apply the appropriate overlays
    OverlayIndex = 0x000000040     // Get the index of the overlay
}
