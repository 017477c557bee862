using CyneRix.SDLWinMgr.aedGUI;

public struct ThemeEntry
{
    public string Name;
    public bool IsEnabled;
    public bool HasPrimaryColor;
    public bool HasSecondaryColor;
    public aedColor SecondaryColor;
    public aedColor PrimaryColor;
}
