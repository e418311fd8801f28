/*
 * Drives the game through the Playing base class with button names and waits, as a player would
 * type them, and checks the printed screen, the sounds played and the PlayerPrefs keys. The tests
 * cover the menus, the swirl, the music and effects switches, each quiz's asking, reward and
 * counting, practice mode, xp and levels, and the statistics screen. Tests that call
 * Start(prefsFile) twice check, after the second Start, what a restart carries over.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>One test a job of the game, played from the title screen.</summary>
public class JobTests : Playing
{
    [Fact]
    public void PlayOpensTheMainMenu()
    {
        Assert.Equal("== intro ==", Scene);
        Do("playButton");
        Assert.Equal("== main ==", Scene);
    }

    [Fact]
    public void SwirlTurns75DegreesASecond()
    {
        Do("playButton");
        float before = Rotation();
        // The angle should drop by 75 degrees a second over the 1.2 s, which is 90; the stub's
        // Rotate adds without wrapping, and the closing 1 compares to one decimal place.
        Do("wait 1");
        // One second, then the moment of 0.2 s that follows each line.
        Assert.Equal(before - 90, Rotation(), 1);
    }

    private float Rotation() => float.Parse(Shown("swirl").Split(' ')[1], CultureInfo.InvariantCulture);

    [Fact]
    public void MusicSwitchIsRemembered()
    {
        Start(prefsFile);
        Do("playButton");
        Assert.Equal("music on", Shown("theme"));
        Do("musicButton");
        Assert.Equal("music off", Shown("theme"));
        Assert.True(On("musicMuted"));
        // The music key holds 2 while the music is muted, and 1 once it is back on, as checked at
        // the end.
        Assert.Equal(2, PlayerPrefs.GetInt("music"));
        // Going back to main builds a new theme whose AudioSource starts enabled, so music off
        // here shows that the scripts restored the muted state.
        Do("sceneButton SelectLevel", "sceneButton main");
        Assert.Equal("music off", Shown("theme"));
        Assert.True(On("musicMuted"));
        // Starting again empties PlayerPrefs and reloads them from prefsFile, so only what reached
        // the file carries over.
        Start(prefsFile);
        Do("playButton");
        Assert.Equal("music off", Shown("theme"));
        Do("musicButton");
        Assert.Equal("music on", Shown("theme"));
        Assert.False(On("musicMuted"));
        Assert.Equal(1, PlayerPrefs.GetInt("music"));
    }

    [Fact]
    public void SoundEffectsSwitchIsRemembered()
    {
        Start(prefsFile);
        Do("playButton", "clickSoundButton");
        Assert.True(On("voiceMuted"));
        // Sounds is called here to drop what has played so far, so the next check sees only this
        // button's click.
        Sounds();
        Do("sceneButton SelectLevel");
        // With effects muted the click still plays, at volume 0; with effects on, as below, the
        // volume is 0.8.
        Assert.Equal("sound: click, volume 0" + Environment.NewLine, Sounds());
        Start(prefsFile);
        Do("playButton");
        Assert.True(On("voiceMuted"));
        Do("clickSoundButton");
        Assert.False(On("voiceMuted"));
        Sounds();
        Do("sceneButton Stats");
        Assert.Equal("sound: click, volume 0.8" + Environment.NewLine, Sounds());
    }

    [Fact]
    public void MenuButtonsOpenTheirScenes()
    {
        Do("playButton", "sceneButton Stats");
        Assert.Equal("== Stats ==", Scene);
        Do("sceneButton main", "sceneButton SelectLevel");
        Assert.Equal("== SelectLevel ==", Scene);
        Do("sceneButton Expert");
        Assert.Equal("== Expert ==", Scene);
    }

    [Theory]
    [MemberData(nameof(Quizzes))]
    public void QuizAsksRewardsAndCounts(string quiz)
    {
        Open(quiz);
        Assert.Matches(Shape[quiz], Question());
        Assert.Equal(Clock[quiz].ToString(), Shown("timerText"));
        string right = Assert.Single(Right());
        Sounds();
        Do(Wrong());
        Assert.Contains("sound: wrong", Sounds());
        Assert.Equal(1, PlayerPrefs.GetInt(quiz + "Wrong"));
        Do(right);
        Assert.Matches(@"^\+ \d+ xp !$", Shown("xpText"));
        Assert.Contains("sound: correct", Sounds());
        Assert.Equal(1, PlayerPrefs.GetInt(quiz + "Correct"));
        Assert.True(On("correctAnim"));
        // Player.Quiz sets newQuestionDelayTime to 1 s, which the 1.2 s of this line outlasts, so
        // a new question is expected here.
        Do("wait 1");
        Assert.False(On("correctAnim"));
        Assert.Matches(Shape[quiz], Question());
        Assert.Single(Right());
        Sounds();
        Do("wait " + Clock[quiz]);
        Assert.Contains("sound: wrong", Sounds());
        Assert.Equal(2, PlayerPrefs.GetInt(quiz + "Wrong"));
        Assert.InRange(int.Parse(Shown("timerText")), Clock[quiz] - 2, Clock[quiz]);
    }

    /// <summary>
    /// xUnit enforces Timeout only on async tests, so the scene load runs in Task.Run, and a build
    /// that never returns fails after 20 s instead of hanging.
    /// </summary>
    [Fact(Timeout = 20000)]
    public async Task ExpertSubtractsFromAProductOfOne()
    {
        Do("playButton", "sceneButton SelectLevel");
        // x then -, and both factors drawn as 1, before and in the product's own loop.
        foreach (int draw in new[] { 3, 2, 1, 1, 1, 1, 1 })
        {
            UnityEngine.Random.next.Enqueue(draw);
        }
        await Task.Run(() => Do("sceneButton Expert"));
        Assert.Matches(@"^\d+x\d+-\d+=\?$", Question());
        Assert.True(int.Parse(Shown(Assert.Single(Right()))) >= 1);
    }

    [Fact]
    public void PracticePinsTheOperationAndCountsNothing()
    {
        Do("playButton");
        foreach (int mode in new[] { 1, 2, 3, 4, 0 })
        {
            Do("practiceButton " + mode);
            Assert.Equal("== practiceMode ==", Scene);
            var operators = new HashSet<string>();
            for (int i = 0; i < 12; i++)
            {
                operators.Add(Regex.Match(Question(), "[-+x/]").Value);
                Do(Wrong(), Right()[0]);
                Assert.True(On("correctAnim"));
                Do("wait 1");
            }
            if (mode == 0)
            {
                Assert.True(operators.Count > 1);
            }
            else
            {
                // mode - 1 indexes "+-x/", so mode 3 expects every question to use x.
                Assert.Equal("+-x/"[mode - 1].ToString(), Assert.Single(operators));
            }
            Do("mainManuButton");
        }
        // practiceMode builds the Normal quiz without LevelSystem or the xp parts, so the Normal
        // counts and TokenXp must stay 0.
        Assert.Equal(0, PlayerPrefs.GetInt("NormalCorrect") + PlayerPrefs.GetInt("NormalWrong"));
        Assert.Equal(0, PlayerPrefs.GetFloat("TokenXp"));
    }

    [Fact]
    public void XpFillsTheBarAndALevelUpWaitsForItsPanel()
    {
        Start(prefsFile);
        Open("Expert");
        Assert.Equal("0 / 100", Shown("xpStatusText"));
        Assert.Equal(" - Level 1 - ", Shown("levelText"));
        Do(Right()[0]);
        int xp = Xp();
        Assert.Equal(xp + " / 100", Shown("xpStatusText"));
        // The bar's x scale is xp out of 100, printed as Player.Shown formats it with "0.##": 60
        // xp gives scale 0.6.
        Assert.Equal("scale " + (xp / 100f).ToString("0.##", CultureInfo.InvariantCulture), Shown("xpStatusBar"));
        Sounds();
        // A quick Expert answer earns at least 50 xp, so the second one levels up.
        Do("wait 1");
        Do(Right()[0]);
        // addXp keeps the surplus over 100 and then asks for 150: 60 xp and then 55 xp make 115,
        // which gives level 2 with 15 xp.
        xp += Xp() - 100;
        Assert.True(On("lvlUpGroup"));
        Assert.Equal("2", Shown("lvlText"));
        Assert.Equal("sound: levelUp, volume 0.8" + Environment.NewLine, Sounds());
        Assert.Equal(xp + " / 150", Shown("xpStatusText"));
        Assert.Equal(" - Level 2 - ", Shown("levelText"));
        string question = Question();
        Do("wait 2");
        Assert.True(On("lvlUpGroup"));
        // While the level-up panel stays open, no new question comes, even after 2 s.
        Assert.Equal(question, Question());
        Do("lvlCloseButton");
        Assert.False(On("lvlUpGroup"));
        Assert.False(On("blackPanel"));
        Assert.Single(Right());
        Start(prefsFile);
        Open("Easy");
        Assert.Equal(" - Level 2 - ", Shown("levelText"));
        Assert.Equal(xp + " / 150", Shown("xpStatusText"));
    }

    [Fact]
    public void QuizButtonsLeaveTheQuiz()
    {
        Open("Normal");
        Sounds();
        Do("selectLevelButton");
        Assert.Equal("== SelectLevel ==", Scene);
        Assert.Contains("sound: click", Sounds());
        Do("sceneButton Hard", "mainManuButton");
        Assert.Equal("== main ==", Scene);
        Do("sceneButton SelectLevel", "sceneButton Hard", "RandomNumb");
        Assert.Equal("== SelectLevel ==", Scene);
    }

    [Fact]
    public void StatisticsShowWhatTheQuizzesSaved()
    {
        Start(prefsFile);
        Open("Easy");
        // One wrong Easy answer and one right Blank answer, so Stats must show 1 for easyWrong and
        // blankCorrect and 0 for all the rest.
        Do(Wrong(), "mainManuButton", "sceneButton SelectLevel", "sceneButton Blank");
        Do(Right()[0]);
        Start(prefsFile);
        Do("playButton", "sceneButton Stats");
        foreach (string mode in new[] { "easy", "normal", "hard", "expert", "blank" })
        {
            Assert.Equal(mode == "blank" ? "1" : "0", Shown(mode + "Correct"));
            Assert.Equal(mode == "easy" ? "1" : "0", Shown(mode + "Wrong"));
        }
    }
}
