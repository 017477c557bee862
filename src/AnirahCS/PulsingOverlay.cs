using System;
using CyneRix.SDLWinMgr.aedGUI;
using Tao.Sdl;
using CyneRix.SDLWinMgr;

public sealed class PulsingOverlay : aedStaticImage
{
    private bool pulsing;
    private bool dimmed;
    /// <summary>
    /// Huidige kleur van het speelveld.
    /// </summary>
    private aedColor pulseColor = new aedColor(50, 10, 90, 70);
    /// <summary>
    /// Knipperende kleur van het speelveld.
    /// </summary>
    private aedTimer pulseTimer;
    /// <summary>
    /// Doelvakje (1-12), of -1 voor een thuisvakje.
    /// </summary>
    public int Index;
    public bool AutoHide = true;
    /// <summary>
    /// De index in bet matrix.
    /// </summary>
    public int Id = -1;

    /// <summary>
    /// Constructor
    /// </summary>
    public PulsingOverlay(int index)
    {
        this.isVisible = false;
        // Only 1 to 12 are kept as target square; 0, 13 and negatives all become -1, a home
        // square.
        if (index > 0 && index < 13) { Index = index; }
        else { Index = -1; }

        pulseTimer = new aedTimer();
        pulseTimer.AlarmTime = 100;
        // Detach removes this handler again; until then the timer keeps a reference to the
        // overlay.
        pulseTimer.TimerAlarm += new aedEventHandler(OnTimerAlarm);
    }

    /// <summary>
    /// Dit is/was altijd een thuisvakje.
    /// </summary>
    /// <returns>
    /// True = Kan altijd belegt worden.
    /// False = Afhankelijk van de regels.
    /// </returns>
    public bool IsHome()
    {
        return Index == -1;
    }

    /// <summary>
    /// Is de focus op het speelveld.
    /// </summary>
    public bool Pulsing()
    {
        return pulsing;
    }
    public void Pulsing(bool value)
    {
        // Acts only on a change, so repeated calls do not restart the timer.
        if (pulsing != value)
        {
            pulsing = value;
            if (pulsing)
            {
                pulseTimer.Start();
            }
            else
            {
                pulseTimer.Stop();
            }
            this.RenderState = true;
        }
    }

    public bool Dimmed()
    {
        return dimmed;
    }
    public void Dimmed(bool value)
    {
        dimmed = value;
        this.RenderState = true;
    }

    /// <summary>
    /// Zet het speelveld op de gegeven coördinaten.
    /// </summary>
    public void ShowAt(short x, short y)
    {
        this.Dimmed(false);
        this.SetPos(x, y);
        this.Show();
        this.BringToTop();
    }

    public override void Render()
    {
        base.Render();
        // Pulsing ends once the mouse leaves, but this is only noticed during a render.
        if (pulsing && ! this.IsMouseOver()) { Pulsing(false); }

        // Dimming wins over pulsing when both are set.
        if (dimmed)
        {
            // A fresh surface is made on each render and freed right after the blit.
            IntPtr bitmap = DrawLibs.CreateSurface(0x4001, this.position.Width, this.position.Height);
            Sdl.SDL_Rect rect = Utils.GetRectFromSurface(bitmap);
            // Semi-transparant, zwart en vervagend.
            Sdl.SDL_FillRect(bitmap, ref rect,
                new aedColor(0, 0, 0, 100).GetSDLInt(bitmap));
            Sdl.SDL_BlitSurface(bitmap, ref rect, this.sdlSurface, ref rect);
            Sdl.SDL_FreeSurface(bitmap);
        }
        else if (pulsing)
        {
            IntPtr bitmap = DrawLibs.CreateSurface(0x4001, this.position.Width, this.position.Height);
            Sdl.SDL_Rect rect = Utils.GetRectFromSurface(bitmap);
            Sdl.SDL_FillRect(bitmap, ref rect, pulseColor.GetSDLInt(bitmap));
            Sdl.SDL_BlitSurface(bitmap, ref rect, this.sdlSurface, ref rect);
            Sdl.SDL_FreeSurface(bitmap);
        }
    }

    private void OnTimerAlarm(object sender, aedEventArgs e)
    {
        // Each alarm adds a random step to red, green and blue; alpha stays 70.
        pulseColor.RedValue = Utils.GetByte(pulseColor.RedValue + RandomSource.Next(40, 80) % 255);
        pulseColor.GreenValue = Utils.GetByte(pulseColor.GreenValue + RandomSource.Next(40, 80) % 255);
        pulseColor.BlueValue = Utils.GetByte(pulseColor.BlueValue + RandomSource.Next(40, 80) % 255);
    }

    /// <summary>
    /// Geef informatie over deze vakje terug als een string.
    /// </summary>
    public override string ToString()
    {
        // The "Index" label shows Id; Index itself appears only after HomeOf.
        return ("Index: ") + Id + ("\tFunction: ") +
            (this.IsHome() ? ("Home") : ("HomeOf: ") + Index + ("!"));
    }

    /// <summary>
    /// Call before dropping the overlay. Removing a new delegate instance works because delegates
    /// compare by target and method.
    /// </summary>
    public void Detach()
    {
        pulseTimer.Stop();
        pulseTimer.TimerAlarm -= new aedEventHandler(OnTimerAlarm);
        pulseTimer.Dispose();
    }
}
