/*
 * Checks the game's rules through the Playing helpers: question shape and choices for every quiz,
 * xp against time left, the level arithmetic kept in PlayerPrefs, and the example's console loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests : Playing
{
    /// <summary>
    /// Each question has its quiz's shape, four distinct choices and exactly one right one, by
    /// operator precedence, exact division and positive answers; a first wrong pick keeps the
    /// question and a second one brings a new one.
    /// </summary>
    [Theory]
    [MemberData(nameof(Quizzes))]
    public void QuestionsFollowTheirQuizRules(string quiz)
    {
        Open(quiz);
        var questions = new HashSet<string>();
        for (int i = 0; i < 25; i++)
        {
            string question = Question();
            List<int> choices = Choices();
            Assert.Matches(Shape[quiz], question);
            Assert.Equal(4, new HashSet<int>(choices).Count);
            // Assert.Single fails unless exactly one button solves the question, and that answer
            // must be at least 1.
            Assert.True(int.Parse(Shown(Assert.Single(Right()))) >= 1);
            Do(Wrong());
            Assert.Equal(question, Question());
            Assert.Equal(choices, Choices());
            Do(Wrong());
            questions.Add(question);
        }
        // Twenty-five rounds of two wrong picks each.
        Assert.Equal(50, PlayerPrefs.GetInt(quiz + "Wrong"));
        // Questions may repeat, but more than 15 distinct ones out of 25 shows they vary.
        Assert.True(questions.Count > 15);
    }

    /// <summary>A right answer with 15 s or more on the clock earns the higher xp, a slower one the lower.</summary>
    [Theory]
    [InlineData("Easy", 10, 19, 5, 9)]
    [InlineData("Normal", 20, 29, 10, 19)]
    [InlineData("Hard", 40, 49, 20, 29)]
    [InlineData("Expert", 50, 59, 40, 49)]
    [InlineData("Blank", 40, 49, 20, 29)]
    public void XpDependsOnTheTimeLeft(string quiz, int fastLeast, int fastMost, int slowLeast, int slowMost)
    {
        Open(quiz);
        Do(Right()[0]);
        Assert.InRange(Xp(), fastLeast, fastMost);
        // The first wait matches the 1 s newQuestionDelayTime that Player sets; for Easy the
        // second waits 15 s of 30, and with a 0.2 s moment after each line the timer reads 12 to
        // 14.
        Do("wait 1", "wait " + (Clock[quiz] - 15));
        Assert.InRange(int.Parse(Shown("timerText")), 12, 14);
        Do(Right()[0]);
        Assert.InRange(Xp(), slowLeast, slowMost);
    }

    [Fact]
    public void LevelSystemStartsANewPlayerAndCarriesTheSurplus()
    {
        Assert.Equal(0, PlayerPrefs.GetFloat("CurrentLevel"));
        LevelSystem levels = new GameObject("levels").AddComponent<LevelSystem>();
        // One frame is enough for Awake to run on the new component.
        Host.Run(Host.Frame);
        AssertXp(1, 0, 100);
        levels.addXp(60);
        AssertXp(1, 60, 100);
        // 60 + 40 reaches exactly 100, so the level rises with no surplus and the next needs 150.
        levels.addXp(40);
        AssertXp(2, 0, 150);
        // 170 passes 150, leaving 20 over, with 200 needed next.
        levels.addXp(170);
        AssertXp(3, 20, 200);
        // This Awake sees CurrentLevel 3, not 0, so it leaves the keys alone.
        new GameObject("again").AddComponent<LevelSystem>();
        Host.Run(Host.Frame);
        AssertXp(3, 20, 200);
    }

    private static void AssertXp(float level, float token, float needed)
    {
        Assert.Equal(new[] { level, token, needed },
            new[] { PlayerPrefs.GetFloat("CurrentLevel"), PlayerPrefs.GetFloat("TokenXp"), PlayerPrefs.GetFloat("NeededXp") });
    }

    [Fact]
    public void ExampleReadsClicksAndWaitsFromItsInput()
    {
        // Main keeps its prefs in playerprefs.txt relative to the current directory, so it runs
        // from a fresh temporary folder.
        string folder = Directory.CreateTempSubdirectory().FullName;
        string before = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(folder);
        // No script has a method named fly, and Main stops when the reader runs out of lines.
        Console.SetIn(new StringReader("playButton\nfly\nwait 1\nmusicButton\n"));
        Player.Main();
        Directory.SetCurrentDirectory(before);
        // Main prints its screens itself, so the captured output holds them too.
        string printed = Sounds();
        Assert.Contains("== intro ==", printed);
        Assert.Contains("no button fly here", printed);
        Assert.Contains("swirl: rotation -118.5", printed);
        Assert.Contains("theme: music off", printed);
        Assert.Contains("music int 2", File.ReadAllText(Path.Combine(folder, "playerprefs.txt")));
        Directory.Delete(folder, true);
    }
}
