/*
 * Starts the game: loads the settings (choosing a best resolution on a first start), opens the
 * window, sets language and title, puts the sorted music into a hidden list and lays out thirteen
 * squares in a row. The loop then pulses the square under the mouse, lets the audio restart
 * finished music and draws. On exit the settings are saved.
 */
using System;
using System.IO;
using System.Collections.Generic;
using CyneRix.SDLWinMgr;
using CyneRix.SDLWinMgr.aedGUI;
using Tao.Sdl;

public static class Program
{
    /// <summary>
    /// Start van het spel: instellingen, venster, taal, muziek en de vakjes van het bord.
    /// </summary>
    public static void Main()
    {
        // Checked before LoadSettings, so only a missing config file counts as a first start.
        bool eersteStart = ! File.Exists(GameSettings.ConfigFilePath);
        GameSettings.LoadSettings();
        if (eersteStart)
        {
            // Video is started this early because ApplyBestResolution reads the current (desktop)
            // video mode before any window exists.
            Sdl.SDL_Init(Sdl.SDL_INIT_VIDEO);
            GameSettings.ApplyBestResolution();
        }
        aedApplication.Init(GameSettings.ScreenWidth(), GameSettings.ScreenHeight(), GameSettings.Fullscreen);
        GameSettings.ReloadLanguage();
        GameMode mode = new GameMode();
        mode.Ruleset = GameSettings.Ruleset();
        Sdl.SDL_WM_SetCaption(("Anirah - ") + mode.GetDisplayName(), ("Anirah"));

        string[] tracks = Directory.GetFiles(Utils.GetAbsoluteFilePath(("Music")));
        // Sorted so that the list order, which choice -1 plays in turn, does not depend on the
        // file system.
        Array.Sort(tracks);
        CreateMusicList(tracks);

        AudioPlayer audio = new AudioPlayer();

        // Vakje 0 word het thuisvakje (-1), 1 t/m 12 de doelvakjes; op een rij in het speelveld.
        aedRect veld = GameSettings.LayoutRect();
        // Example: a 1152x648 screen gives a 962x613 layout, so 962 / 13 = 74 and min(74, 613) - 4
        // = 70, giving 70-pixel squares at a 74-pixel pitch.
        short maat = Utils.GetShort(Math.Min(veld.Width / 13, veld.Height) - 4);
        List<PulsingOverlay> vakjes = new List<PulsingOverlay>();
        for (int i = 0; i < 13; i++)
        {
            PulsingOverlay vakje = new PulsingOverlay(i);
            vakje.Create(aedApplication.RootWidget, ("vakje") + i, maat, maat);
            vakje.ShowAt(Utils.GetShort(veld.X + i * (maat + 4)), veld.Y);
            vakjes.Add(vakje);
        }

        while (aedApplication.HandleEvents())
        {
            foreach (PulsingOverlay vakje in vakjes)
            {
                if (vakje.IsMouseOver()) { vakje.Pulsing(true); }
            }
            // Called on every pass because the music ends on SDL_mixer's audio thread and is
            // restarted from here.
            audio.OnMusicFinished();
            aedApplication.Render();
            Sdl.SDL_Delay(20);
        }

        foreach (PulsingOverlay vakje in vakjes)
        {
            vakje.Detach();
        }
        // On a first start the config folder may not exist yet, so it is created before saving.
        Directory.CreateDirectory(Path.GetDirectoryName(GameSettings.ConfigFilePath));
        GameSettings.SaveSettings();
        audio.Dispose();
        aedApplication.Quit();
    }

    /// <summary>
    /// Verborgen lijst "cmbMusic" die GameSettings.MusicTrack() leest: de nummers,
    /// dan de vier keuzes -1 (volgende), -2 (willekeurig), -3 en -4.
    /// </summary>
    public static void CreateMusicList(string[] tracks)
    {
        aedComboBox cmbMusic = new aedComboBox();
        cmbMusic.Create(aedApplication.RootWidget, ("cmbMusic"), 1, 1);
        cmbMusic.isVisible = false;
        foreach (string track in tracks)
        {
            cmbMusic.Items.Add(new aedListItem(track));
        }
        for (int keuze = -1; keuze >= -4; keuze--)
        {
            cmbMusic.Items.Add(new aedListItem(keuze));
        }
    }
}
