// Plaatsvervanger: vervangt aedApplication van de GUI-bibliotheek CyneRix.SDLWinMgr van de maker,
// die hier niet te krijgen is. Venster, events, tekenen en taalbestand op Tao.Sdl.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Tao.Sdl;

namespace CyneRix.SDLWinMgr.aedGUI
{
    public static class aedApplication
    {
        /// <summary>
        /// Waar zodra het venster open is.
        /// </summary>
        public static bool InitDone = false;
        public static aedWidget RootWidget = new aedWidget();
        public static aedLog Log = new aedLog();
        private static Dictionary<int, string> captions = new Dictionary<int, string>();

        /// <summary>
        /// Open het SDL venster; het scherm is de surface van RootWidget.
        /// </summary>
        public static void Init(int width, int height, bool fullscreen)
        {
            Sdl.SDL_Init(Sdl.SDL_INIT_VIDEO);
            RootWidget.sdlSurface = Sdl.SDL_SetVideoMode(width, height, 32, fullscreen ? Sdl.SDL_FULLSCREEN : Sdl.SDL_SWSURFACE);
            InitDone = true;
        }

        /// <summary>
        /// Verwerk de events; onwaar bij Escape of het sluiten van het venster.
        /// </summary>
        public static bool HandleEvents()
        {
            Sdl.SDL_Event e;
            while (Sdl.SDL_PollEvent(out e) != 0)
            {
                if (e.type == Sdl.SDL_QUIT || (e.type == Sdl.SDL_KEYDOWN && e.key.keysym.sym == Sdl.SDLK_ESCAPE))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Teken de zichtbare widgets en toon het scherm.
        /// </summary>
        public static void Render()
        {
            RootWidget.Render();
            Sdl.SDL_Flip(RootWidget.sdlSurface);
        }

        public static void Quit()
        {
            Sdl.SDL_Quit();
            InitDone = false;
        }

        /// <summary>
        /// Laad het taalbestand: UTF-8 tekst, een "id=caption" per regel.
        /// </summary>
        public static void LoadLanguageResourceFile(string name, string path)
        {
            captions.Clear();
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                int pos = line.IndexOf('=');
                if (pos > 0)
                {
                    captions[Utils.GetInt(line.Substring(0, pos))] = line.Substring(pos + 1);
                }
            }
        }
        public static string GetLanguageCaption(int id)
        {
            string caption;
            return captions.TryGetValue(id, out caption) ? caption : string.Empty;
        }
    }

    public enum aedLogMessageType
    {
        Debug,
        Error,
    }

    public sealed class aedLog
    {
        public void LogMessage(aedLogMessageType type, string message)
        {
            Console.WriteLine(type + (": ") + message);
        }
    }
}
