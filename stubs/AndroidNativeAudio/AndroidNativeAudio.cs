// Stand-in for the "Android Native Audio" plugin (class AndroidNativeAudio, global namespace): Android's native sound
// pool. Headless: nothing is played; each play is printed as "[sound] <file>".
using System.Collections.Generic;

public static class AndroidNativeAudio
{
    static readonly List<string> files = new List<string>();
    static bool pool;

    static AndroidNativeAudio() { UnityEngine.Engine.Resetting += () => { files.Clear(); pool = false; }; }

    public static void makePool() { pool = true; }

    /// <summary>Loads a sound file into the pool; returns its file id.</summary>
    public static int load(string audioFile)
    {
        files.Add(audioFile);
        return files.Count;
    }

    public static void play(int fileID)
    {
        if (!pool || fileID < 1 || fileID > files.Count || files[fileID - 1] == null) return;
        System.Console.Out.WriteLine("[sound] " + files[fileID - 1]);
    }

    public static void unload(int fileID)
    {
        if (fileID >= 1 && fileID <= files.Count) files[fileID - 1] = null;
    }

    public static void releasePool() { pool = false; }
}
