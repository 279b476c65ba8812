// The start: does the engine's part. Loads the MainGame scene, then runs frames from typed commands
// and prints what is on screen after each.
using System.Globalization;
using UnityEngine;
using static System.Console;

bool quit = false;
// quitting fires when a script calls Application.Quit, and the loop then stops after the current
// command.
Application.quitting += () => quit = true;
MainGame.Load();
WriteLine(MainGame.Status());
string line;
while (!quit && (line = ReadLine()) != null)
{
    // The two padding words make any command line at least three words long, so words[1] and
    // words[2] exist. A blank line gives only the two dashes and matches no command.
    string[] words = (line + " - -").Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
    if (words[0] == "click" && MainGame.Clickable(words[1]) != null)
    {
        MainGame.Click(words[1]);
    }
    else if (words[0] == "press" && System.Enum.TryParse(words[1], out KeyCode key))
    {
        // press holds the key for zero seconds, which still runs one frame with the key newly
        // down.
        MainGame.Hold(key, 0);
    }
    else if (words[0] == "hold" && System.Enum.TryParse(words[1], out key) && Number(words[2], out float seconds))
    {
        MainGame.Hold(key, seconds);
    }
    else if (words[0] == "tilt" && Number(words[1], out float x))
    {
        Input.acceleration = new Vector3(x, 0, 0);
        Engine.Frame();
    }
    else if (words[0] == "wait" && Number(words[1], out seconds))
    {
        Engine.Run(seconds);
    }
    else
    {
        WriteLine("commands: click NAME (a button that takes a click), press KEY, hold KEY SECONDS, tilt X, wait SECONDS");
        continue;
    }
    WriteLine(MainGame.Status());
}

static bool Number(string word, out float number) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
