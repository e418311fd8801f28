/*
 * Drives the player example the way a person would and reads back what it shows. Each test gets a
 * fresh instance: the constructor captures console output and restarts the game on its title scene
 * with in-memory PlayerPrefs, and Dispose undoes both. Do feeds input lines through Player.Play
 * and keeps the last returned screen for the readers to parse; Right and Wrong put each choice
 * into the question and evaluate it with Value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The engine's state is static, as Unity's is.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the player example, as a player does, and reads its screen.</summary>
public abstract class Playing : IDisposable
{
    /// <summary>How each quiz's question reads.</summary>
    protected static readonly Dictionary<string, string> Shape = new Dictionary<string, string>
    {
        ["Easy"] = @"^\d[-+x/]\d=\?$",
        ["Normal"] = @"^\d{1,2}[-+x/]\d{1,2}=\?$",
        ["Hard"] = @"^\d{1,3}[-+x/]\d{1,3}=\?$",
        ["Expert"] = @"^\d{1,2}[-+x/]\d{1,2}[-+x/]\d{1,2}=\?$",
        ["Blank"] = @"^\d{1,2}[-+x/]\?=\d{1,2}$",
    };

    /// <summary>What each quiz's clock starts from, and goes back to after a timeout.</summary>
    protected static readonly Dictionary<string, int> Clock = new Dictionary<string, int>
    {
        ["Easy"] = 30, ["Normal"] = 30, ["Hard"] = 45, ["Expert"] = 60, ["Blank"] = 30,
    };

    /// <summary>
    /// One theory case per key of Shape, so a quiz added there reaches every test that reads
    /// Quizzes.
    /// </summary>
    public static TheoryData<string> Quizzes => new TheoryData<string>(Shape.Keys);

    private readonly TextWriter console = Console.Out;
    private readonly StringWriter output = new StringWriter();
    protected readonly string prefsFile = Path.GetTempFileName();
    protected List<string> screen;

    protected Playing()
    {
        // Redirected before Start so anything the game prints while loading lands in output rather
        // than on the console.
        Console.SetOut(output);
        Start(null);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefsFile);
    }

    protected void Start(string prefs)
    {
        Player.Start(prefs);
        screen = Player.Screen();
    }

    protected void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            screen = Player.Play(line);
        }
    }

    protected void Open(string quiz) => Do("playButton", "sceneButton SelectLevel", "sceneButton " + quiz);

    /// <summary>What has been printed besides the screens, the sounds, since the last call.</summary>
    protected string Sounds()
    {
        string printed = output.ToString();
        output.GetStringBuilder().Clear();
        return printed;
    }

    protected string Scene => screen[0];

    /// <summary>
    /// Takes the first line of the form "name: value"; a name listed bare, or not listed at all,
    /// gives null.
    /// </summary>
    protected string Shown(string name) => screen.Where(line => line.StartsWith(name + ": ")).Select(line => line.Substring(name.Length + 2)).FirstOrDefault();

    /// <summary>
    /// Screen lists an object with nothing to show by its bare name, so both forms count as being
    /// on screen.
    /// </summary>
    protected bool On(string name) => screen.Contains(name) || Shown(name) != null;

    /// <summary>
    /// Throws when xpText is absent, since Shown then gives null, or when its text has another
    /// form.
    /// </summary>
    protected int Xp() => int.Parse(Regex.Match(Shown("xpText"), @"^\+ (\d+) xp !$").Groups[1].Value);

    /// <summary>The question row as it reads, such as "47+3=?".</summary>
    protected string Question() => string.Concat(screen.Where(line => Regex.IsMatch(line, "^(number|opIcon|equals|questionIcon).*: ")).Select(line => line.Split(": ")[1]));

    protected List<int> Choices() => "ABCD".Select(c => int.Parse(Shown("answer" + c))).ToList();

    /// <summary>The answer buttons whose value makes the question true, by operator precedence.</summary>
    protected List<string> Right() => "ABCD".Where(c => Holds(Question().Replace("?", Shown("answer" + c)))).Select(c => "answer" + c).ToList();

    /// <summary>
    /// The first button, from A to D, that does not solve the question; First throws if all four
    /// do.
    /// </summary>
    protected string Wrong() => "ABCD".Select(c => "answer" + c).First(button => !Right().Contains(button));

    private static bool Holds(string equation)
    {
        string[] sides = equation.Split('=');
        // For Blank the operator sits left of the equals sign, so "5+?=9" with a choice of 4
        // becomes "5+4=9", and 9 equals 9.
        return Value(sides[0]) == Value(sides[1]);
    }

    private static double Value(string expression)
    {
        string[] tokens = Regex.Matches(expression, @"\d+|\D").Select(m => m.Value).ToArray();
        double sum = 0, term = double.Parse(tokens[0]);
        int sign = 1;
        // Term gathers a run of x and / from left to right; each + or - adds it to sum with the
        // sign before it. For "9-4/2+3": term 9, then - makes sum 9 with sign -1 and term 4, /
        // makes term 2, + makes sum 7 with term 3, and the result is 10.
        for (int i = 1; i < tokens.Length; i += 2)
        {
            double next = double.Parse(tokens[i + 1]);
            switch (tokens[i])
            {
                case "x": term *= next; break;
                case "/": term /= next; break;
                default:
                    sum += sign * term;
                    sign = tokens[i] == "+" ? 1 : -1;
                    term = next;
                    break;
            }
        }
        // The last term is still open when the loop ends, so it is added here.
        return sum + sign * term;
    }
}
