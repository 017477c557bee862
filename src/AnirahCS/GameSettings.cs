/*
 * Holds all game settings as static state and persists them as "Key=Value" lines in a config file.
 * Paths are stored internally with '|' as the separator. NormalizePath converts to that form when
 * loading, and MusicTrack converts back to the platform separator when a path is used.
 * LoadSettings must run first, because it also fills the theme list that FindTheme and
 * CurrentTheme search. The class also picks the music track, through a combobox selector or a
 * fixed path, formats numbers for the chosen language, and chooses a screen resolution from the
 * desktop mode.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using CyneRix.Anirah;
using CyneRix.SDLWinMgr;
using CyneRix.SDLWinMgr.aedGUI;
using Tao.Sdl;
using System.Xml;

public sealed class GameSettings
{
    /// <summary>
    /// Path om configuratie op te slaan
    /// </summary>
    public static string ConfigFilePath = Utils.GetAbsoluteFilePath(("config|Anirah.cfg"));
    private static string skinPath = ("Media|News1.png");
    /// <summary>
    /// Pad en bestandsnaam van de gebruikte muziek.
    /// Indien leeg word standaard muziek gebruikt.
    /// </summary>
    private static string musicPath = Utils.GetAbsoluteFilePath(("Music|Vamp_Salute_Ensiferum.mp3"));
    /// <summary>
    /// Lijst van alle beschikbare muziek.
    /// </summary>
    private static List<ThemeEntry> themes;
    /// <summary>
    /// Als deze waarde != -1 is dan is deze de huidige positie in de combobox
    /// met alle mogelijkheden.
    /// </summary>
    private static int trackIndex = -1;
    private static int screenWidth = 1024;
    private static int screenHeight = 768;
    /// <summary>
    /// Cached result of LayoutRect; aedRect.Empty means it must be recomputed, and both screen size
    /// setters reset it.
    /// </summary>
    private static aedRect layoutRect = aedRect.Empty;
    /// <summary>
    /// Taal waarvan getoond word,
    /// als het resource bestand bestaat.
    /// </summary>
    private static string language = ("nl-NL");
    private static PlayingRuleset ruleset = PlayingRuleset.Standard;
    private static Difficulty difficulty = Difficulty.Easy;
    public static string DataFolder = ("");
    public static bool ShowDoneAnimals = true;
    /// <summary>
    /// Set only when a setter actually changes a value; LoadSettings clears it after reading, so
    /// the loaded values do not count as changes.
    /// </summary>
    public static bool SettingsDirty = false;
    public static bool IsDefaultEnabled = true;
    public static bool UsesTrackSelector = false;
    public static string Background = ("");
    public static bool ShowCountingPawns = false;
    public static bool Fullscreen = false;
    public static bool MusicEnabled = false;
    /// <summary>
    /// Volume van de sound effecten
    /// </summary>
    public static float SoundVolume = 0.75f;
    /// <summary>
    /// Volume van de muziek in percentage 0 - 100%
    /// </summary>
    public static float MusicVolume = 0.6f;

    public static string SkinPath()
    {
        return skinPath;
    }
    public static void SkinPath(string value)
    {
        skinPath = value;
    }

    public static Difficulty CurrentDifficulty()
    {
        return difficulty;
    }
    public static void CurrentDifficulty(Difficulty value)
    {
        if (difficulty != value)
        {
            difficulty = value;
            SettingsDirty = true;
        }
    }

    public static string Language()
    {
        return language;
    }
    /// <summary>
    /// Setting the language goes through LoadLanguage, so the stored value changes only when that
    /// language's resource file exists.
    /// </summary>
    public static void Language(string value)
    {
        LoadLanguage(value);
    }

    /// <summary>
    /// Haal het pad/URL naar de gebruikte muziek op.
    /// </summary>
    public static string MusicTrack()
    {
        // This sentinel means default music; returning an empty string makes PlayMusic load
        // nothing.
        if (musicPath == ("System|Default"))
        {
            return string.Empty;
        }
        if (UsesTrackSelector)
        { 
            aedComboBox cmb = (aedComboBox)aedApplication.RootWidget.FindWidget(("cmbMusic"));
            // The stored path is "-1" (next track) or "-2" (random track) whenever
            // UsesTrackSelector is true; any other number restarts at the first item.
            switch (Utils.GetInt(musicPath))
            {
                // next
                case -1:
                    // Advances through the cmbMusic items. Starting from -1 the first call picks
                    // index 0. The index wraps back to 0 past the last item, or when the item's
                    // Data does not convert to 0 through Utils.GetInt.
                    trackIndex++;
                    if (trackIndex >= cmb.Items.Count || Utils.GetInt(cmb.Items[trackIndex].Data) != 0)
                    {
                        trackIndex = 0;
                    }
                    break;

                // willekeurig
                case -2:
                    trackIndex = RandomSource.Next(0, cmb.Items.Count - 4, trackIndex);
                    break;

                // default
                default:
                    trackIndex = 0;
                    break;
            }
            // The combobox must already exist in the root widget; the selected item's Data becomes
            // the track path.
            return cmb.Items[trackIndex].Data.ToString();
        }
        // For example, "Music|a.mp3" becomes "Music/a.mp3" on Unix-like systems.
        return musicPath.Replace('|', Path.DirectorySeparatorChar);
    }
    /// <summary>
    /// Set path to music.
    /// </summary>
    /// <param name="value">Path or selector for the music</param>
    public static void MusicTrack(string value)
    {
        musicPath = value;
        // Only the exact strings "-1" and "-2" switch on the combobox selector.
        UsesTrackSelector = (musicPath == ("-1")) ||
                    (musicPath == ("-2"));
    }
    public static string GetMusicPath()
    {
        return musicPath;
    }

    /// <summary>
    /// Het formaat van het veld met de driehoeken van de vakjes.
    /// Deze word bepaald door window->videomode->screenrect.
    /// </summary>
    public static aedRect LayoutRect()
    {
        if (layoutRect == aedRect.Empty)
        {
            // Leaves 180 + 10 pixels on the right and 25 + 10 at the bottom. At 1024×768 the
            // rectangle starts at (5, 30), with third and fourth arguments 834 and 733.
            layoutRect = new aedRect(5, 30,
                Utils.GetShort(ScreenWidth() - 180 - 10),
                Utils.GetShort(ScreenHeight() - 25 - 10));
        }
        return layoutRect;
    }

    public static PlayingRuleset Ruleset()
    {
        return ruleset;
    }
    public static void Ruleset(PlayingRuleset value)
    {
        if (value != ruleset)
        {
            ruleset = value;
            SettingsDirty = true;
        }
    }

    /// <summary>
    /// Breedte van het schermformaat in window->videomode->screenwidth
    /// </summary>
    public static int ScreenWidth()
    {
        return screenWidth;
    }
    public static void ScreenWidth(int value)
    {
        screenWidth = value;
        layoutRect = aedRect.Empty;
    }

    public static int ScreenHeight()
    {
        return screenHeight;
    }
    public static void ScreenHeight(int value)
    {
        screenHeight = value;
        layoutRect = aedRect.Empty;
    }

    /// <summary>
    /// Loads themes before anything else, so FindTheme works even when no config file exists and
    /// all defaults stay in place.
    /// </summary>
    public static void LoadSettings()
    {
        LoadThemes();
        if (!File.Exists(ConfigFilePath)) { return; }

        StreamReader sr = File.OpenText(ConfigFilePath);
        lock (sr)
        {
            while (! sr.EndOfStream)
            {
                string str = sr.ReadLine();
                // Each line is split on '=' and the first part picks the setting. For example,
                // "Difficulty=Hard" parses to Difficulty.Hard through Enum.Parse.
                string[] split = str.Split('=');

                switch (split[0])
                {
                    case ("Ruleset"):
                        // Enum values are read by name, matching what SaveSettings writes with
                        // ToString.
                        Ruleset((PlayingRuleset)Enum.Parse(typeof(PlayingRuleset), split[1]));
                        break;
                    case ("Difficulty"):
                        CurrentDifficulty((Difficulty)Enum.Parse(typeof(Difficulty), split[1]));
                        break;
                    case ("Background"):
                        Background = split[1];
                        break;
                    case ("Music"):
                        MusicTrack(NormalizePath(split[1]));
                        break;
                    case ("ScreenWidth"):
                        ScreenWidth(Utils.GetInt(split[1]));
                        break;
                    case ("ScreenHeight"):
                        ScreenHeight(Utils.GetInt(split[1]));
                        break;
                    case ("Fullscreen"):
                        Fullscreen = Utils.GetBool(split[1]);
                        break;
                    case ("Language"):
                        // Assigned directly without loading resources; ReloadLanguage is what
                        // loads the file for this value.
                        language = split[1];
                        break;
                    case ("Trey"):
                        skinPath = NormalizePath(split[1]);
                        break;
                    case ("SoundVolume"):
                        SoundVolume = Utils.GetFloat(split[1]);
                        break;
                    case ("MusicVolume"):
                        MusicVolume = Utils.GetFloat(split[1]);
                        break;
                    case ("Sounds"):
                        DataFolder = NormalizePath(split[1]);
                        break;
                    case ("MusicNumber"):
                        MusicEnabled = Utils.GetBool(split[1]);
                        break;
                    case ("ShowDoneAnimals"):
                        ShowDoneAnimals = Utils.GetBool(split[1]);
                        break;
                    case ("ShowCountingPawns"):
                        ShowCountingPawns = Utils.GetBool(split[1]);
                        break;
                    default:
                        Console.WriteLine(("r.Load error: Unknown option: ") + split[0] + ("\tIgnored."));
                        break;
                }
            }
        }

        sr.Close();
        SettingsDirty = false;
    }
    private static string NormalizePath(string path)
    {
        // For example, "Media/News1.png" and "Media\News1.png" both become "Media|News1.png".
        return path.Replace('/', '|').Replace('\\', '|');
    }

    public static void SaveSettings()
    {
        // The file is deleted and rewritten in full. Every key written here has a matching case in
        // LoadSettings.
        if (File.Exists(ConfigFilePath)) { File.Delete(ConfigFilePath); }

        StreamWriter sw = File.CreateText(ConfigFilePath);
        sw.WriteLine(string.Format(("{0}={1}"), ("Ruleset"), Ruleset().ToString()));
        sw.WriteLine(string.Format(("{0}={1}"), ("Difficulty"), CurrentDifficulty().ToString()));
        // Paths go through RandomSource.ToSystemPath on save and come back through NormalizePath
        // on load.
        sw.WriteLine(string.Format(("{0}={1}"), ("Sounds"), RandomSource.ToSystemPath(DataFolder)));
        sw.WriteLine(string.Format(("{0}={1}"), ("Background"), Background));
        sw.WriteLine(string.Format(("{0}={1}"), ("Music"), RandomSource.ToSystemPath(GetMusicPath())));
        sw.WriteLine(string.Format(("{0}={1}"), ("ScreenWidth"), ScreenWidth()));
        sw.WriteLine(string.Format(("{0}={1}"), ("ScreenHeight"), ScreenHeight()));
        sw.WriteLine(string.Format(("{0}={1}"), ("Fullscreen"), Fullscreen));
        sw.WriteLine(string.Format(("{0}={1}"), ("Language"), Language()));
        sw.WriteLine(string.Format(("{0}={1}"), ("Trey"), RandomSource.ToSystemPath(skinPath)));
        sw.WriteLine(string.Format(("{0}={1}"), ("SoundVolume"), SoundVolume));
        sw.WriteLine(string.Format(("{0}={1}"), ("MusicVolume"), MusicVolume));
        sw.WriteLine(string.Format(("{0}={1}"), ("MusicNumber"), MusicEnabled));
        sw.WriteLine(string.Format(("{0}={1}"), ("ShowDoneAnimals"), ShowDoneAnimals));
        sw.WriteLine(string.Format(("{0}={1}"), ("ShowCountingPawns"), ShowCountingPawns));
        sw.Close();
    }

    /// <summary>
    /// Haal de culture info op van de gebruikte taal.
    /// </summary>
    /// <returns>Culture informatie.</returns>
    private static CultureInfo GetCulture()
    {
        // Any failure while listing cultures falls through to InvariantCulture.
        try
        {
            // Haal alle culture informatie op uit het .NET
            CultureInfo[] ci = CultureInfo.GetCultures(CultureTypes.SpecificCultures);

            foreach (CultureInfo culture in ci)
            {
                if (culture.IsNeutralCulture) { continue; }

                // Matches by prefix, ignoring case. "nl-NL" matches that culture; a bare "nl"
                // would match the first "nl-" culture in enumeration order.
                if (culture.Name.StartsWith(language, StringComparison.InvariantCultureIgnoreCase))
                {
                    return culture;
                }
            }
        }
        catch (Exception)
        {
        }
        return CultureInfo.InvariantCulture;
    }

    /// <summary>
    /// Getal in landspecifiek taal
    /// </summary>
    /// <param name="number">Het te converteren getal</param>
    /// <returns>Een string getal geformatteerd in de gebruikte taal</returns>
    public static string FormatNumber(int number)
    {
            // Groups with invariant commas first, then swaps in the culture separator. For
            // example, 1234567 becomes "1,234,567", and with nl-NL "1.234.567".
            return number.ToString(("#,0"), CultureInfo.InvariantCulture)
                .Replace((","), GetCulture().NumberFormat.NumberGroupSeparator);
    }
    /// <summary>
    /// Input: 0.75
    /// Output: 75%
    /// </summary>
    /// <param name="volume">float van 0-1</param>
    public static string FormatPercent(float volume)
    {
        // format: <decimalnumber><PercentSymbol>
        return string.Format(("{0}{1}"),
            // the decimalnumber
            (volume * 100).ToString(CultureInfo.InvariantCulture).Replace(("."), GetCulture().NumberFormat.PercentDecimalSeparator),
            // <PercentSymbol>
            GetCulture().NumberFormat.PercentSymbol);
    }

    /// <summary>
    /// Caption uit taal resource bestand.
    /// </summary>
    /// <param name="id">id van de caption.</param>
    /// <returns>De gevraagde vertaling van de caption.</returns>
    public static string GetCaption(int id)
    {
        return aedApplication.GetLanguageCaption(id);
    }
    /// <summary>
    /// Caption uit taal resource bestand.
    /// </summary>
    /// <param name="id">id van de caption.</param>
    /// <returns>De gevraagde vertaling van de caption.</returns>

    public static string GetCaption(CaptionKey id)
    {
        // Same lookup as the int overload, with the enum value cast to its numeric id.
        return aedApplication.GetLanguageCaption((int)id);
    }

    /// <summary>
    /// Load language sources
    /// </summary>
    public static void ReloadLanguage()
    {
        // Re-runs the setter with the current value so the resource file for the stored language
        // is loaded, for example after Language was read from the config file.
        Language(language);
    }
    private static void LoadLanguage(string name)
    {
        // Before application init nothing is loaded and the stored language stays unchanged.
        if (! aedApplication.InitDone) { return; }

        string pad = Utils.GetAbsoluteFilePath(("language|") + name + ("|source.bin"));
        if (! File.Exists(pad))
        {
            // Falls back to nl-NL once; if nl-NL itself is missing, it returns without loading, so
            // this does not recurse endlessly.
            if (name != ("nl-NL")) { Language(("nl-NL")); }
            return;
        }
        aedApplication.LoadLanguageResourceFile(language, pad);
        language = name;
    }
    /// <summary>
    /// Vul de muziek lijst met de waarden uit Media.xml
    /// </summary>
    private static void LoadThemes()
    {
        // Replaces any previous list; each child of the first Anirah element becomes one entry.
        themes = new List<ThemeEntry>();
        XmlDocument d = new XmlDocument();
        // With no resolver, the XML document does not fetch external DTDs or entities while
        // loading.
        d.XmlResolver = null;
        d.Load(Utils.GetAbsoluteFilePath(("Media|Media.xml")));
        XmlNode xml = d.SelectSingleNode(("//Anirah"));

        foreach(XmlNode n in xml.ChildNodes)
        {
            ThemeEntry entry = new ThemeEntry();
            entry.Name = Utils.GetString(n.Attributes[("FileName")].Value);
            entry.TransitionFade = Utils.GetBool(n.Attributes[("TransitionFade")].Value);
            entry.UseBottomColor = Utils.GetBool(n.Attributes[("UseBottomColor")].Value);
            entry.UseTopColor = Utils.GetBool(n.Attributes[("UseTopColor")].Value);
            // Both colours default to opaque-looking black and are replaced only when the matching
            // Use flag is true.
            entry.BottomColor = aedColor.Black.Clone();
            entry.TopColor = aedColor.Black.Clone();
            if (entry.UseBottomColor)
            {
                entry.BottomColor = new aedColor(
                    Utils.GetByte(n.Attributes[("BottomR")].Value),
                    Utils.GetByte(n.Attributes[("BottomG")].Value),
                    Utils.GetByte(n.Attributes[("BottomB")].Value), 0xFF);
            }
            // The top colour takes its alpha from TopAlpha, while the bottom colour is always
            // fully opaque (0xFF).
            if (entry.UseTopColor)
            {
                entry.TopColor = new aedColor(
                    Utils.GetByte(n.Attributes[("TopR")].Value),
                    Utils.GetByte(n.Attributes[("TopG")].Value),
                    Utils.GetByte(n.Attributes[("TopB")].Value),
                    Utils.GetByte(n.Attributes[("TopAlpha")].Value));
            }

            themes.Add(entry);
        }
    }

    /// <summary>
    /// Haal de WAV en MusicColorEffect informatie op van de muziek die in de cfg
    /// file is gedefinieerd.
    /// </summary>
    /// <returns>Class met muziek informatie.</returns>
    public static ThemeEntry CurrentTheme()
    {
        return FindTheme(skinPath);
    }

    public static ThemeEntry FindTheme(string path)
    {
        // Only the part after the last '|' is compared. For example, "Media|News1.png" looks up
        // "News1.png"; a path with no '|' is used whole.
        string name = path.Substring(path.LastIndexOf('|') + 1);
        if (name == ("Special"))
        {
            name = ("System");
        }

        // Comparison ignores case under the current culture, and the first matching entry wins.
        foreach (ThemeEntry entry in themes)
        {
            if (entry.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
            {
                return entry;
            }
        }
        // Callers get an exception rather than a default theme when no entry matches.
        throw new InvalidDataException(("Cannot find Music") + name);
    }

    public static void ApplyBestResolution()
    {
        // Reads the current desktop video mode reported by SDL.
        Sdl.SDL_VideoInfo data = (Sdl.SDL_VideoInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(Sdl.SDL_GetVideoInfo(), typeof(Sdl.SDL_VideoInfo));
        int sw = data.current_w;
        int sh = data.current_h;
        bool isWide = false;

        // Integer division decides whether the mode is 16:9 or 16:10. For example, 1280×720 gives
        // 80 × 9 = 720, which counts as wide, while 1366×768 gives 85 × 9 = 765 and 85 × 10 = 850,
        // which does not.
        if ((sw / 16) * 9 == sh || (sw / 16) * 10 == sh)
        {
            isWide = true;
        }
        // Only heights under 800 get a smaller mode: 1280×720 gives 1152×648 and 1366×768 gives
        // 800×600. A height of 800 or more, such as 1920×1080, gives 1024×768.
        if (isWide && sh < 800)
        {
            // 16:10/16:9 width
            ScreenWidth(1152);
            ScreenHeight(648);
        }
        else if (sh < 800)
        {
            ScreenWidth(800);
            ScreenHeight(600);
        }
        else
        {
            ScreenWidth(1024);
            ScreenHeight(768);
        }
    }
}
