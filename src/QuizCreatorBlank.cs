/*
 * Runs a timed quiz on numbers from 1 to 98. Each question picks one of four operand rules,
 * redraws a pair until it fits, shows each number as one or two digit sprites and places the
 * result among four shuffled answer buttons. Update counts maxTime down and turns a timeout into a
 * wrong answer plus a new question. A correct pick adds xp through LevelSystem, then re-reads
 * level and xp from PlayerPrefs to redraw the bar and either open the level-up panel or schedule
 * the next question. Two misses on one question also replace it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class QuizCreatorBlank : MonoBehaviour
{
    /// <summary>
    /// Public static handle assigned in Awake; a later Awake of another instance overwrites it.
    /// </summary>
    public static QuizCreatorBlank instance;
    [SerializeField]
    private Image number1, number2, opIconImg;
    /// <summary>
    /// nb1Obj and nb2Obj hold the single-digit images, and numberSetA and numberSetB hold the
    /// two-image groups; setImages shows exactly one of each pair.
    /// </summary>
    [SerializeField]
    private GameObject nb1Obj, nb2Obj, numberSetA, numberSetB;
    /// <summary>
    /// Tens and units images for a two-digit first and second number, index 0 being the tens digit.
    /// </summary>
    [SerializeField]
    private Image[] numbersA, numbersB;
    [SerializeField]
    private Sprite[] operatorIcon;
    /// <summary>
    /// Indexed by digit value, including 0 for numbers such as 40, so ten entries are needed.
    /// </summary>
    [SerializeField]
    private Sprite[] numberIcons;
    [SerializeField]
    private Text[] answerTexts;
    [SerializeField]
    private GameObject correctAnim;
    [SerializeField]
    private GameObject blackPanel;
    [SerializeField]
    private GameObject questionIcon;
    [SerializeField]
    private Text timerText;
    [SerializeField]
    private float newQuestionDelayTime;
    /// <summary>
    /// This field is the live countdown. Update decrements it, and timeouts and correct answers
    /// reset it to 30, so the inspector value only sets the first question's length.
    /// </summary>
    [SerializeField]
    private float maxTime;
    [SerializeField]
    private GameObject sceneSwapIn;
    [SerializeField]
    private GameObject sceneSwapOut;
    [SerializeField]
    private int interMaxCount;
    [SerializeField]
    private int award;
    private int leftHeart, interCount;
    private int n1, n2;
    private int result;
    private bool isOperationable;
    private int answer;
    /// <summary>
    /// Scratch list reused by getAnswers and cleared at the end of every call, so each question
    /// starts with no leftover values.
    /// </summary>
    private ArrayList answers = new ArrayList();
    private bool clockRunning;
    private int answerRight;
    public string zoneId;

    [SerializeField]
    private GameObject gameOverPanel;
    [SerializeField]
    private GameObject showVideoButton;

    [SerializeField]
    private GameObject xpAnim, xpStatusBar;
    private float tokenXp;
    private float neededXp, leftXp, level, xp;
    [SerializeField]
    private Text xpStatusText, levelText, xpText;
    /// <summary>
    /// Level read before xp is added; setStatusBar compares it with the stored level to detect a
    /// level-up.
    /// </summary>
    private float lvl;
    /// <summary>
    /// Misses on the current question; the second one replaces it.
    /// </summary>
    private int wrongRight;
    /// <summary>
    /// Set by setStatusBar on a level change and cleared by playCorrectSound after choosing the
    /// level-up sound.
    /// </summary>
    private bool lvlUp;
    [SerializeField]
    private GameObject lvlUpGroup;
    [SerializeField]
    private Text lvlText;

    private void Awake()
    {
        // The overlay is shown at once and hidden 0.12 seconds later by deleteSwapIn.
        sceneSwapIn.SetActive(true);
        instance = this;
    }

    void Start()
    {
        clockRunning = true;
        isOperationable = false;
        getNumbers();
        answerRight = 0;
        if (sceneSwapIn != null)
        {
            Invoke("deleteSwapIn", 0.12f);
        }

        // The level just read equals the one setStatusBar reads, and afterAnswer is 0, so this
        // call only draws the bar.
        lvl = PlayerPrefs.GetFloat("CurrentLevel");
        setStatusBar(lvl, 0);
    }

    private void deleteSwapIn()
    {
        sceneSwapIn.SetActive(false);
    }

    void Update()
    {
        // Under half a second, which ToString("0") shows as 0, resets the clock, counts a miss and
        // draws a new question. The return skips this frame's decrement, and playWrongSound may
        // already have drawn one on a second miss.
        if (maxTime < 0.5)
        {
            maxTime = 30f;
            timerText.color = Color.blue;
            playWrongSound();
            getNumbers();
            return;
        }
        else
        {
            if (maxTime != 0 && clockRunning)
            {
                maxTime -= Time.deltaTime;
            }

        }

        // The timer turns red once the display would read 9 or less; resets set it back to blue.
        if (maxTime < 9.5)
        {
            timerText.color = Color.red;
        }

        timerText.text = maxTime.ToString("0");
    }

    /// <summary>
    /// Builds one question. Range(1, 99) excludes 99, so both numbers lie in 1 to 98, and the
    /// operator code lies in 1 to 4 and selects the matching icon.
    /// </summary>
    void getNumbers()
    {
        wrongRight = 0;
        int selectedOperator = UnityEngine.Random.Range(1, 5);
        n1 = UnityEngine.Random.Range(1, 99);
        n2 = UnityEngine.Random.Range(1, 99);

        if (selectedOperator == 1)
        {
            // Each pass draws a fresh pair at the top and keeps it only once n2 exceeds n1. The
            // answer is the gap, so n1 plus answer equals n2; for example, 12 and 40 give 28.
            isOperationable = false;
            while (!isOperationable)
            {
                n1 = UnityEngine.Random.Range(1, 99);
                n2 = UnityEngine.Random.Range(1, 99);
                if (n2 <= n1)
                {
                    n1 = UnityEngine.Random.Range(1, 99);
                    n2 = UnityEngine.Random.Range(1, 99);
                }
                else
                {
                    isOperationable = true;
                }
            }
            answer = n2 - n1;
        }
        if (selectedOperator == 2)
        {

            // Redraw until n1 exceeds n2, giving a difference from 1 to 97; for example, 63 and 25
            // give 38.
            isOperationable = false;
            n1 = UnityEngine.Random.Range(1, 99);
            n2 = UnityEngine.Random.Range(1, 99);
            while (!isOperationable)
            {
                if (n1 <= n2)
                {
                    n1 = UnityEngine.Random.Range(1, 99);
                    n2 = UnityEngine.Random.Range(1, 99);
                }
                else
                {
                    isOperationable = true;
                }
            }
            answer = n1 - n2;
        }
        if (selectedOperator == 3)
        {
            // n2 must be a multiple of n1 and differ from it, so the quotient is at least 2; for
            // example, 7 and 84 give 12, while 1 and 98 give the largest value, 98.
            isOperationable = false;
            n1 = UnityEngine.Random.Range(1, 99);
            n2 = UnityEngine.Random.Range(1, 99);
            while (!isOperationable)
            {
                if (n2 % n1 != 0)
                {
                    n1 = UnityEngine.Random.Range(1, 99);
                    n2 = UnityEngine.Random.Range(1, 99);
                }
                else if (n1 == n2)
                {
                    n1 = UnityEngine.Random.Range(1, 99);
                    n2 = UnityEngine.Random.Range(1, 99);
                }
                else
                {
                    isOperationable = true;
                }
            }
            answer = n2 / n1;
        }
        if (selectedOperator == 4)
        {
            // Mirror of the previous rule with the roles swapped: n1 must be a multiple of n2 and
            // differ from it; for example, 96 and 8 give 12.
            isOperationable = false;
            n1 = UnityEngine.Random.Range(1, 99);
            n2 = UnityEngine.Random.Range(1, 99);
            while (!isOperationable)
            {
                if (n1 % n2 != 0)
                {
                    n1 = UnityEngine.Random.Range(1, 99);
                    n2 = UnityEngine.Random.Range(1, 99);
                }
                else if (n1 == n2)
                {
                    n1 = UnityEngine.Random.Range(1, 99);
                    n2 = UnityEngine.Random.Range(1, 99);
                }
                else
                {
                    isOperationable = true;
                }
            }
            answer = n1 / n2;
        }

        Debug.Log(n1 + "  " + n2);
        // Digit images are set before getAnswers, which also restarts the clock and clears the
        // overlays.
        setImages();
        opIconImg.sprite = operatorIcon[selectedOperator];
        getAnswers(answer);
    }

    /// <summary>
    /// Numbers below 10 use one image. Larger ones, at most 98, have exactly two characters, and
    /// each is parsed back to a digit to pick its sprite; for example, 47 uses numberIcons[4] and
    /// numberIcons[7].
    /// </summary>
    void setImages()
    {
        if (n1 < 10)
        {
            nb1Obj.SetActive(true);
            numberSetA.SetActive(false);
            number1.sprite = numberIcons[n1];
        }
        else
        {
            nb1Obj.SetActive(false);
            numberSetA.SetActive(true);
            char n11 = n1.ToString()[0];
            char n12 = n1.ToString()[1];
            numbersA[0].sprite = numberIcons[Int32.Parse(n11.ToString())];
            numbersA[1].sprite = numberIcons[Int32.Parse(n12.ToString())];
        }

        if (n2 < 10)
        {
            nb2Obj.SetActive(true);
            numberSetB.SetActive(false);
            number2.sprite = numberIcons[n2];
        }
        else
        {
            nb2Obj.SetActive(false);
            numberSetB.SetActive(true);
            char n21 = n2.ToString()[0];
            char n22 = n2.ToString()[1];
            numbersB[0].sprite = numberIcons[Int32.Parse(n21.ToString())];
            numbersB[1].sprite = numberIcons[Int32.Parse(n22.ToString())];
        }
    }

    IEnumerator goToScene(string sceneName)
    {
        // The short wait lets the swap-out overlay appear before the scene is replaced.
        yield return new WaitForSeconds(0.12f);
        SceneManager.LoadScene(sceneName);
    }

    public void selectLevelButton()
    {
        // WaitForSeconds uses scaled time, so the time scale is restored to 1 before the coroutine
        // starts, or the load would never run while time is stopped.
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(SoundController.instance.clickSound, Vector3.zero, SoundController.instance.soundValue);
        sceneSwapOut.SetActive(true);
        StartCoroutine(goToScene("SelectLevel"));
    }

    /// <summary>
    /// Same exit path as selectLevelButton, but it loads the scene named main.
    /// </summary>
    public void mainManuButton()
    {
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(SoundController.instance.clickSound, Vector3.zero, SoundController.instance.soundValue);
        sceneSwapOut.SetActive(true);
        StartCoroutine(goToScene("main"));
    }

    /// <summary>
    /// Builds four distinct values: the correct one plus three distractors whose spread widens with
    /// the result, then shuffles them into the slots. ArrayList.Contains compares boxed ints by
    /// value, so repeats are retried. Results here reach 98, so the top branch can produce values
    /// up to 127.
    /// </summary>
    void getAnswers(int correct)
    {
        // For 1 nothing above 1 exists below it, so three distractors go above, between 2 and 6.
        if (correct == 1)
        {
            answers.Add(correct);
            for (int i = 0; i < 3; i++)
            {
                int rnd = UnityEngine.Random.Range(1, 6);
                if (!answers.Contains(correct + rnd))
                {
                    answers.Add(correct + rnd);
                }
                else
                {
                    i--;
                }
            }
        }
        // For 2 to 30, one distractor lies 1 to 5 below and stays above 1, and two lie 1 to 8
        // above. For 2 no lower value fits, so three go above.
        if (correct != 1 && correct <= 30)
        {
            answers.Add(correct);
            bool check = true;
            bool plus = true;
            if (correct - 1 == 1)
            {
                plus = true;
            }
            else
            {
                // The loop terminates because correct minus 1 is free and above 1 whenever correct
                // is at least 3.
                while (check)
                {
                    int rnd = UnityEngine.Random.Range(1, 6);
                    if (!answers.Contains(correct - rnd) && correct - rnd > 1)
                    {
                        answers.Add(correct - rnd);
                        check = false;
                    }
                }
                plus = false;
            }


            if (plus)
            {
                for (int i = 0; i < 3; i++)
                {
                    int rnd = UnityEngine.Random.Range(1, 9);
                    if (!answers.Contains(correct + rnd))
                    {
                        answers.Add(correct + rnd);
                    }
                    else
                    {
                        i--;
                    }
                }
            }
            else
            {
                for (int i = 0; i < 2; i++)
                {
                    int rnd = UnityEngine.Random.Range(1, 9);
                    if (!answers.Contains(correct + rnd))
                    {
                        answers.Add(correct + rnd);
                    }
                    else
                    {
                        i--;
                    }
                }
            }
        }
        // For 31 to 60, one distractor lies 1 to 14 below and two lie 1 to 19 above; for example,
        // 45 might give 38, 47 and 60.
        if (correct > 30 && correct <= 60)
        {
            answers.Add(correct);
            bool check = true;
            while (check)
            {
                int rnd = UnityEngine.Random.Range(1, 15);
                if (!answers.Contains(correct - rnd) && correct - rnd > 1)
                {
                    answers.Add(correct - rnd);
                    check = false;
                }
            }
            for (int i = 0; i < 2; i++)
            {
                int rnd = UnityEngine.Random.Range(1, 20);
                if (!answers.Contains(correct + rnd))
                {
                    answers.Add(correct + rnd);
                }
                else
                {
                    i--;
                }
            }
        }
        // Above 60, one distractor lies 1 to 24 below and two lie 1 to 29 above.
        if (correct > 60)
        {
            answers.Add(correct);
            bool check = true;
            while (check)
            {
                int rnd = UnityEngine.Random.Range(1, 25);
                if (!answers.Contains(correct - rnd) && correct - rnd > 1)
                {
                    answers.Add(correct - rnd);
                    check = false;
                }
            }
            for (int i = 0; i < 2; i++)
            {
                int rnd = UnityEngine.Random.Range(1, 30);
                if (!answers.Contains(correct + rnd))
                {
                    answers.Add(correct + rnd);
                }
                else
                {
                    i--;
                }
            }
        }

        // Copied in insertion order, so ans[0] holds the correct result before placement.
        int[] ans = new int[4];
        int z = 0;
        foreach (int a in answers)
        {
            ans[z] = a;
            z++;
        }

        // Slot indices are drawn until an unused one comes up, so each value gets a distinct slot
        // and the correct one can land anywhere.
        ArrayList placeControl = new ArrayList();
        int rnmbr = 0;
        int b = 0;
        while (b < 4)
        {
            rnmbr = UnityEngine.Random.Range(0, 4);
            if (!placeControl.Contains(rnmbr))
            {
                answerTexts[rnmbr].text = ans[b].ToString();
                placeControl.Add(rnmbr);
                b++;
            }
        }
        // Restarts the clock that a correct answer froze and hides the overlays that setStatusBar
        // showed.
        clockRunning = true;
        correctAnim.SetActive(false);
        blackPanel.SetActive(false);
        // Turning the icon off and on re-enables it, so whatever it runs on enable starts again
        // for each question.
        questionIcon.SetActive(false);
        questionIcon.SetActive(true);
        placeControl.Clear();
        answers.Clear();
        Debug.Log(correct);
    }

    /// <summary>
    /// Handles a correct pick: grants xp by remaining time, resets the clock, records the hit and
    /// hands off to setStatusBar.
    /// </summary>
    void playCorrectSound()
    {
        xpAnim.SetActive(false);
        xp = 0;
        // Under 15 seconds left grants 20 to 29 xp, otherwise 40 to 49, since the int Range
        // excludes its upper bound.
        if (maxTime < 15)
        {
            xp = UnityEngine.Random.Range(20, 30);
        }
        else
        {
            xp = UnityEngine.Random.Range(40, 50);
        }
        maxTime = 30;
        timerText.color = Color.blue;
        xpText.text = "+ " + xp.ToString() + " xp !";
        xpAnim.SetActive(true);
        // Read before addXp so that a level change made there shows up as a difference in
        // setStatusBar.
        lvl = PlayerPrefs.GetFloat("CurrentLevel");
        LevelSystem.instance.addXp(xp);

        PlayerPrefs.SetInt("BlankCorrect", PlayerPrefs.GetInt("BlankCorrect") + 1);
        setStatusBar(lvl, 1);
        // lvlUp was just set by setStatusBar if the level changed, selecting the level-up sound.
        if (!lvlUp)
        {
            AudioSource.PlayClipAtPoint(SoundController.instance.correctSound, Vector3.zero, SoundController.instance.soundValue);
        }
        else
        {
            AudioSource.PlayClipAtPoint(SoundController.instance.levelUpSound, Vector3.zero, SoundController.instance.soundValue);
            lvlUp = false;
        }
    }

    void playWrongSound()
    {
        // Running total of misses in PlayerPrefs, timeouts included.
        PlayerPrefs.SetInt("BlankWrong", PlayerPrefs.GetInt("BlankWrong") + 1);
        AudioSource.PlayClipAtPoint(SoundController.instance.wrongSound, Vector3.zero, SoundController.instance.soundValue);
        wrongRightCheck();
    }

    void wrongRightCheck()
    {
        // On the second miss a new question replaces the current one; getNumbers also zeroes the
        // counter.
        wrongRight++;
        if (wrongRight == 2)
        {
            getNumbers();
            wrongRight = 0;
        }
    }

    /// <summary>
    /// Redraws the xp bar from values stored in PlayerPrefs and compares the stored level with lvl.
    /// A changed level opens the level-up panel and leaves the next question to lvlCloseButton. An
    /// unchanged level after a correct answer (afterAnswer 1) shows the correct animation and
    /// schedules getNumbers.
    /// </summary>
    private void setStatusBar(float lvl, int afterAnswer)
    {
        neededXp = PlayerPrefs.GetFloat("NeededXp");
        tokenXp = PlayerPrefs.GetFloat("TokenXp");
        level = PlayerPrefs.GetFloat("CurrentLevel");

        xpStatusText.text = tokenXp.ToString("0") + " / " + neededXp.ToString();
        levelText.text = " - Level " + level.ToString() + " - ";
        // The bar width is the xp fraction; for example, 30 of 120 gives an x scale of 0.25.
        xpStatusBar.transform.localScale = new Vector3(tokenXp / neededXp, 1, 1);
        if (lvl != level)
        {
            blackPanel.SetActive(true);
            lvlUpGroup.SetActive(true);
            lvlUp = true;
            lvlUpBg = false;
            lvlText.text = level.ToString();
        }
        else
        {
            if (afterAnswer == 1)
            {
                correctAnim.SetActive(true);
                blackPanel.SetActive(true);
                // getAnswers, reached through getNumbers, hides correctAnim and blackPanel again.
                Invoke("getNumbers", newQuestionDelayTime);
            }
        }
    }

    /// <summary>
    /// Closes the level-up panel and builds the next question shortly after, resuming the flow that
    /// setStatusBar paused.
    /// </summary>
    public void lvlCloseButton()
    {
        lvlUpGroup.SetActive(false);
        blackPanel.SetActive(false);
        Invoke("getNumbers", 0.1f);
    }

    private bool lvlUpBg = true;

    /// <summary>
    /// Handler for slot 0; answerB to answerD differ only in the index. Slot text is always an
    /// integer written by getAnswers, so Int32.Parse succeeds.
    /// </summary>
    public void answerA()
    {
        if (Int32.Parse(answerTexts[0].text) == answer)
        {
            playCorrectSound();
            // The timer stays frozen until the next question sets clockRunning again.
            clockRunning = false;
        }
        else
        {
            playWrongSound();
        }
    }

    public void answerB()
    {
        if (Int32.Parse(answerTexts[1].text) == answer)
        {
            playCorrectSound();
            clockRunning = false;
        }
        else
        {
            playWrongSound();
        }
    }

    public void answerC()
    {
        if (Int32.Parse(answerTexts[2].text) == answer)
        {
            playCorrectSound();
            clockRunning = false;
        }
        else
        {
            playWrongSound();
        }
    }

    public void answerD()
    {
        if (Int32.Parse(answerTexts[3].text) == answer)
        {
            playCorrectSound();
            clockRunning = false;
        }
        else
        {
            playWrongSound();
        }
    }
}
