/*
 * Runs a timed single-digit arithmetic quiz. Each question picks an operator and two numbers from
 * 1 to 9, shows them as sprites and places the correct result among four shuffled answer buttons.
 * Update counts maxTime down and treats a timeout as a wrong answer followed by a new question. A
 * correct pick adds xp through LevelSystem, then re-reads level and xp from PlayerPrefs to redraw
 * the bar and either open the level-up panel or schedule the next question. Two wrong picks on one
 * question also replace it, and every new question resets that count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
public class QuizCreator : MonoBehaviour
{
    /// <summary>
    /// Public static handle assigned in Awake; a later Awake of another instance overwrites it.
    /// </summary>
    public static QuizCreator instance;
    [SerializeField]
    private Image number1, number2, opIconImg;
    [SerializeField]
    private Sprite[] operatorIcon;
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
    [SerializeField]
    private float maxTime;
    [SerializeField]
    private GameObject sceneSwapIn;
    [SerializeField]
    private GameObject sceneSwapOut;
    [SerializeField]
    private GameObject gameOverPanel;
    [SerializeField]
    private GameObject showVideoButton;
    [SerializeField]
    private int interMaxCount, award;
    private int leftHeart, interCount;
    private int n1, n2;
    private int result;
    private bool isOperationable;
    /// <summary>
    /// Correct result of the current question, compared with the parsed button text in answerA to
    /// answerD.
    /// </summary>
    private int answer;
    /// <summary>
    /// Scratch list shared by every getAnswers call; it is emptied at the end of each call, or the
    /// next call would exceed the four-slot copy array.
    /// </summary>
    private ArrayList answers = new ArrayList();
    private bool clockRunning;
    public string zoneId;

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
    /// Set by setStatusBar on a level change and cleared by playCorrectSound once it has picked the
    /// level-up sound.
    /// </summary>
    private bool lvlUp;
    [SerializeField]
    private GameObject lvlUpGroup;
    [SerializeField]
    private Text lvlText;
    private bool lvlUpBg = true;

    /// <summary>
    /// Wrong picks on the current question; reaching 2 replaces the question.
    /// </summary>
    private int wrongRight;

    private void Awake()
    {
        // The swap-in overlay is shown at once, and Start hides it again 0.12 seconds later.
        sceneSwapIn.SetActive(true);
        instance = this;
    }
    void Start()
    {
        clockRunning = true;
        isOperationable = false;
        getNumbers();
        if(sceneSwapIn != null)
        {
            Invoke("deleteSwapIn", 0.12f);
        }

        // Passing the level that was just read makes it equal to the value setStatusBar reads, and
        // afterAnswer 0 skips the correct animation, so this call only draws the bar.
        lvl = PlayerPrefs.GetFloat("CurrentLevel");
        setStatusBar(lvl, 0);
    }

    private void deleteSwapIn()
    {
        sceneSwapIn.SetActive(false);
    }

    void Update()
    {
        // Below half a second, which ToString("0") already shows as 0, the clock resets to 30, the
        // miss is counted and a fresh question is drawn. The return skips this frame's decrement.
        // playWrongSound may itself draw a question if this was the second miss.
        if(maxTime < 0.5)
        {
            maxTime = 30f;
            timerText.color = Color.blue;
            playWrongSound();
            getNumbers();
            return;
        }
        else
        {
            // clockRunning is true while a question is open and false after a correct answer, so
            // the clock freezes during the correct animation.
            if(maxTime != 0 && clockRunning)
            {
                maxTime -= Time.deltaTime;
            }
            
        }

        // The display turns red once it would read 9 or less. Only a timeout or a correct answer
        // sets it back to blue.
        if(maxTime < 9.5)
        {
            timerText.color = Color.red;
        }

        // Format "0" rounds to whole seconds, so 12.6 shows as 13.
        timerText.text = maxTime.ToString("0");
    }

    public void selectLevelButton()
    {
        // WaitForSeconds in goToScene runs on scaled time, so the time scale is set to 1 first;
        // with time stopped, the scene load would never be reached.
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
    /// Builds one question. Going by the arithmetic in each branch, code 1 adds, 2 subtracts, 3
    /// multiplies and 4 divides. Range excludes its upper bound, so codes run 1 to 4 and numbers 1
    /// to 9.
    /// </summary>
    void getNumbers()
    {
        wrongRight = 0;
        int selectedOperator = UnityEngine.Random.Range(1, 5);
        n1 = UnityEngine.Random.Range(1, 10);
        n2 = UnityEngine.Random.Range(1, 10);

        if (selectedOperator == 1)
        {
            answer = n1 + n2;
        }
        if (selectedOperator == 2)
        {

            // Redraw until n1 exceeds n2 so the difference is at least 1. For example, 4 and 7 are
            // redrawn, while 7 and 4 give 3; results stay between 1 and 8.
            isOperationable = false;
            n1 = UnityEngine.Random.Range(1, 10);
            n2 = UnityEngine.Random.Range(1, 10);
            while (!isOperationable)
            {
                if (n1 - n2 <= 0)
                {
                    n1 = UnityEngine.Random.Range(1, 10);
                    n2 = UnityEngine.Random.Range(1, 10);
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
            answer = n1 * n2;
        }
        if (selectedOperator == 4)
        {
            // Redraw until n2 divides n1 exactly. For example, 8 and 3 are redrawn, while 8 and 4
            // give 2; pairs such as 5 and 5 also pass, giving 1.
            isOperationable = false;
            n1 = UnityEngine.Random.Range(1, 10);
            n2 = UnityEngine.Random.Range(1, 10);
            while (!isOperationable)
            {
                if (n1 % n2 != 0)
                {
                    n1 = UnityEngine.Random.Range(1, 10);
                    n2 = UnityEngine.Random.Range(1, 10);
                }
                else
                {
                    isOperationable = true;
                }
            }
            answer = n1 / n2;
        }

        // Sprites are chosen by value, so each image shows the digit the answer was computed from.
        number1.sprite = numberIcons[n1];
        number2.sprite = numberIcons[n2];
        opIconImg.sprite = operatorIcon[selectedOperator];
        // getAnswers also restarts the clock and hides the overlays, so every route to a new
        // question passes through it.
        getAnswers(answer);
        Debug.Log(answer);
    }

    IEnumerator goToScene(string sceneName)
    {
        // The short wait lets the swap-out overlay appear before the scene is replaced.
        yield return new WaitForSeconds(0.12f);
        SceneManager.LoadScene(sceneName);
    }

    public void RandomNumb()
    {
        // Goes to SelectLevel like selectLevelButton, but without the click sound or the time
        // scale reset.
        sceneSwapOut.SetActive(true);
        StartCoroutine(goToScene("SelectLevel"));
    }

    /// <summary>
    /// Puts the correct result and three distinct distractors into the four slots, with spreads
    /// that widen as the result grows, then shuffles them. Every branch adds exactly four values.
    /// ArrayList.Contains compares boxed ints by value, so a repeat is caught and the loop retries
    /// it.
    /// </summary>
    void getAnswers(int correct)
    {
        // For 1 there is no value below it that is greater than 1, so all three distractors lie
        // above it, between 2 and 6.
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
        // For 2 to 30, one distractor lies 1 to 5 below (and must stay above 1) and two lie 1 to 8
        // above; for example, 7 might give 4, 9 and 13. For 2 nothing fits below, so all three go
        // above.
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
                // The loop ends because correct minus 1 is a free candidate above 1 whenever
                // correct is at least 3.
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
        // For 31 to 60, one distractor lies 1 to 14 below and two lie 1 to 19 above.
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
        // Above 60, reached only by products up to 81, one distractor lies 1 to 24 below and two
        // lie 1 to 29 above.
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

        // The values are copied in insertion order, so ans[0] holds the correct result before the
        // shuffle.
        int[] ans = new int[4];
        int z = 0;
        foreach (int a in answers)
        {
            ans[z] = a;
            z++;
        }

        // Slot indices are drawn until an unused one comes up, so each value lands in a distinct
        // slot and the correct answer can sit in any of the four.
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
        // Restarts the clock that a correct answer froze and clears the overlays that setStatusBar
        // showed.
        clockRunning = true;
        correctAnim.SetActive(false);
        blackPanel.SetActive(false);
        // Turning the icon off and on re-enables it, so whatever it runs on enable starts over for
        // each question.
        questionIcon.SetActive(false);
        questionIcon.SetActive(true);
        placeControl.Clear();
        answers.Clear();
    }

    /// <summary>
    /// Disabling xpAnim here and re-enabling it below restarts it for back-to-back correct answers.
    /// </summary>
    void playCorrectSound()
    {
        xpAnim.SetActive(false);
        // Under 15 seconds left grants 5 to 9 xp, otherwise 10 to 19, since the int Range excludes
        // its upper bound.
        if (maxTime < 15)
        {
            xp = UnityEngine.Random.Range(5, 10);
        }
        else
        {
            xp = UnityEngine.Random.Range(10, 20);
        }
        maxTime = 30;
        timerText.color = Color.blue;
        xpText.text = "+ " + xp.ToString() + " xp !";
        xpAnim.SetActive(true);
        // The level must be read before addXp so that a change made there shows up as a difference
        // in setStatusBar.
        lvl = PlayerPrefs.GetFloat("CurrentLevel");
        LevelSystem.instance.addXp(xp);

        PlayerPrefs.SetInt("EasyCorrect", PlayerPrefs.GetInt("EasyCorrect") + 1);
        setStatusBar(lvl, 1);
        // lvlUp has just been set by setStatusBar if the level changed, which picks the level-up
        // sound over the normal one.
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

    /// <summary>
    /// Redraws the xp bar from stored values and shows the level-up panel when the level differs
    /// from lvl; afterAnswer equal to 1 means this follows a correct answer.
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
        // On a level change no next question is scheduled; it waits for lvlCloseButton.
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
            if(afterAnswer == 1)
            {
                correctAnim.SetActive(true);
                blackPanel.SetActive(true);
                // getAnswers, reached through getNumbers, later hides correctAnim and blackPanel
                // again.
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

    void playWrongSound()
    {
        // Running total of misses in PlayerPrefs, timeouts included.
        PlayerPrefs.SetInt("EasyWrong", PlayerPrefs.GetInt("EasyWrong") + 1);
        AudioSource.PlayClipAtPoint(SoundController.instance.wrongSound, Vector3.zero, SoundController.instance.soundValue);
        wrongRightCheck();
    }

    void wrongRightCheck()
    {
        wrongRight++;
        // On the second miss a new question replaces the current one; getNumbers also zeroes the
        // counter.
        if(wrongRight == 2)
        {
            getNumbers();
            wrongRight = 0;
        }
    }

    /// <summary>
    /// Handler for slot 0; answerB to answerD differ only in the slot index. getAnswers writes
    /// plain integers into the slots, so Int32.Parse succeeds.
    /// </summary>
    public void answerA()
    {
        if (Int32.Parse(answerTexts[0].text) == answer)
        {
            playCorrectSound();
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
