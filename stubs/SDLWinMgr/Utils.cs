// Plaatsvervanger: vervangt de GUI-bibliotheek CyneRix.SDLWinMgr van de maker, die hier niet te
// krijgen is. Een kleine werkende vervanging op Tao.Sdl, met alleen wat het spel aanroept.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Tao.Sdl;

namespace CyneRix.SDLWinMgr
{
    public static class Utils
    {
        /// <summary>
        /// Pad met '|' als scheidingsteken, relatief aan de map van het programma.
        /// Een absoluut pad blijft zoals het is.
        /// </summary>
        public static string GetAbsoluteFilePath(string path)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.Replace('|', Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Geheel getal uit een waarde; tekst die geen getal is geeft 0.
        /// </summary>
        public static int GetInt(object value)
        {
            int result;
            if (value is string)
            {
                int.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
                return result;
            }
            return Convert.ToInt32(value);
        }
        public static short GetShort(object value)
        {
            return (short)GetInt(value);
        }
        /// <summary>
        /// Loopt rond zoals een cast naar byte.
        /// </summary>
        public static byte GetByte(object value)
        {
            return (byte)GetInt(value);
        }
        /// <summary>
        /// Leest wat string.Format in de huidige cultuur schreef.
        /// </summary>
        public static float GetFloat(string value)
        {
            float result;
            float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result);
            return result;
        }
        public static bool GetBool(string value)
        {
            bool result;
            bool.TryParse(value, out result);
            return result;
        }
        public static string GetString(string value)
        {
            return value ?? string.Empty;
        }
        public static bool StringIsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Het hele vlak van de surface.
        /// </summary>
        public static Sdl.SDL_Rect GetRectFromSurface(IntPtr surface)
        {
            // Sdl.SDL_Surface van Tao heeft Pack=4 en klopt niet op 64 bits: lees w en h
            // op hun plaats in de C struct (na flags en de pointer format).
            return new Sdl.SDL_Rect(0, 0, (short)Marshal.ReadInt32(surface, 2 * IntPtr.Size),
                (short)Marshal.ReadInt32(surface, 2 * IntPtr.Size + 4));
        }
    }

    public static class DrawLibs
    {
        /// <summary>
        /// Nieuwe 32-bits surface met alpha.
        /// </summary>
        public static IntPtr CreateSurface(int flags, int width, int height)
        {
            return Sdl.SDL_CreateRGBSurface((uint)flags, width, height, 32, 0xFF, 0xFF00, 0xFF0000, 0xFF000000);
        }
    }
}
