/*
 * Tests the game against SDL's dummy video and audio drivers and a temporary config file. Most
 * tests work directly on the shared static state: settings, themes, language fallback, music and
 * effects, the pulsing square, resolution choice and number formatting. One test starts the built
 * game as a child process and stops it with SIGTERM. Capture buffers the console so that log lines
 * can be asserted, and Pixel reads a widget's first pixel from its SDL surface.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using CyneRix.Anirah;
using CyneRix.SDLWinMgr.aedGUI;
using Tao.Sdl;
using Xunit;

// Het spel houdt zijn toestand statisch bij (GameSettings, SDL): een test tegelijk.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Runs once before any test, because the driver variables must be set before
    /// aedApplication.Init calls SDL_Init, which reads them.
    /// </summary>
    static GameTests()
    {
        // Geen scherm en geen geluidskaart nodig: SDL's dummy drivers.
        Environment.SetEnvironmentVariable(("SDL_VIDEODRIVER"), ("dummy"));
        Environment.SetEnvironmentVariable(("SDL_AUDIODRIVER"), ("dummy"));
        // A temp file, so the tests never read or overwrite the game's own config.
        GameSettings.ConfigFilePath = Path.GetTempFileName();
        aedApplication.Init(640, 480, false);
    }

    private static void LoadSettings(params string[] lines)
    {
        File.WriteAllLines(GameSettings.ConfigFilePath, lines);
        GameSettings.LoadSettings();
    }

    /// <summary>
    /// Runs the action with Console.Out redirected and returns what it wrote, including the aedLog
    /// lines.
    /// </summary>
    private static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(TextWriter.Synchronized(output));
        // The console is restored in finally, so a failing action does not leave later tests
        // writing into this buffer.
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>
    /// Rood, groen en blauw van de pixel linksboven van de widget.
    /// </summary>
    private static byte[] Pixel(aedWidget widget)
    {
        // In de C struct SDL_Surface staat format na flags, en pixels na format, w, h en pitch.
        int pixel = Marshal.ReadInt32(Marshal.ReadIntPtr(widget.sdlSurface, 3 * IntPtr.Size + 8));
        byte r, g, b, a;
        // SDL_GetRGBA decodes the raw value with the surface's pixel format, read at offset
        // IntPtr.Size after flags. On 64 bits, flags is padded to 8, w and h sit at 16 and 20, and
        // pitch is padded to 32, so the pixel pointer above lies at 3 * 8 + 8 = 32.
        Sdl.SDL_GetRGBA(pixel, Marshal.ReadIntPtr(widget.sdlSurface, IntPtr.Size), out r, out g, out b, out a);
        return new byte[] { r, g, b };
    }

    [Fact]
    public void StartShowsTheBoardAndSavesTheSettingsAtTheEnd()
    {
        // The child process uses the test output folder, so deleting its config folder makes this
        // run a first start.
        string folder = AppDomain.CurrentDomain.BaseDirectory;
        if (Directory.Exists(Path.Combine(folder, ("config")))) { Directory.Delete(Path.Combine(folder, ("config")), true); }
        // Runs AnirahCS.exe under mono with stdout redirected, so its log can be read.
        ProcessStartInfo start = new ProcessStartInfo(("mono"), Path.Combine(folder, ("AnirahCS.exe")));
        start.UseShellExecute = false;
        start.RedirectStandardOutput = true;
        Process game = Process.Start(start);
        // De muziek start na het venster en de taal; SDL maakt van SIGTERM een SDL_QUIT.
        Assert.StartsWith(("Debug: Loading: "), game.StandardOutput.ReadLine());
        // Once the first log line appears, window and language setup are done, so the resulting
        // SDL_QUIT ends the loop and Main reaches SaveSettings.
        Process.Start(("kill"), ("-TERM ") + game.Id).WaitForExit();
        Assert.True(game.WaitForExit(20000));
        Assert.Equal(0, game.ExitCode);
        // Eerste start: de maat van ApplyBestResolution (SDL's dummy driver meldt een bureaublad van 0x0).
        string[] saved = File.ReadAllLines(Path.Combine(folder, ("config"), ("Anirah.cfg")));
        Assert.Contains(("ScreenWidth=1152"), saved);
        Assert.Contains(("Language=nl-NL"), saved);
    }

    [Fact]
    public void EverySavedKeyIsReadBackAndAnUnknownKeyIsIgnored()
    {
        // Two configs with all 15 keys in save order; every key differs between them, including an
        // empty Sounds path and fractional volumes.
        string[][] configs = {
            new string[] { ("Ruleset=DiceMode"), ("Difficulty=Hard"), ("Sounds=Media/Sounds"), ("Background=Anna"),
                ("Music=Music/Other.mp3"), ("ScreenWidth=800"), ("ScreenHeight=600"), ("Fullscreen=True"),
                ("Language=en-US"), ("Trey=Media/Special"), ("SoundVolume=0.25"), ("MusicVolume=0.5"),
                ("MusicNumber=True"), ("ShowDoneAnimals=False"), ("ShowCountingPawns=True") },
            new string[] { ("Ruleset=ExtremeMode"), ("Difficulty=Medium"), ("Sounds="), ("Background=Bob"),
                ("Music=System/Default"), ("ScreenWidth=1024"), ("ScreenHeight=768"), ("Fullscreen=False"),
                ("Language=nl-NL"), ("Trey=Media/News1.png"), ("SoundVolume=0.75"), ("MusicVolume=0.125"),
                ("MusicNumber=False"), ("ShowDoneAnimals=True"), ("ShowCountingPawns=False") },
        };
        foreach (string[] config in configs)
        {
            // An unknown Colour key is appended; it must be logged and then left out by the save.
            string output = Capture(() => LoadSettings(config.Concat(new string[] { ("Colour=Red") }).ToArray()));
            Assert.Contains(("Unknown option: Colour"), output);
            GameSettings.SaveSettings();
            // Line-for-line equality also checks key order and how floats and booleans are written
            // back, so 0.125 must stay 0.125.
            Assert.Equal(config, File.ReadAllLines(GameSettings.ConfigFilePath));
        }
    }

    [Fact]
    public void ThemesAreFoundByTheLastPartOfTheirPath()
    {
        LoadSettings();
        ThemeEntry news = GameSettings.FindTheme(("Media|News1.png"));
        Assert.True(news.TransitionFade && news.UseBottomColor && news.UseTopColor);
        Assert.Equal(new byte[] { 10, 200, 30, 0xFF }, new byte[] { news.BottomColor.RedValue,
            news.BottomColor.GreenValue, news.BottomColor.BlueValue, news.BottomColor.AlphaValue });
        Assert.Equal(new byte[] { 20, 40, 60, 128 }, new byte[] { news.TopColor.RedValue,
            news.TopColor.GreenValue, news.TopColor.BlueValue, news.TopColor.AlphaValue });
        // Special is only the last part of a path, yet it resolves to the theme named System,
        // which uses neither fade nor colours.
        ThemeEntry system = GameSettings.FindTheme(("Special"));
        Assert.Equal(("System"), system.Name);
        Assert.False(system.TransitionFade || system.UseBottomColor || system.UseTopColor);
        Assert.Throws<InvalidDataException>(() => GameSettings.FindTheme(("Media|Unknown.png")));
    }

    [Fact]
    public void ALanguageWithoutFileFallsBackToDutchCaptions()
    {
        // en-US has no language file here, so setting it is expected to fall back to nl-NL.
        GameSettings.Language(("en-US"));
        Assert.Equal(("nl-NL"), GameSettings.Language());
        string[] names = { ("Standaard"), ("Dobbelsteen"), ("Extreem"), ("Extreem met dobbelsteen"), ("n.a.") };
        GameMode mode = new GameMode();
        for (int i = 0; i < names.Length; i++)
        {
            // Casts the indexes 0 to 4 to PlayingRuleset; value 4 must show n.a.
            mode.Ruleset = (PlayingRuleset)i;
            Assert.Equal(names[i], mode.GetDisplayName());
        }

        // Ook zonder het bestand van nl-NL: geen eindeloze terugval.
        string dutch = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ("language"), ("nl-NL"), ("source.bin"));
        // The Dutch file is renamed away and put back in finally, so a failure cannot leave it
        // missing for later tests.
        File.Move(dutch, dutch + (".weg"));
        try { GameSettings.Language(("en-US")); }
        finally { File.Move(dutch + (".weg"), dutch); }
        Assert.Equal(("nl-NL"), GameSettings.Language());
    }

    [Fact]
    public void MusicStartsAgainWhenItEndsAndFollowsTheVolume()
    {
        GameSettings.MusicTrack(("Music|Vamp_Salute_Ensiferum.mp3"));
        GameSettings.MusicVolume = 0.6f;
        string output = Capture(() =>
        {
            using (AudioPlayer audio = new AudioPlayer())
            {
                Assert.Equal(1, SdlMixer.Mix_PlayingMusic());
                GameSettings.MusicVolume = 0f;
                audio.ApplyVolume();
                // Volume zero stops the music rather than playing it silently; raising the volume
                // again restarts the track and logs it a second time.
                Assert.Equal(0, SdlMixer.Mix_PlayingMusic());
                GameSettings.MusicVolume = 0.5f;
                audio.ApplyVolume();
                // 1.5 seconds outlasts the short track, so the music has ended by the next check.
                Thread.Sleep(1500);
                // SDL_mixer meld het einde op zijn audio thread; de spel loop start het nummer opnieuw.
                Assert.Equal(0, SdlMixer.Mix_PlayingMusic());
                audio.OnMusicFinished();
                Assert.Equal(1, SdlMixer.Mix_PlayingMusic());
                GameSettings.MusicTrack(("System|Default"));
                audio.PlayMusic();
                Assert.Equal(0, SdlMixer.Mix_PlayingMusic());
            }
        });
        // Start, na het volume weer aan, en na het einde van het nummer (een seconde).
        Assert.Equal(3, output.Split('\n').Count(line => line.EndsWith(("Vamp_Salute_Ensiferum.mp3"))));
    }

    [Fact]
    public void TheSelectorPlaysTheTracksInTurnOrARandomOther()
    {
        Program.CreateMusicList(new string[] { ("Music|Vamp_Salute_Ensiferum.mp3"), ("Media|Coin.ogg") });
        GameSettings.MusicVolume = 0.5f;
        // With choice -1, the constructor and two PlayMusic calls load three tracks: Vamp, Coin,
        // then Vamp again, wrapping past the end of the list.
        GameSettings.MusicTrack(("-1"));
        string output = Capture(() =>
        {
            using (AudioPlayer audio = new AudioPlayer())
            {
                audio.PlayMusic();
                audio.PlayMusic();
            }
        });
        string[] loaded = output.Split('\n').Where(line => line.StartsWith(("Debug: Loading: "))).ToArray();
        Assert.Equal(3, loaded.Length);
        Assert.EndsWith(("Vamp_Salute_Ensiferum.mp3"), loaded[0]);
        Assert.EndsWith(("Coin.ogg"), loaded[1]);
        Assert.EndsWith(("Vamp_Salute_Ensiferum.mp3"), loaded[2]);

        // With choice -2, each read of MusicTrack draws a track anew; with two tracks, a different
        // one each time means strict alternation.
        GameSettings.MusicTrack(("-2"));
        string track = GameSettings.MusicTrack();
        for (int i = 0; i < 3; i++)
        {
            string other = GameSettings.MusicTrack();
            Assert.NotEqual(track, other);
            track = other;
        }
    }

    [Fact]
    public void EachEffectPlaysOnAFreeChannelAndDisposeClosesTheAudio()
    {
        // Default selects no track, and Mix_Playing(-1) counts busy channels, so 7 means each of
        // the seven effects got its own channel.
        GameSettings.MusicTrack(("System|Default"));
        AudioPlayer audio = new AudioPlayer();
        foreach (SoundEffect effect in Enum.GetValues(typeof(SoundEffect)))
        {
            audio.PlaySound(effect);
        }
        Assert.Equal(7, SdlMixer.Mix_Playing(-1));
        // Mix_QuerySpec returns 0 once the audio device is closed, so this checks that Dispose
        // closed it.
        audio.Dispose();
        int frequency, channels;
        short format;
        Assert.Equal(0, SdlMixer.Mix_QuerySpec(out frequency, out format, out channels));
    }

    [Fact]
    public void TheSquarePulsesUnderTheMouseAndDims()
    {
        PulsingOverlay square = new PulsingOverlay(3);
        square.Create(aedApplication.RootWidget, ("square"), 20, 20);
        square.Dimmed(true);
        square.ShowAt(100, 100);
        Assert.True(square.isVisible && ! square.Dimmed());
        Assert.Equal(("Index: -1\tFunction: HomeOf: 3!"), square.ToString());
        Assert.Equal(("Index: -1\tFunction: Home"), new PulsingOverlay(13).ToString());

        square.Render();
        byte[] plain = Pixel(square);
        // 110,110 lies inside the square's area of 100 to 119, so pulsing can start; the later
        // move to 10,10 puts the mouse outside.
        Sdl.SDL_WarpMouse((short)110, (short)110);
        square.Pulsing(true);
        square.Render();
        byte[] pulse = Pixel(square);
        Assert.NotEqual(plain, pulse);
        // After 350 ms the pulse is still on but its colour has changed again, so the pulse
        // animates over time.
        Thread.Sleep(350);
        square.Render();
        Assert.True(square.Pulsing());
        Assert.NotEqual(pulse, Pixel(square));

        Sdl.SDL_WarpMouse((short)10, (short)10);
        square.Render();
        Assert.False(square.Pulsing());
        square.Dimmed(true);
        square.Render();
        // Every colour channel must be darker than the plain white render.
        Assert.True(Pixel(square).Zip(plain, (dimmed, white) => dimmed < white).All(darker => darker));
        square.Detach();
    }

    [Fact]
    public void TheBestResolutionForTheDesktopAndTheLayoutFollowingIt()
    {
        // Bureaublad (de huidige video mode) en de beste maat: 16:9, 16:10, anders lager dan 800, de rest.
        int[,] sizes = { { 1280, 720, 1152, 648 }, { 1152, 720, 1152, 648 }, { 1024, 768, 800, 600 }, { 1280, 1024, 1024, 768 } };
        for (int i = 0; i < sizes.GetLength(0); i++)
        {
            // Init sets the video mode, which ApplyBestResolution then reads as the desktop size.
            aedApplication.Init(sizes[i, 0], sizes[i, 1], false);
            GameSettings.ApplyBestResolution();
            Assert.Equal(sizes[i, 2], GameSettings.ScreenWidth());
            Assert.Equal(sizes[i, 3], GameSettings.ScreenHeight());
            // The layout starts at (5, 30) and is the screen minus 190 in width and 35 in height,
            // so 1152x648 gives 962x613.
            Assert.True(GameSettings.LayoutRect() == new aedRect(5, 30,
                (short)(sizes[i, 2] - 190), (short)(sizes[i, 3] - 35)));
        }
        aedApplication.Init(640, 480, false);
    }

    [Fact]
    public void NumbersInTheChosenLanguage()
    {
        // nl-NL groups digits with dots and uses a decimal comma; a whole percentage shows no
        // decimals, as 75% does.
        LoadSettings(("Language=nl-NL"));
        Assert.Equal(("1.234.567"), GameSettings.FormatNumber(1234567));
        Assert.Equal(("75%"), GameSettings.FormatPercent(0.75f));
        Assert.Equal(("12,5%"), GameSettings.FormatPercent(0.125f));
        LoadSettings(("Language=en-US"));
        Assert.Equal(("1,234,567"), GameSettings.FormatNumber(1234567));
        Assert.Equal(("12.5%"), GameSettings.FormatPercent(0.125f));
    }
}
