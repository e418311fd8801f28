// Plays the part of Unity's player for the game in src/: builds each scene in code, as its scene
// file would hold it, runs the frames, passes the player's clicks to the scripts and prints the
// screen. Sprites and sounds are blank placeholders named for what they show or play.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    // The game time that passes after each line: enough for the 0.12 s scene cover.
    const float Moment = 0.2f;
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static readonly Sprite[] numberIcons = "0123456789".Select(Icon).ToArray();
    static readonly Sprite[] operatorIcon = { null, Icon('+'), Icon('-'), Icon('x'), Icon('/') };

    public static void Main()
    {
        Start("playerprefs.txt");
        Print(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Print(Play(line));
        }
    }

    /// <summary>Starts the game on its title screen; PlayerPrefs go to prefsFile, or stay in memory when it is null.</summary>
    public static void Start(string prefsFile)
    {
        Host.sceneBuilder = Build;
        Host.Begin("intro", prefsFile);
        Host.Run(Moment);
    }

    /// <summary>Does what one line says, "NAME [ARG]" or "wait SECONDS", lets a moment pass and returns the screen.</summary>
    public static List<string> Play(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length > 0 && words[0] == "wait")
        {
            Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
        }
        else if (words.Length > 0)
        {
            Click(words[0], words.Skip(1).FirstOrDefault());
        }
        Host.Run(Moment);
        return Screen();
    }

    /// <summary>Calls the method of that name on a script of the scene, as a button does.</summary>
    static void Click(string name, string arg)
    {
        foreach (MonoBehaviour script in Alive().SelectMany(go => go.GetComponents<MonoBehaviour>()))
        {
            MethodInfo method = script.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (method != null)
            {
                object[] args = method.GetParameters().Select(p => Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
                return;
            }
        }
        Console.WriteLine("no button " + name + " here");
    }

    /// <summary>The scene's name, then each object on screen: what it shows, or its name alone.</summary>
    public static List<string> Screen()
    {
        var lines = new List<string> { "== " + SceneManager.GetActiveScene().name + " ==" };
        foreach (GameObject go in Alive().Where(go => go.activeInHierarchy))
        {
            string shown = Shown(go);
            lines.Add(shown == null ? go.name : go.name + ": " + shown);
        }
        return lines;
    }

    static string Shown(GameObject go)
    {
        Text text = go.GetComponent<Text>();
        Image image = go.GetComponent<Image>();
        AudioSource music = go.GetComponent<AudioSource>();
        if (text != null)
        {
            return text.text;
        }
        if (image != null && image.sprite != null)
        {
            return image.sprite.name;
        }
        if (go.transform.localScale.x != 1)
        {
            return "scale " + go.transform.localScale.x.ToString("0.##", CultureInfo.InvariantCulture);
        }
        if (go.transform.localEulerAngles.z != 0)
        {
            return "rotation " + go.transform.localEulerAngles.z.ToString("0.#", CultureInfo.InvariantCulture);
        }
        if (music != null)
        {
            return music.enabled ? "music on" : "music off";
        }
        return null;
    }

    static void Print(List<string> screen)
    {
        Console.WriteLine(string.Join(Environment.NewLine, screen) + Environment.NewLine);
    }

    static IEnumerable<GameObject> Alive() => Host.objects.Where(go => go != null).ToList();

    static void Build(string scene)
    {
        switch (scene)
        {
            case "intro":
                Make("title").AddComponent<TestScript>();
                break;
            case "main":
                GameObject theme = Make("theme");
                theme.AddComponent<AudioSource>();
                SoundController sound = theme.AddComponent<SoundController>();
                sound.clickSound = new AudioClip { name = "click" };
                sound.wrongSound = new AudioClip { name = "wrong" };
                sound.correctSound = new AudioClip { name = "correct" };
                sound.levelUpSound = new AudioClip { name = "levelUp" };
                SoundButtonController soundButtons = Make("soundButtons").AddComponent<SoundButtonController>();
                Part(soundButtons, "voiceMuted");
                Part(soundButtons, "musicMuted");
                Make("swirl").AddComponent<swirlRotate>();
                Make("menu").AddComponent<ButtonEvents>();
                break;
            case "SelectLevel":
                Make("menu").AddComponent<ButtonEvents>();
                break;
            case "Stats":
                UserStats stats = Make("stats").AddComponent<UserStats>();
                foreach (string mode in new[] { "easy", "normal", "hard", "expert", "blank" })
                {
                    Part(stats, mode + "Correct");
                    Part(stats, mode + "Wrong");
                }
                Make("menu").AddComponent<ButtonEvents>();
                break;
            case "Easy":
                Quiz<QuizCreator>(30, true, "1", "opIconImg", "2", "=", "?");
                break;
            case "Normal":
            case "practiceMode":
                Quiz<QuizCreatorNormal>(30, scene == "Normal", "1 A2", "opIconImg", "2 B2", "=", "?");
                break;
            case "Hard":
                Quiz<QuizCreatorHard>(45, true, "1 A2 C3", "opIconImg", "2 B2 D3", "=", "?");
                break;
            case "Expert":
                Quiz<QuizCreatorExpert>(60, true, "1 A2", "opIconImg", "2 B2", "opIcon2Img", "3 C2", "=", "?");
                break;
            case "Blank":
                Quiz<QuizCreatorBlank>(30, true, "1 A2", "opIconImg", "?", "=", "2 B2");
                break;
        }
    }

    /// <summary>
    /// A quiz scene. The question row is read left to right from parts: an operand such as "1 A2"
    /// (number1 in nb1Obj, and numbersA[0] and [1] in numberSetA), an operator image, "=" and the
    /// question mark. Quizzes that count xp also get the xp bar, its panels and a LevelSystem.
    /// </summary>
    static void Quiz<T>(float maxTime, bool xp, params string[] row) where T : MonoBehaviour, new()
    {
        if (xp)
        {
            Make("levelSystem").AddComponent<LevelSystem>();
        }
        T quiz = Make(typeof(T).Name).AddComponent<T>();
        foreach (string[] part in row.Select(part => part.Split(' ')))
        {
            if (char.IsDigit(part[0][0]))
            {
                Part(quiz, "number" + part[0], Part(quiz, "nb" + part[0] + "Obj"));
                foreach (string set in part.Skip(1))
                {
                    GameObject holder = Part(quiz, "numberSet" + set[0]);
                    Set(quiz, "numbers" + set[0], Enumerable.Range(0, set[1] - '0')
                        .Select(i => Make("numbers" + set[0] + i, holder).AddComponent<Image>()).ToArray());
                }
            }
            else if (part[0] == "=")
            {
                Make("equals").AddComponent<Image>().sprite = Icon('=');
            }
            else if (part[0] == "?")
            {
                Part(quiz, "questionIcon").AddComponent<Image>().sprite = Icon('?');
            }
            else
            {
                Part(quiz, part[0]);
            }
        }
        Set(quiz, "numberIcons", numberIcons);
        Set(quiz, "operatorIcon", operatorIcon);
        Set(quiz, "answerTexts", "ABCD".Select(c => Make("answer" + c).AddComponent<Text>()).ToArray());
        Set(quiz, "maxTime", maxTime);
        Set(quiz, "newQuestionDelayTime", 1f);
        foreach (string name in new[] { "timerText", "correctAnim", "blackPanel", "sceneSwapIn" })
        {
            Part(quiz, name);
        }
        Part(quiz, "sceneSwapOut").SetActive(false);
        if (xp)
        {
            GameObject xpAnim = Part(quiz, "xpAnim");
            Part(quiz, "xpText", xpAnim);
            xpAnim.SetActive(false);
            Part(quiz, "xpStatusBar");
            Part(quiz, "xpStatusText");
            Part(quiz, "levelText");
            GameObject lvlUpGroup = Part(quiz, "lvlUpGroup");
            Part(quiz, "lvlText", lvlUpGroup);
            lvlUpGroup.SetActive(false);
        }
    }

    /// <summary>Makes the object that the script's serialized field of that name holds: a Text, an Image or the object itself.</summary>
    static GameObject Part(MonoBehaviour script, string field, GameObject parent = null)
    {
        GameObject part = Make(field, parent);
        FieldInfo info = script.GetType().GetField(field, Fields);
        info?.SetValue(script, info.FieldType == typeof(Text) ? part.AddComponent<Text>()
            : info.FieldType == typeof(Image) ? part.AddComponent<Image>() : part);
        return part;
    }

    static void Set(MonoBehaviour script, string field, object value)
    {
        script.GetType().GetField(field, Fields).SetValue(script, value);
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent?.transform;
        return go;
    }

    static Sprite Icon(char shown) => new Sprite { name = shown.ToString() };
}
