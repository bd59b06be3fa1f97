// Stand-in for the Unity player: loads Boot (or the scene named as the first argument), then reads
// one command a line from standard input, standing in for the person's eyes and fingers:
//   wait <seconds> | click <path> | slide <path> <value> | tap <x> <y> | tap <path>
//   hold <x> <y> <seconds> | swipe <x1> <y1> <x2> <y2> | screen
//   pause | resume (the app goes to the background and back) | quit
// The end of input quits as well.
using System;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Debug.Output = Console.Error;
            PlayerHost.Start(args.Length > 0 ? args[0] : "Boot");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    if (!PlayerHost.Execute(line, Console.Out)) return 0;
                }
                catch (Exception e)
                {
                    Console.Out.WriteLine("error: " + e.Message);
                }
            }
            PlayerHost.Quit();
            return 0;
        }
    }
}
