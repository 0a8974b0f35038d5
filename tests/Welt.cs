/*
 * Test harness around one Konsole. It gives each instance its own data folder through
 * PERSISTENT_DATA_PATH, runs command lines while capturing console output, and provides lobby and
 * game setup steps. Tests run one at a time because it swaps process-wide console streams and
 * environment.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Welt
{
    public static readonly string Demo = Path.Combine(AppContext.BaseDirectory, "Boards", "Demo");
    public readonly string data;
    Konsole konsole;

    public Welt(string _data = null)
    {
        // Passing a folder lets a second Welt reuse the first one's boards.
        data = _data ?? Path.Combine(Path.GetTempPath(), "spiel-" + Guid.NewGuid());
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        konsole = new Konsole();
    }

    public string Run(params string[] _lines)
    {
        StringWriter output = new StringWriter();
        TextWriter before = Console.Out;
        // Only output from these lines is captured, and the previous writer is restored
        // afterwards.
        Console.SetOut(output);
        foreach (string line in _lines)
            konsole.Run(line);
        Console.SetOut(before);
        return output.ToString();
    }

    public string Import(string _folder)
    {
        // Supplies the folder line that UploadBoard's folder prompt reads; an empty string
        // cancels.
        Console.SetIn(new StringReader(_folder + "\n"));
        return Run("host . UploadBoard");
    }

    public void Lobby()
    {
        Run("host");
        Import(Demo);
        // Two clients join and submit names in this order, becoming players 0 and 1.
        Run("join p1", "p1 nameInput = Anna", "p1 . SubmitName", "join p2", "p2 nameInput = Ben", "p2 . SubmitName");
    }

    public void Spiel(bool _team = false)
    {
        Lobby();
        Starte(_team);
    }

    public void Starte(bool _team)
    {
        // Chooses the first listed board, sets team mode, and starts with joker counts 2, 0 and 1.
        Run("host boardItemHolder/0 ChooseBoard", "host . TeamToggle " + _team);
        Run("host jokerInputs/0 = 2", "host jokerInputs/1 = 0", "host jokerInputs/2 = 1", "host . StartGame");
    }
}
