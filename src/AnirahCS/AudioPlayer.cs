/*
 * Wraps SDL_mixer for background music and short sound effects. The constructor opens the audio
 * device, loads seven effect chunks and starts the music track chosen by GameSettings, then
 * applies the volumes. SDL_mixer signals the end of a track only through a flag set on its own
 * thread. The game loop must poll OnMusicFinished to start the next track. Dispose frees every
 * chunk and the music, then closes the device, so no other member should be called after it.
 */
using System;
using CyneRix.Anirah;
using CyneRix.SDLWinMgr;
using CyneRix.SDLWinMgr.aedGUI;
using Tao.Sdl;

public sealed class AudioPlayer : IDisposable
{
    /// <summary>
    /// Held in a field so the managed delegate stays reachable for as long as SDL_mixer keeps the
    /// native callback pointer to it.
    /// </summary>
    SdlMixer.MusicFinishedDelegate musicFinished;
    /// <summary>
    /// Muziek, long playing
    /// </summary>
    IntPtr music = IntPtr.Zero;
    /// <summary>
    /// Gezet door SDL_mixer op zijn audio thread als de muziek klaar is.
    /// </summary>
    volatile bool musicEnded = false;
    /// <summary>
    /// Effecten, kort.
    /// </summary>
    IntPtr rollPipSound = IntPtr.Zero;
    IntPtr fenceByMyselfSound = IntPtr.Zero;
    IntPtr fenceSound = IntPtr.Zero;
    IntPtr bunkerFenceByMyselfSound = IntPtr.Zero;
    IntPtr bunkerFenceSound = IntPtr.Zero;
    IntPtr wonSound = IntPtr.Zero;
    IntPtr coinSound = IntPtr.Zero;

    /// <summary>
    /// Order matters: the device must be open before any chunk or music is loaded, and music must
    /// already be playing before ApplyVolume sets its level or halts it.
    /// </summary>
    public AudioPlayer()
    {
        // 44.1 kHz, stereo
        SdlMixer.Mix_OpenAudio(44100, (short)SdlMixer.MIX_DEFAULT_FORMAT, 2, 2048);

        // A file that fails to load leaves its field at IntPtr.Zero after LoadSound logs the
        // error; the constructor still continues with the rest.
        rollPipSound = LoadSound(Utils.GetAbsoluteFilePath(("Media|RollPip.ogg")));
        fenceByMyselfSound = LoadSound(Utils.GetAbsoluteFilePath(("Media|BummpipYou.ogg")));
        fenceSound = LoadSound(Utils.GetAbsoluteFilePath(("Media|BummpipOther.ogg")));
        bunkerFenceByMyselfSound = LoadSound(Utils.GetAbsoluteFilePath(("Media|BummpipYouBunker.ogg")));
        bunkerFenceSound = LoadSound(Utils.GetAbsoluteFilePath(("Media|BummpipOtherBunker.ogg")));
        wonSound = LoadSound(Utils.GetAbsoluteFilePath(("Media|GameOver.ogg")));
        coinSound = LoadSound(Utils.GetAbsoluteFilePath(("Media|Coin.ogg")));

        PlayMusic();
        ApplyVolume();
    }

    /// <summary>
    /// Laad geluidseffect.
    /// </summary>
    /// <param name="path">Pad en bestandsnaam</param>
    /// <returns>Unmanaged pointer naar geluideffect</returns>
    private IntPtr LoadSound(string path)
    {
        // Mix_LoadWAV also decodes Ogg files; it returns IntPtr.Zero on failure, and that zero is
        // passed back unchanged to the caller.
        IntPtr ptr = SdlMixer.Mix_LoadWAV(path);
        if (ptr == IntPtr.Zero)
        {
            aedApplication.Log.LogMessage(aedLogMessageType.Error, ("Cannot load: ") + path + ("\tERROR: ") + SdlMixer.Mix_GetError());
        }
        return ptr;
    }

    /// <summary>
    /// Zet het volume van de muziek en geluidseffecten.
    /// </summary>
    public void ApplyVolume()
    {
        // The 0–1 settings are scaled to the mixer range and floored. For example, 0.6 × 128 =
        // 76.8 gives 76, and 0.75 × 128 = 96.
        int m = Utils.GetInt(Math.Floor(GameSettings.MusicVolume * SdlMixer.MIX_MAX_VOLUME));
        int e = Utils.GetInt(Math.Floor(GameSettings.SoundVolume * SdlMixer.MIX_MAX_VOLUME));
        // Channel -1 applies the effect volume to every mixing channel at once.
        SdlMixer.Mix_Volume(-1, e);
        SdlMixer.Mix_VolumeMusic(m);

        // A music volume of exactly zero stops the track. Any other value restarts music only when
        // nothing is playing, so a running track is not interrupted by a volume change.
        if (GameSettings.MusicVolume == 0.0f)
        {
            SdlMixer.Mix_HaltMusic();
        }
        else if (SdlMixer.Mix_PlayingMusic() == 0)
        {
            PlayMusic();
        }
    }

    /// <summary>
    /// De muziek.
    /// </summary>
    public void PlayMusic()
    {
        // Check for previous playing music
        if (music != IntPtr.Zero)
        {
            // The track is halted before it is freed, so the mixer is not left holding a released
            // pointer.
            SdlMixer.Mix_HaltMusic();
            SdlMixer.Mix_FreeMusic(music);
            music = IntPtr.Zero;
        }

        // Initialize players.
        string track = GameSettings.MusicTrack();
        // An empty track (the "System|Default" setting) leaves music at zero and installs no
        // finished hook, so OnMusicFinished never restarts anything.
        if (Utils.StringIsNullOrEmpty(track)) { return; }

        string bestand = Utils.GetAbsoluteFilePath(track);
        aedApplication.Log.LogMessage(aedLogMessageType.Debug, ("Loading: ") + bestand);
        music = SdlMixer.Mix_LoadMUS(bestand);
        if (music == IntPtr.Zero)
        {
            aedApplication.Log.LogMessage(aedLogMessageType.Error, SdlMixer.Mix_GetError());
        }

        // A loop count of 1 rather than -1 (endless) lets the track end, which fires the finished
        // hook and makes room for the next track from the selector.
        if (SdlMixer.Mix_PlayMusic(music, 1) == -1)
        {
            aedApplication.Log.LogMessage(aedLogMessageType.Error, SdlMixer.Mix_GetError());
        }

        // The callback runs on the mixer's audio thread and only sets the volatile flag; the
        // actual restart is deferred to OnMusicFinished.
        musicFinished = new SdlMixer.MusicFinishedDelegate(delegate { musicEnded = true; });
        SdlMixer.Mix_HookMusicFinished(musicFinished);
    }
    /// <summary>
    /// Start de muziek opnieuw als die klaar is. Vanuit de spel loop: op de audio thread
    /// van SDL_mixer mag geen mixer functie aangeroepen worden.
    /// </summary>
    public void OnMusicFinished()
    {
        // Does nothing until the hook has fired. Clearing the flag first means each end of a track
        // causes exactly one restart.
        if (! musicEnded) { return; }
        musicEnded = false;
        SdlMixer.Mix_FreeMusic(music);
        music = IntPtr.Zero;
        PlayMusic();
    }

    /// <summary>
    /// Speel geluidseffect af.
    /// </summary>
    /// <param name="effect">De soort van het geluidseffect.</param>
    public void PlaySound(SoundEffect effect)
    {
        // Channel -1 plays on the first free channel and a loop count of 0 plays once. Enum values
        // without a case are silently ignored.
        switch (effect)
        {
            case SoundEffect.RollPip:
                SdlMixer.Mix_PlayChannel(-1, rollPipSound, 0);
                break;
            case SoundEffect.Fence:
                SdlMixer.Mix_PlayChannel(-1, fenceSound, 0);
                break;
            case SoundEffect.BunkerFence:
                SdlMixer.Mix_PlayChannel(-1, bunkerFenceSound, 0);
                break;
            case SoundEffect.FenceByMyself:
                SdlMixer.Mix_PlayChannel(-1, fenceByMyselfSound, 0);
                break;
            case SoundEffect.BunkerFenceByMyself:
                SdlMixer.Mix_PlayChannel(-1, bunkerFenceByMyselfSound, 0);
                break;
            case SoundEffect.Won:
                SdlMixer.Mix_PlayChannel(-1, wonSound, 0);
                break;
            case SoundEffect.Coin:
                SdlMixer.Mix_PlayChannel(-1, coinSound, 0);
                break;
        }
    }

    /// <summary>
    /// Geef het geheugen van de geluidseffecten en de muziek vrij.
    /// </summary>
    public void Dispose()
    {
        // Chunks are freed before Mix_CloseAudio shuts the device down.
        SdlMixer.Mix_FreeChunk(rollPipSound);
        SdlMixer.Mix_FreeChunk(fenceByMyselfSound);
        SdlMixer.Mix_FreeChunk(fenceSound);
        SdlMixer.Mix_FreeChunk(bunkerFenceSound);
        SdlMixer.Mix_FreeChunk(bunkerFenceByMyselfSound);
        SdlMixer.Mix_FreeChunk(wonSound);
        SdlMixer.Mix_FreeChunk(coinSound);

        if (music != IntPtr.Zero)
        {
            SdlMixer.Mix_FreeMusic(music);
        }
        SdlMixer.Mix_CloseAudio();
    }
}
