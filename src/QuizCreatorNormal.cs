/*
 * Runs one timed arithmetic quiz scene: getNumbers picks an operator and two operands, setImages
 * draws the operands as digit sprites, and getAnswers puts the correct result and three
 * distractors on the four answer buttons in random order. Update counts maxTime down while
 * clockRunning is true, and a timeout counts as a wrong answer followed by a new question. The
 * answerA to answerD handlers compare a button's text with the stored answer. Outside the
 * practiceMode scene, a correct answer grants XP through LevelSystem and updates PlayerPrefs
 * counters and the XP bar. The next question then comes from a delayed Invoke or, after a
 * level-up, from lvlCloseButton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QuizCreatorNormal : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the quiz object that awoke last.
    /// </summary>
    public static QuizCreatorNormal instance;

    [SerializeField]
    private Image number1;
    [SerializeField]
    private GameObject nb1Obj;
    [SerializeField]
    private Image number2;
    [SerializeField]
    private GameObject nb2Obj;
    [SerializeField]
    private GameObject numberSetA;
    [SerializeField]
    private Image[] numbersA;
    [SerializeField]
    private GameObject numberSetB;
    [SerializeField]
    private Image[] numbersB;
    [SerializeField]
    private Image opIconImg;
    [SerializeField]
    private Sprite[] operatorIcon;
    [SerializeField]
    private Sprite[] numberIcons;
    [SerializeField]
    private Text [] answerTexts;
    [SerializeField]
    private GameObject correctAnim;
    [SerializeField]
    private GameObject blackPanel;
    [SerializeField]
    private GameObject questionIcon;
    [SerializeField]
    private Text timerText;
    /// <summary>
    /// Seconds between a correct answer and the next question, used by the delayed Invoke of
    /// getNumbers.
    /// </summary>
    [SerializeField]
    private float newQuestionDelayTime;
    /// <summary>
    /// Seconds left for the current question. The inspector value applies only until the first
    /// correct answer or timeout, and both of those reset it to 30.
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
    [SerializeField]
    private GameObject gameOverPanel;
    [SerializeField]
    private GameObject showVideoButton;
    
    private int leftHeart;
    private int interCount;
    private int n1;
    private int n2;
    private int result;
    /// <summary>
    /// Exit flag shared by the operand retry loops in getNumbers.
    /// </summary>
    private bool isOperationable;
    /// <summary>
    /// Correct result of the current question, compared with the button text by answerA to answerD.
    /// </summary>
    private int answer;
    /// <summary>
    /// While false, Update stops the countdown; getAnswers sets it true for each new question.
    /// </summary>
    private bool clockRunning;
    private Scene scene;
    public string zoneId;
    /// <summary>
    /// Level read just before XP is added, so setStatusBar can tell whether the level changed.
    /// </summary>
    private float lvl;

    //XP 
    [SerializeField] private GameObject xpAnim;
    [SerializeField] private GameObject xpStatusBar;
    private float tokenXp;

    private float neededXp;
    private float leftXp;

    private float level;
    private float xp;

    [SerializeField] private Text xpStatusText;
    [SerializeField] private Text levelText;
    [SerializeField] private Text xpText;
    /// <summary>
    /// Set by setStatusBar; playCorrectSound uses it to choose between the correct sound and the
    /// level-up sound.
    /// </summary>
    private bool lvlUp;
    private bool lvlUpBg = true;
    [SerializeField] private GameObject lvlUpGroup;
    [SerializeField] private Text lvlText;

    /// <summary>
    /// Wrong presses on the current question; getNumbers resets it, and a second wrong press skips
    /// to a new question.
    /// </summary>
    private int wrongRight;

    /// <summary>
    /// Scratch list of the four choices; getAnswers empties it at the end, so each call starts from
    /// empty.
    /// </summary>
    ArrayList answers = new ArrayList();
    // Start is called before the first frame update
    void Start()
    {
        clockRunning = true;
        leftHeart = 10;
        isOperationable = false;
        // The first question is built at once, and its countdown starts from the inspector value
        // of maxTime.
        getNumbers();

        if (sceneSwapIn != null)
        {
            // Hides the entry transition after 0.12 s, the same delay goToScene waits before
            // loading a scene.
            Invoke("deleteSwapIn", 0.12f);
        }

        // scene was captured in Awake, which Unity runs before Start, so this check is valid here.
        if (scene.name != "practiceMode")
        {
            lvl = PlayerPrefs.GetFloat("CurrentLevel");
            // Passing 0 only redraws the bar; the stored level equals lvl here, so no level-up
            // panel opens.
            setStatusBar(lvl,0);
        }

    }

    private void deleteSwapIn()
    {
        sceneSwapIn.SetActive(false);
    }

    void Awake()
    {
        sceneSwapIn.SetActive(true);
        scene = SceneManager.GetActiveScene();

        

        instance = this;
    }

    void Update()
    {
        
        
        // Timeout: counts as a wrong answer, including its PlayerPrefs counter outside practice,
        // and moves to a new question with a fresh 30-second clock; returning skips this frame's
        // decrement.
        if (maxTime < 0.5)
        {
            maxTime = 30;
            timerText.color = Color.blue;
            playWrongSound();
            getNumbers();
            return;
        }


        // A correct answer sets clockRunning false, pausing the clock until getAnswers restarts
        // it.
        if (maxTime != 0 && clockRunning)
        {
            maxTime -= Time.deltaTime;
        }


        // The "0" format rounds, so values under 9.5 display as 9 or less, and the text turns red
        // once single digits show.
        if (maxTime<9.5)
        {
            
            timerText.color = Color.red;
        }

        // Rounded to whole seconds, e.g. 12.6 shows as 13.
        timerText.text = maxTime.ToString("0");

        
    }

    public void selectLevelButton()
    {
        // Restores normal time scale, because goToScene waits with scaled-time WaitForSeconds and
        // would stall at a time scale of 0.
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(SoundController.instance.clickSound, Vector3.zero, SoundController.instance.soundValue);
        sceneSwapOut.SetActive(true);
        StartCoroutine(goToScene("SelectLevel"));
        
    }

    public void mainManuButton()
    {
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(SoundController.instance.clickSound, Vector3.zero, SoundController.instance.soundValue);
        sceneSwapOut.SetActive(true);
        StartCoroutine(goToScene("main"));
        
    }

    [SerializeField]
    void getNumbers()
    {
        wrongRight = 0;
        int op;
        // Integer Range excludes the maximum, so op is 1 to 4: addition, subtraction,
        // multiplication or division.
        op = Random.Range(1, 5);

        if (scene.name == "practiceMode")
        {
            // In practiceMode, a ButtonEvents.mode of 1 to 4 fixes the operator; any other value
            // keeps the random op.
            int mode = ButtonEvents.mode;
            Debug.Log("Practice Mode : " + mode);

            switch (mode)
            {
                case 1:
                    op = 1;
                    break;

                case 2:
                    op = 2;
                    break;

                case 3:
                    op = 3;
                    break;

                case 4:
                    op = 4;
                    break;
            }
        }

        // Operands are 1 to 98, so they never exceed two digits, which setImages relies on.
        n1 = Random.Range(1, 99);
        n2 = Random.Range(1, 99);

        #region Addition

        if (op == 1)
        {
            answer = n1 + n2;
        }

        #endregion

        #region Substraction

        if (op == 2)
        {
            isOperationable = false;
            n1 = Random.Range(1, 99);
            n2 = Random.Range(1, 99);
            // Rerolls until n1 > n2, so the answer is at least 1; e.g. 40 and 55 are rejected,
            // while 55 and 40 give 15.
            while (isOperationable == false)
            {
                if (n1 - n2 <= 0)
                {
                    n1 = Random.Range(1, 99);
                    n2 = Random.Range(1, 99);
                }
                else
                {
                    isOperationable = true;
                }
            }

            answer = n1 - n2;
        }

        #endregion

        #region Multiply

        if (op == 3)
        {
            isOperationable = false;
            n1 = Random.Range(1, 99);
            n2 = Random.Range(1, 99);
            // Rerolls until the product is at most 1000, e.g. 30 × 40 = 1200 is rejected.
            while (isOperationable == false)
            {
                if (n1 * n2 > 1000)
                {
                    n1 = Random.Range(1, 99);
                    n2 = Random.Range(1, 99);
                }
                else
                {
                    isOperationable = true;
                }
            }

            answer = n1 * n2;
        }

        #endregion

        #region division

        if (op == 4)
        {
            isOperationable = false;
            n1 = Random.Range(1, 99);
            n2 = Random.Range(1, 99);
            // Rerolls until n2 divides n1 exactly, so the quotient is a whole number of at least
            // 1; e.g. 84 and 12 give 7.
            while (isOperationable == false)
            {
                if (n1 % n2 != 0)
                {
                    n1 = Random.Range(1, 99);
                    n2 = Random.Range(1, 99);
                }
                else
                {
                    isOperationable = true;
                }
            }

            answer = n1 / n2;
        }

        #endregion

        Debug.Log(n1 + "  " + n2);
        setImages();

        // op is 1 to 4, so operatorIcon is indexed from 1.
        opIconImg.sprite = operatorIcon[op];





        // Builds the choices and restarts the clock for this question.
        getAnswers(answer);

    }

    private void setImages()
    {
        // One-digit values use the single image; two-digit values are split into characters, e.g.
        // 47 shows numberIcons[4] then numberIcons[7].
        if (n1 < 10)
        {
            nb1Obj.SetActive(true);
            numberSetA.SetActive(false);
            number1.sprite = numberIcons[n1];
        }
        else
        {
            char a1;
            char a2;
            nb1Obj.SetActive(false);
            numberSetA.SetActive(true);
            a1 = n1.ToString()[0];
            a2 = n1.ToString()[1];
            numbersA[0].sprite = numberIcons[int.Parse(a1.ToString())];
            numbersA[1].sprite = numberIcons[int.Parse(a2.ToString())];
        }

        if (n2 < 10)
        {
            nb2Obj.SetActive(true);
            numberSetB.SetActive(false);
            number2.sprite = numberIcons[n2];
        }
        else
        {
            char b1;
            char b2;
            nb2Obj.SetActive(false);
            numberSetB.SetActive(true);
            b1 = n2.ToString()[0];
            b2 = n2.ToString()[1];
            numbersB[0].sprite = numberIcons[int.Parse(b1.ToString())];
            numbersB[1].sprite = numberIcons[int.Parse(b2.ToString())];
        }
    }

    IEnumerator goToScene(string sceneName)
    {

        // Short wait so the activated sceneSwapOut transition shows before the scene changes.
        yield return new WaitForSeconds(.12f);
        SceneManager.LoadScene(sceneName);

    }

    public void RandomNumb()
    {
        // Same transition to SelectLevel as selectLevelButton, but without the click sound or the
        // time scale reset.
        sceneSwapOut.SetActive(true);
        StartCoroutine(goToScene("SelectLevel"));
    }

    private void getAnswers(int correct)
    {

       
        //a b c d sırasıyla yazılıyor
        if (correct == 1)
        {
            // Result 1 gets three distinct distractors from 2 to 6, since Range(1, 6) adds 1 to 5;
            // a repeat undoes the step with i--.
            answers.Add(correct);
            for (int i = 0; i <3; i++)
            {
                int sayi = Random.Range(1, 6);
                if (answers.Contains((correct +sayi)) ==false)
                {
                    answers.Add(correct + sayi);
                }
                else
                {
                    i--;
                }
            }
        }

        // Results 2 to 30 get distractors within a few units of the answer.
        if (correct !=1 && correct <= 30)
        {
            answers.Add(correct);
            bool check = true;
            bool plus = true;
            // correct - 1 != 1 means correct is not 2. For 2 no smaller distractor above 1 exists,
            // and the search loop would never end, so it is skipped; e.g. for 3 only 2 qualifies.
            if (correct - 1 != 1)
            {
                while (check)
                {
                    int sayi = Random.Range(1, 6);
                    if (answers.Contains((correct - sayi)) == false && (correct - sayi)>1)
                    {
                        answers.Add(correct - sayi);
                        check = false;
                    }
                }
                plus = false;
            }

            // For 2, all three distractors lie above it, from 3 to 10, since Range(1, 9) adds 1 to
            // 8.
            if (plus)
            {
                for (int i = 0; i < 3; i++)
                {
                    int sayi = Random.Range(1, 9);
                    if (answers.Contains((correct + sayi)) == false)
                    {
                        answers.Add(correct + sayi);
                    }
                    else 
                    {
                        i--;
                    }
                }
            }
            else 
            {
                // With one smaller value already added, two larger ones complete the four choices.
                for (int i = 0; i < 2; i++)
                {
                    int sayi = Random.Range(1, 9);
                    if (answers.Contains((correct + sayi)) == false)
                    {
                        answers.Add(correct + sayi);
                    }
                    else
                    {
                        i--;
                    }
                }
            }
        }
        // Results 31 to 60 get one smaller distractor within 14 and two larger ones within 19.
        if (correct > 30 && correct <= 60)
        {
            answers.Add(correct);
            bool check = true;
            while (check)
            {
                int rand = Random.Range(1, 15);
                if (answers.Contains(correct - rand) == false && (correct - rand)>1)
                {
                    answers.Add(correct - rand);
                    check = false;
                }
            }

            for (int i = 0; i < 2; i++)
            {
                int sayi = Random.Range(1, 20);
                if (answers.Contains((correct + sayi)) == false)
                {
                    answers.Add(correct + sayi);
                }
                else
                {
                    i--;
                }
            }
        }

        // Results above 60 get one smaller distractor within 24 and two larger ones within 29,
        // e.g. 96 might get 80, 101 and 118.
        if (correct > 60)
        {
            answers.Add(correct);
            bool check = true;
            while (check)
            {
                int rand = Random.Range(1, 25);
                if (answers.Contains((correct - rand)) == false && (correct - rand) > 1)
                {
                    answers.Add(correct - rand);
                    check = false;
                }
            }

            for (int i = 0; i < 2; i++)
            {
                int sayi = Random.Range(1, 30);
                if (answers.Contains((correct + sayi)) == false)
                {
                    answers.Add(correct + sayi);
                }
                else
                {
                    i--;
                }
            }
        }

        // Each branch adds exactly four distinct values with the correct one first, so values[0]
        // is the answer.
        int[] values = new int[4];

        int j=0;
        foreach (var item in answers)
        {
            values[j] = (int)item;
            j++;
        }

        ArrayList orderChecker = new ArrayList();
        int z=0;
        int t = 0;

        // Shuffles by drawing random slots until each of the four is used once; values[t] goes to
        // slot z, so the correct answer lands on a random button.
        while (t<4)
        {
            z = Random.Range(0, 4);
            if (!orderChecker.Contains(z))
            {
                answerTexts[z].text = values[t].ToString();
                orderChecker.Add(z);
                t++;
            }
        }

        // Restarts the countdown and hides the correct-answer overlay from the previous question.
        clockRunning = true;
        correctAnim.SetActive(false);
        blackPanel.SetActive(false);
        // Toggling it off then on re-enables the question icon for each new question.
        questionIcon.SetActive(false);
        questionIcon.SetActive(true);
        orderChecker.Clear();
        // Clearing here keeps the next call's Contains checks and its four-slot copy valid.
        answers.Clear();
        
       

        Debug.Log(correct);
    }

    void playCorrectSound()
    {
        // Outside practiceMode, the next question is scheduled by setStatusBar or lvlCloseButton,
        // not here.
        if (scene.name != "practiceMode")
        {
            xpAnim.SetActive(false);
            xp = 0;
            // Faster answers earn more: with under 15 s left xp is 10 to 19, otherwise 20 to 29,
            // because integer Range excludes the maximum.
            if (maxTime <15)
            {
                xp = UnityEngine.Random.Range(10, 20);
            }
            else 
            {
                xp = UnityEngine.Random.Range(20, 30);
            }
            maxTime = 30;
            timerText.color = Color.blue;
            xpText.text = "+ " + xp.ToString() + " xp !";
            // Disabled then re-enabled so the XP popup shows again on each correct answer.
            xpAnim.SetActive(true);
            // Read before addXp so setStatusBar can compare the old level with the level stored
            // after the XP is added.
            lvl = PlayerPrefs.GetFloat("CurrentLevel");
            LevelSystem.instance.addXp(xp);
            PlayerPrefs.SetInt("NormalCorrect", PlayerPrefs.GetInt("NormalCorrect") + 1);
            setStatusBar(lvl,1);

            // setStatusBar has just set lvlUp, so the sound must be chosen after that call.
            if (lvlUp==false)
            {
                AudioSource.PlayClipAtPoint(SoundController.instance.correctSound, Vector3.zero, SoundController.instance.soundValue);
            }
            else
            {
                AudioSource.PlayClipAtPoint(SoundController.instance.levelUpSound, Vector3.zero, SoundController.instance.soundValue);
            }
            
        }
        else
        {
            AudioSource.PlayClipAtPoint(SoundController.instance.correctSound, Vector3.zero, SoundController.instance.soundValue);
            // Practice mode shows the overlay and schedules the next question itself, with no XP
            // or counters.
            maxTime = 30;
            timerText.color = Color.blue;
            correctAnim.SetActive(true);
            blackPanel.SetActive(true);

            Invoke("getNumbers", newQuestionDelayTime);
        }

    }

    /// <summary>
    /// Redraws the XP bar from PlayerPrefs. After a level change, the level-up panel waits for
    /// lvlCloseButton. Otherwise, when afterAnswer is 1, the next question follows after
    /// newQuestionDelayTime. Start passes 0, so nothing is scheduled from there.
    /// </summary>
    private void setStatusBar(float lvl,int afterAnswer)
    {
        neededXp = PlayerPrefs.GetFloat("NeededXp");
        tokenXp = PlayerPrefs.GetFloat("TokenXp");
        level = PlayerPrefs.GetFloat("CurrentLevel");

        
        

        xpStatusText.text = tokenXp.ToString("0")  + " / " + neededXp.ToString();
        levelText.text = " - Level " + level.ToString() + " - ";

        // Bar width is the filled fraction of the level, e.g. 45 of 100 xp gives an x scale of
        // 0.45.
        xpStatusBar.transform.localScale = new Vector3(tokenXp / neededXp, 1f, 1f);

        // lvl is the level before this answer, so a difference means addXp moved the player to
        // another level.
        if (lvl != level)
        {
            blackPanel.SetActive(true);
            // No question is scheduled here; the player must press lvlCloseButton to continue.
            lvlUpGroup.SetActive(true);

            lvlUp = true;
            lvlUpBg = false;

            lvlText.text = level.ToString();

            
        }
        else 
        {
            lvlUp = false;
            if (afterAnswer==1)
            {
                correctAnim.SetActive(true);
                blackPanel.SetActive(true);

                Invoke("getNumbers", newQuestionDelayTime);
            }
            
        }
    }

    public void lvlCloseButton()
    {
        lvlUpGroup.SetActive(false);
        blackPanel.SetActive(false);
        // The only route to the next question after a level-up.
        Invoke("getNumbers", .1f);
    }

    void playWrongSound()
    {
        // Outside practice, a wrong press or a timeout adds to NormalWrong and counts toward
        // skipping the question.
        if (scene.name != "practiceMode")
        {
            PlayerPrefs.SetInt("NormalWrong", PlayerPrefs.GetInt("NormalWrong") + 1);
            AudioSource.PlayClipAtPoint(SoundController.instance.wrongSound, Vector3.zero, SoundController.instance.soundValue);
            wrongRightCheck();
        }
        else
        {
            AudioSource.PlayClipAtPoint(SoundController.instance.wrongSound, Vector3.zero, SoundController.instance.soundValue);
        }
    }

    private void wrongRightCheck()
    {

        wrongRight = wrongRight + 1;
        // On the second wrong press on the same question, a new question is drawn, but maxTime
        // keeps counting rather than resetting to 30.
        if (wrongRight == 2)
        {
            getNumbers();
            wrongRight = 0;
        }
    }

    #region Answers

    public void answerA()
    {
        // int.Parse works because getAnswers writes only integer strings into answerTexts; button
        // A reads index 0, B index 1, C index 2 and D index 3.
        if (int.Parse(answerTexts[0].text) == answer)
        {
            playCorrectSound();
            // This runs after playCorrectSound. The next question comes via a delayed Invoke that
            // sets clockRunning back to true.
            clockRunning = false;
        }
        else
        {
            playWrongSound();
        }
    }

    public void answerB()
    {
        if (int.Parse(answerTexts[1].text) == answer)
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
        if (int.Parse(answerTexts[2].text) == answer)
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
        if (int.Parse(answerTexts[3].text) == answer)
        {
            playCorrectSound();
            clockRunning = false;
        }
        else
        {
            playWrongSound();
        }
    }
    #endregion
}
