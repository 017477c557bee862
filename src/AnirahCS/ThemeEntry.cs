/*
 * Theme data read from Media.xml: file name, fade flag and optional top and bottom colours.
 */
using CyneRix.SDLWinMgr.aedGUI;

public struct ThemeEntry
{
    public string Name;
    public bool TransitionFade;
    public bool UseBottomColor;
    public bool UseTopColor;
    public aedColor TopColor;
    public aedColor BottomColor;
}
