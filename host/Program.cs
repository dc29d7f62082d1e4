using System;
using UnityEngine;

/// <summary>
/// Does the engine's part: loads the Main layout, runs the frame loop and reads typed commands:
/// frames N, click PATH, tap X Y, drag PATH X Y, type PATH TEXT, slide PATH VALUE, screen, quit; prints each web page the game opens.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Driver.start(Environment.GetEnvironmentVariable("GAME_DATA_PATH"));
        Driver.frames(1);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] p = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0) { continue; }
            switch (p[0])
            {
                case "frames": Driver.frames(int.Parse(p[1])); break;
                case "click":
                    if (!Driver.click(line.Trim().Substring(6).Trim())) { Console.WriteLine("no button there"); }
                    break;
                case "tap": Driver.tap(float.Parse(p[1]), float.Parse(p[2])); break;
                case "drag":
                    string[] xy = p[2].Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (!Driver.drag(p[1], float.Parse(xy[0]), float.Parse(xy[1]))) { Console.WriteLine("nothing to drag there"); }
                    break;
                case "type": Driver.type(p[1], p.Length > 2 ? p[2] : string.Empty); break;
                case "slide":
                    if (!Driver.slide(p[1], float.Parse(p[2]))) { Console.WriteLine("no slider there"); }
                    break;
                case "screen": Console.Write(Driver.screen()); break;
                case "quit": Driver.quit(); return 0;
                default: Console.WriteLine("commands: frames N, click PATH, tap X Y, drag PATH X Y, type PATH TEXT, slide PATH VALUE, screen, quit"); break;
            }
            // a web page the game opened
            if (Driver.openedUrl != null)
            {
                Console.WriteLine("opened " + Driver.openedUrl);
                Driver.openedUrl = null;
            }
        }
        Driver.quit();
        return 0;
    }
}
