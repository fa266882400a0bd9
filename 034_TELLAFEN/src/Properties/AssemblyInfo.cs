using System.Windows;

// The default styles of TELLAFEN.Controls (PopupWindow, TabItem) are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
