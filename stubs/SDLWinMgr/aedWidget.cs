// Plaatsvervanger: vervangt de widgets en hulptypen van de GUI-bibliotheek CyneRix.SDLWinMgr van
// de maker, die hier niet te krijgen is. Alleen wat het spel aanroept, op Tao.Sdl.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Timers;
using Tao.Sdl;

namespace CyneRix.SDLWinMgr.aedGUI
{
    public struct aedRect
    {
        public static readonly aedRect Empty = new aedRect();
        public short X, Y, Width, Height;

        public aedRect(short x, short y, short width, short height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
        public static bool operator ==(aedRect a, aedRect b)
        {
            return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height;
        }
        public static bool operator !=(aedRect a, aedRect b)
        {
            return !(a == b);
        }
    }

    public sealed class aedColor
    {
        public static readonly aedColor Black = new aedColor(0, 0, 0, 0xFF);
        public byte RedValue, GreenValue, BlueValue, AlphaValue;

        public aedColor(byte r, byte g, byte b, byte a)
        {
            RedValue = r;
            GreenValue = g;
            BlueValue = b;
            AlphaValue = a;
        }
        public aedColor Clone()
        {
            return new aedColor(RedValue, GreenValue, BlueValue, AlphaValue);
        }
        /// <summary>
        /// De kleur als pixelwaarde in het formaat van de surface (format staat na flags).
        /// </summary>
        public int GetSDLInt(IntPtr surface)
        {
            return Sdl.SDL_MapRGBA(Marshal.ReadIntPtr(surface, IntPtr.Size), RedValue, GreenValue, BlueValue, AlphaValue);
        }
    }

    public class aedEventArgs : EventArgs
    {
    }
    public delegate void aedEventHandler(object sender, aedEventArgs e);

    /// <summary>
    /// Geeft elke AlarmTime ms een TimerAlarm, tussen Start en Stop.
    /// </summary>
    public sealed class aedTimer : IDisposable
    {
        private Timer timer = new Timer();
        public int AlarmTime = 1000;
        public event aedEventHandler TimerAlarm;

        public aedTimer()
        {
            timer.Elapsed += delegate
            {
                aedEventHandler alarm = TimerAlarm;
                if (alarm != null) { alarm(this, new aedEventArgs()); }
            };
        }
        public void Start()
        {
            timer.Interval = AlarmTime;
            timer.Start();
        }
        public void Stop()
        {
            timer.Stop();
        }
        public void Dispose()
        {
            timer.Dispose();
        }
    }

    /// <summary>
    /// Widget met een eigen surface, getekend op die van zijn ouder.
    /// </summary>
    public class aedWidget
    {
        public string Name = string.Empty;
        public aedRect position;
        public bool isVisible = true;
        public bool RenderState = true;
        public IntPtr sdlSurface = IntPtr.Zero;
        private aedWidget parent;
        private List<aedWidget> children = new List<aedWidget>();

        /// <summary>
        /// Voeg deze widget met naam en formaat aan de ouder toe.
        /// </summary>
        public void Create(aedWidget parent, string name, short width, short height)
        {
            this.parent = parent;
            Name = name;
            position = new aedRect(0, 0, width, height);
            sdlSurface = DrawLibs.CreateSurface(0, width, height);
            parent.children.Add(this);
        }
        public aedWidget FindWidget(string name)
        {
            return children.Find(w => w.Name == name);
        }
        public void SetPos(short x, short y)
        {
            position.X = x;
            position.Y = y;
        }
        public void Show()
        {
            isVisible = true;
            RenderState = true;
        }
        public void BringToTop()
        {
            parent.children.Remove(this);
            parent.children.Add(this);
        }
        public bool IsMouseOver()
        {
            int x, y;
            Sdl.SDL_GetMouseState(out x, out y);
            return x >= position.X && x < position.X + position.Width &&
                y >= position.Y && y < position.Y + position.Height;
        }

        /// <summary>
        /// Maak de surface zwart en teken de zichtbare kinderen erop, de bovenste als laatste.
        /// </summary>
        public virtual void Render()
        {
            Sdl.SDL_Rect rect = Utils.GetRectFromSurface(sdlSurface);
            Sdl.SDL_FillRect(sdlSurface, ref rect, 0);
            foreach (aedWidget w in children)
            {
                if (! w.isVisible) { continue; }
                w.Render();
                Sdl.SDL_Rect src = Utils.GetRectFromSurface(w.sdlSurface);
                Sdl.SDL_Rect dst = new Sdl.SDL_Rect(w.position.X, w.position.Y, 0, 0);
                Sdl.SDL_BlitSurface(w.sdlSurface, ref src, sdlSurface, ref dst);
            }
        }
    }

    /// <summary>
    /// Widget met een plaatje. Er word nooit een plaatje gegeven, dus tekent hij een leeg
    /// vierkant: de plaatsvervanger voor de ontbrekende afbeeldingen van het bord.
    /// </summary>
    public class aedStaticImage : aedWidget
    {
        public override void Render()
        {
            Sdl.SDL_Rect rect = Utils.GetRectFromSurface(sdlSurface);
            Sdl.SDL_FillRect(sdlSurface, ref rect, new aedColor(0xFF, 0xFF, 0xFF, 0xFF).GetSDLInt(sdlSurface));
        }
    }

    public class aedComboBox : aedWidget
    {
        public List<aedListItem> Items = new List<aedListItem>();
    }
    public class aedListItem
    {
        public object Data;

        public aedListItem(object data)
        {
            Data = data;
        }
    }
}
