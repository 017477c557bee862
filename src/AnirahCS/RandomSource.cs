using System;
using System.IO;

/// <summary>
/// Willekeurige getallen, en paden voor het configuratiebestand.
/// </summary>
public static class RandomSource
{
    private static Random random = new Random();

    /// <summary>
    /// Willekeurig getal van min tot (zonder) max.
    /// </summary>
    public static int Next(int min, int max)
    {
        // Random is not thread-safe. The lock lets callers on other threads share one instance.
        lock (random)
        {
            return random.Next(min, max);
        }
    }
    /// <summary>
    /// Willekeurig getal van min tot (zonder) max, anders dan not
    /// zolang het bereik een ander getal heeft.
    /// </summary>
    public static int Next(int min, int max, int not)
    {
        // This falls back to a plain draw when not lies outside the range or the range holds one
        // value.
        if (not < min || not >= max || max - min < 2)
        {
            return Next(min, max);
        }
        // Draw from one value fewer, then shift past not. With min 0, max 5 and not 2, the draws
        // 0..3 become 0, 1, 3, 4.
        int result = Next(min, max - 1);
        return result >= not ? result + 1 : result;
    }

    /// <summary>
    /// Het omgekeerde van GameSettings.NormalizePath: '|' word weer het scheidingsteken van het systeem.
    /// </summary>
    public static string ToSystemPath(string path)
    {
        return path.Replace('|', Path.DirectorySeparatorChar);
    }
}
