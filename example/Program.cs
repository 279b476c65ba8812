// The start: does the engine's part. Loads the MainGame scene, then runs frames from typed commands
// and prints what is on screen after each.
using System.Globalization;
using UnityEngine;
using static System.Console;

bool quit = false;
Application.quitting += () => quit = true;
MainGame.Load();
WriteLine(MainGame.Status());
string line;
while (!quit && (line = ReadLine()) != null)
{
    string[] words = (line + " - -").Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
    if (words[0] == "click" && MainGame.Clickable(words[1]) != null)
    {
        MainGame.Click(words[1]);
    }
    else if ((words[0] == "press" || words[0] == "hold") && System.Enum.TryParse(words[1], out KeyCode key))
    {
        Input.Hold(key);
        Engine.Run(words[0] == "hold" && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) ? seconds : 0);
        Input.Release(key);
    }
    else if ((words[0] == "tilt" || words[0] == "wait") && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float number))
    {
        Input.acceleration = words[0] == "tilt" ? new Vector3(number, 0, 0) : Input.acceleration;
        Engine.Run(words[0] == "wait" ? number : 0);
    }
    else
    {
        WriteLine("commands: click NAME (a button that takes a click), press KEY, hold KEY SECONDS, tilt X, wait SECONDS");
        continue;
    }
    WriteLine(MainGame.Status());
}
