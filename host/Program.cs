// The start: does Unity's part for the headless game (data folders, the startup scene's root objects,
// the frame loop). It grows with the Unity stand-in in stubs/UnityEngine.
using System;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("host: the game library is built; the Unity stand-in that starts it is not in yet.");
            return 0;
        }
    }
}
