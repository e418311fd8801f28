/*
 * Runs a timed arithmetic quiz in which each question joins three operands with two operators.
 * getNumbers draws operators and operands, redrawing until the result fits the rules, then calls
 * setImages to show the digits as sprites and getAnswers to place four shuffled choices and
 * restart the clock. An answer button either rewards xp through playCorrectSound and setStatusBar,
 * or counts a miss through playWrongSound and wrongRightCheck. The next question comes after a
 * delay, when the level-up panel is closed, after two misses, or when the countdown in Update runs
 * out. Progress, level and the correct and wrong counters are kept in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QuizCreatorExpert : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach this scene's quiz; if several copies exist, the last
    /// one to wake wins.
    /// </summary>
    public static QuizCreatorExpert instance;

    /// <summary>
    /// Each operand has a one-digit view (an Image inside its own object) and a two-digit number
    /// set; setImages shows exactly one of the pair per operand.
    /// </summary>
    [SerializeField] private Image number1;
    [SerializeField] private GameObject nb1Obj;
    [SerializeField] private Image number2;
    [SerializeField] private GameObject nb2Obj;
    [SerializeField] private Image number3;
    [SerializeField] private GameObject nb3Obj;

    [SerializeField] private GameObject numberSetA;
    [SerializeField] private Image[] numbersA;
    [SerializeField] private GameObject numberSetB;
    [SerializeField] private Image[] numbersB;
    [SerializeField] private GameObject numberSetC;
    [SerializeField] private Image[] numbersC;

    [SerializeField] private Image opIconImg;
    [SerializeField] private Image opIcon2Img;
    /// <summary>
    /// Indexed by operator code: 1 add, 2 subtract, 3 multiply, 4 divide, so the array needs at
    /// least five entries and this class never reads index 0.
    /// </summary>
    [SerializeField] private Sprite[] operatorIcon;
    /// <summary>
    /// Indexed by a single digit 0 to 9.
    /// </summary>
    [SerializeField] private Sprite[] numberIcons;
    /// <summary>
    /// The four choice slots; answerA to answerD read indices 0 to 3 back.
    /// </summary>
    [SerializeField] private Text[] answerTexts;

    [SerializeField] private GameObject correctAnim;
    [SerializeField] private GameObject blackPanel;
    [SerializeField] private GameObject questionIcon;

    [SerializeField] private Text timerText;

    /// <summary>
    /// Seconds between a correct answer and the next question when no level-up happens.
    /// </summary>
    [SerializeField] private float newQuestionDelayTime;
    /// <summary>
    /// Remaining seconds; the inspector value only times the first question, because every later
    /// reset sets it to 60.
    /// </summary>
    [SerializeField] private float maxTime;

    [SerializeField] private GameObject sceneSwapIn;
    [SerializeField] private GameObject sceneSwapOut;

    public string zoneId;

    [SerializeField] private int interMaxCount;
    [SerializeField] private int award;
    private int leftHeart;
    private int interCount;

    /// <summary>
    /// Scratch list of the four choices; it must be empty when getAnswers starts because its
    /// Contains checks rule out duplicates, and getAnswers clears it at the end.
    /// </summary>
    ArrayList answers = new ArrayList();

    /// <summary>
    /// Operands as shown left to right, each drawn from 1 to 98.
    /// </summary>
    private int n1;
    private int n2;
    private int n3;
    private int result;
    /// <summary>
    /// Shared flag for the rejection loops in getNumbers; each loop sets it false before it starts.
    /// </summary>
    private bool isOperationable;
    /// <summary>
    /// Correct result of the current question; the answer buttons compare against it.
    /// </summary>
    private int answer;
    private bool clockRunning;

    [SerializeField] private GameObject gameOverPanel;
    [SerializeField] private GameObject showVideoButton;

    [SerializeField] private GameObject xpAnim;
    [SerializeField] private GameObject xpStatusBar;

    /// <summary>
    /// Copies of stored progress that setStatusBar refreshes from PlayerPrefs.
    /// </summary>
    private float tokenXp;
    private float neededXp;
    private float leftXp;
    private float level;
    /// <summary>
    /// Reward of the latest correct answer.
    /// </summary>
    private float xp;
    [SerializeField] private Text xpStatusText;
    [SerializeField] private Text levelText;
    [SerializeField] private Text xpText;

    /// <summary>
    /// Level read before xp is added, so it can be compared with the level read afterwards.
    /// </summary>
    private float lvl;
    /// <summary>
    /// Misses on the current question.
    /// </summary>
    int wrongRight;
    /// <summary>
    /// lvlUp is set by setStatusBar when the level changed, then read and cleared by
    /// playCorrectSound to pick the sound.
    /// </summary>
    bool lvlUp, lvlUpBg = true;
    [SerializeField] private GameObject lvlUpGroup;
    [SerializeField] private Text lvlText;


    private void Awake()
    {
        // The swap-in overlay is turned on before the first frame so the scene opens covered;
        // Start hides it again.
        sceneSwapIn.SetActive(true);
        instance = this;
    }

    private void Start()
    {
        clockRunning = true;
        isOperationable = false;
        // The first question is drawn here; getAnswers sets clockRunning true again at its end.
        getNumbers();

        if(sceneSwapIn != null)
        {
            // Hides the overlay after 0.12 s, the same delay goToScene waits before loading.
            Invoke("deleteSwapIn", 0.12f);
        }


        // The starting level is read so the bar shows saved progress. Passing the same level with
        // afterAnswer = 0 shows no level-up and schedules nothing.
        lvl = PlayerPrefs.GetFloat("CurrentLevel");
        setStatusBar(lvl, 0);
    }

    void deleteSwapIn()
    {
        sceneSwapIn.SetActive(false);
    }

    /// <summary>
    /// The countdown runs only while clockRunning is true. getAnswers sets it true for each new
    /// question, and a correct answer sets it false so the clock holds during the reward animation.
    /// </summary>
    private void Update()
    {
        // Below 0.5 the "0" format already shows 0, so this is the timeout. It counts as a miss,
        // resets the clock and draws a new question, and the return skips the text update for this
        // frame.
        if(maxTime < 0.5f)
        {
            maxTime = 60;
            timerText.color = Color.blue;
            playWrongSound();
            getNumbers();
            return;
        }
        if (maxTime != 0 && clockRunning)
        {
            // Scaled time, so the countdown freezes while Time.timeScale is 0.
            maxTime -= Time.deltaTime;
        }
        // With the "0" format, values under 9.5 show as 9 or less. The red stays until a timeout
        // or a correct answer sets blue again.
        if (maxTime < 9.5f)
        {
            timerText.color = Color.red;
        }
        timerText.text = maxTime.ToString("0");
    }

    /// <summary>
    /// Draws operator codes from 1 to 4, since Unity's integer Random.Range excludes its upper
    /// bound, and operands from 1 to 98. Rejection loops redraw until subtraction stays positive,
    /// division is exact and products stay capped. The answer follows normal precedence:
    /// multiplication and division before addition and subtraction, otherwise left to right. It
    /// ends by showing the digits and operator sprites and building the choices.
    /// </summary>
    [SerializeField]
    void getNumbers()
    {
        // A new question starts with no misses.
        wrongRight = 0;
        int op1 = Random.Range(1, 5);
        int op2 = Random.Range(1, 5);
        // A multiplication in second place always gets an addition before it, and a subtraction
        // before a division becomes an addition.
        if (op2 == 3)
        {
            op1 = 1;
        }
        else if(op2 == 4 && op1 == 2)
        {
            op1 = 1;
        }
        // Each operand has at most two digits, which setImages relies on.
        n1 = Random.Range(1, 99);
        n2 = Random.Range(1, 99);
        n3 = Random.Range(1, 99);

        if (op1 < 3 && op2 < 3)
        {
            if (op1 == 1 && op2 == 1)//+ +
            {
                answer = n1 + n2 + n3;
            }
            // x = n1 + n2, then n3 is redrawn until x - n3 is at least 1. For example, 12 + 5
            // gives 17; n3 = 20 is rejected and n3 = 9 gives 8.
            if (op1 == 1 && op2 == 2)//+ -
            {
                int x = 0;
                n1 = Random.Range(1, 99);
                n2 = Random.Range(1, 99);
                x = n1 + n2;
                isOperationable = false;
                n3 = Random.Range(1, 99);
                while (!isOperationable)
                {

                    if (x - n3 <= 0)
                    {
                        n3 = Random.Range(1, 99);
                    }
                    else
                    {
                        isOperationable = true;
                    }
                }
                answer = x - n3;
            }
            // All three operands are redrawn together until n1 - n2 - n3 > 0. For example, 40 - 30
            // - 15 is rejected and 80 - 30 - 45 = 5 is kept.
            if (op1 == 2 && op2 == 2)//- -
            {
                isOperationable = false;
                n1 = Random.Range(1, 99);
                n2 = Random.Range(1, 99);
                n3 = Random.Range(1, 99);

                while (!isOperationable)
                {

                    if (n1 - n2 - n3 <= 0)
                    {
                        n1 = Random.Range(1, 99);
                        n2 = Random.Range(1, 99);
                        n3 = Random.Range(1, 99);
                    }
                    else
                    {
                        isOperationable = true;
                    }
                }
                answer = n1 - n2 - n3;
            }
            // n1 must exceed n2, and then any n3 is added.
            if (op1 == 2 && op2 == 1)//- +
            {
                isOperationable = false;
                int x = 0;
                n1 = Random.Range(1, 99);
                n2 = Random.Range(1, 99);

                while (!isOperationable)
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
                x = n1 - n2;
                isOperationable = false;
                n3 = Random.Range(1, 99);
                answer = x + n3;
            }
            setImages();
            opIconImg.sprite = operatorIcon[op1];
            opIcon2Img.sprite = operatorIcon[op2];
            getAnswers(answer);
        }//çarpma ve bölme
        else if (op1 > 2 && op2 > 2)
        {
            if (op1 == 3 && op2 == 3)//* *
            {
                isOperationable = false;
                n1 = Random.Range(1, 99);
                n2 = Random.Range(1, 99);
                n3 = Random.Range(1, 99);

                while (!isOperationable)
                {
                    if (n1 * n2 * n3 > 10000)
                    {
                        n1 = Random.Range(1, 99);
                        n2 = Random.Range(1, 99);
                        n3 = Random.Range(1, 99);
                    }
                    else
                    {
                        isOperationable = true;
                    }
                }
                answer = n1 * n2 * n3;
                Debug.Log(n1 + " * " + n2 + " * " + n3 + " = " + answer);
            }
            // The product n1 * n2 is capped at 5000, then n3 is redrawn until it divides the
            // product. n3 = 1 always divides, so the loop can end. For example, 12 * 10 = 120; n3
            // = 7 is rejected and n3 = 8 gives 15.
            if (op1 == 3 && op2 == 4)//* /
            {
                isOperationable = false;
                int x = 0;
                n1 = Random.Range(1, 99);
                n2 = Random.Range(1, 99);

                while (!isOperationable)
                {
                    if (n1 * n2 > 5000)
                    {
                        n1 = Random.Range(1, 99);
                        n2 = Random.Range(1, 99);
                    }
                    else
                    {
                        isOperationable = true;
                    }
                }
                x = n1 * n2;
                isOperationable = false;
                n3 = Random.Range(1, 99);
                while (!isOperationable)
                {
                    if (x % n3 != 0)
                    {
                        n3 = Random.Range(1, 99);
                    }
                    else
                    {
                        isOperationable = true;
                    }

                }

                answer = x / n3;
            }
            if (op1 == 4 && op2 == 3)/// *
            {
                isOperationable = false;
                int x = 0;
                n1 = Random.Range(1, 99);
                n2 = Random.Range(1, 99);
                while (!isOperationable)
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
                x = n1 / n2;
                isOperationable = false;
                n3 = Random.Range(1, 99);
                while (!isOperationable)
                {
                    if (x * n3 > 5000)
                    {
                        n3 = Random.Range(1, 99);
                    }
                    else
                    {
                        isOperationable = true;
                    }

                }
                answer = x * n3;
            }
            // First n2 must divide n1, then n3 must divide that quotient, with a separate flag for
            // the second loop. For example, 96 / 8 = 12 and 12 / 3 = 4.
            if (op1 == 4 && op2 == 4)/// /
            {
                isOperationable = false;
                bool check = false;
                n1 = Random.Range(1, 99);
                n2 = Random.Range(1, 99);
                n3 = Random.Range(1, 99);
                int x = 0;
                while (!isOperationable)
                {
                    if (n1 % n2 != 0)
                    {
                        n1 = Random.Range(1, 99);
                        n2 = Random.Range(1, 99);
                    }
                    else
                    {
                        isOperationable = true;
                        x = n1 / n2;

                    }

                }

                while (!check)
                {
                    if ((x % n3) != 0)
                    {
                        n3 = Random.Range(1, 99);
                    }
                    else
                    {
                        check = true;
                    }

                }
                answer = x / n3;
                Debug.Log(n1 + " / " + n2 + " / " + n3 + " = " + answer);
            }
        }
        else if (op1 < 3 && op2 > 2)
        {
            int x = 0;
            // The multiplication or division on n2 and n3 is worked out first into x, and n1 is
            // combined with it afterwards, matching precedence.
            if (op2 == 3)
            {
                isOperationable = false;
                n2 = Random.Range(1, 99);
                n3 = Random.Range(1, 99);

                while (!isOperationable)
                {
                    if (n2 * n3 > 10000)
                    {
                        n3 = Random.Range(1, 99);
                    }
                    else
                    {
                        isOperationable = true;
                    }
                }
                x = n2 * n3;
            }
            if (op2 == 4)
            {
                isOperationable = false;
                n2 = Random.Range(1, 99);
                n3 = Random.Range(1, 99);

                while (!isOperationable)
                {
                    // The division must be exact with a quotient of at least 5. For example, 60 /
                    // 12 = 5 is kept and 60 / 15 = 4 is redrawn.
                    if (n2 % n3 != 0)
                    {

                        n2 = Random.Range(1, 99);
                        n3 = Random.Range(1, 99);
                    }
                    else if ((n2 / n3) < 5)
                    {
                        n2 = Random.Range(1, 99);
                        n3 = Random.Range(1, 99);
                    }
                    else
                    {
                        isOperationable = true;

                    }
                }
                x = n2 / n3;
                Debug.Log(n1 + " / " + n2 + " = " + x);
            }


            // Shown as n1 + n2 op n3. For example, 7 + 6 * 4 gives x = 24 and an answer of 31.
            if (op1 == 1)
            {
                n1 = Random.Range(1, 99);

                answer = x + n1;
            }
            else if (op1 == 2)
            {
                isOperationable = false;
                n1 = Random.Range(1, 99);

                while (!isOperationable)
                {
                    if ((x - n1) <= 0)
                    {
                        n1 = Random.Range(1, 99);
                    }
                    else
                    {
                        isOperationable = true;
                    }
                }

                answer = x - n1;

            }

        }
        else//çarpım & bölüm & toplama & çıkarma
        {
            // Here the multiplication or division of n1 and n2 comes first, and n3 is then added
            // or subtracted.
            int x = 0;
            if (op1 == 3)
            {
                isOperationable = false;
                n1 = Random.Range(1, 99);
                n2 = Random.Range(1, 99);
                while (!isOperationable)
                {
                    // A product of 1 leaves no positive difference for the - that follows.
                    if (n1 * n2 > 5000 || (op2 == 2 && n1 * n2 == 1))
                    {
                        n1 = Random.Range(1, 99);
                        n2 = Random.Range(1, 99);
                    }
                    else
                    {
                        isOperationable = true;
                    }
                }
                x = n1 * n2;
                Debug.Log(n1 + " * " + n2 + " = " + x);
            }
            if (op1 == 4)
            {
                isOperationable = false;
                n1 = Random.Range(1, 99);
                n2 = Random.Range(1, 99);
                while (!isOperationable)
                {
                    // An exact quotient of at least 5, the same rule as the mixed branch above.
                    if (n1 % n2 != 0)
                    {

                        n1 = Random.Range(1, 99);
                        n2 = Random.Range(1, 99);
                    }
                    else if ((n1 / n2) < 5)
                    {
                        n1 = Random.Range(1, 99);
                        n2 = Random.Range(1, 99);
                    }
                    else
                    {
                        isOperationable = true;

                    }
                }
                x = n1 / n2;
                Debug.Log(n1 + " / " + n2 + " = " + x);
            }
            if (op2 == 1)
            {
                n3 = Random.Range(1, 99);

                answer = x + n3;

            }
            else if (op2 == 2)
            {
                // n3 is redrawn until x - n3 is at least 1.
                isOperationable = false;
                n3 = Random.Range(1, 99);
                while (!isOperationable)
                {
                    if ((x - n3) <= 0)
                    {
                        n3 = Random.Range(1, 99);
                    }
                    else
                    {
                        isOperationable = true;
                    }
                }
                answer = x - n3;
                Debug.Log(x + " - " + n3 + " = " + answer);
            }
        }
        setImages();
        opIconImg.sprite = operatorIcon[op1];
        opIcon2Img.sprite = operatorIcon[op2];
        getAnswers(answer);
    }

    /// <summary>
    /// An operand under 10 uses the one-digit view. Otherwise its two characters pick digit
    /// sprites: 47 puts numberIcons[4] and numberIcons[7] into numbersA, and 5 puts numberIcons[5]
    /// into number1. Only the first two characters are read, which fits operands up to 98.
    /// </summary>
    private void setImages()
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
            var num1 = n1.ToString()[0];
            var num2 = n1.ToString()[1];
            numbersA[0].sprite = numberIcons[int.Parse(num1.ToString())];
            numbersA[1].sprite = numberIcons[int.Parse(num2.ToString())];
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
            var num1 = n2.ToString()[0];
            var num2 = n2.ToString()[1];
            numbersB[0].sprite = numberIcons[int.Parse(num1.ToString())];
            numbersB[1].sprite = numberIcons[int.Parse(num2.ToString())];
        }

        if (n3 < 10)
        {
            nb3Obj.SetActive(true);
            numberSetC.SetActive(false);
            number3.sprite = numberIcons[n3];
        }
        else
        {
            nb3Obj.SetActive(false);
            numberSetC.SetActive(true);
            var num1 = n3.ToString()[0];
            var num2 = n3.ToString()[1];
            numbersC[0].sprite = numberIcons[int.Parse(num1.ToString())];
            numbersC[1].sprite = numberIcons[int.Parse(num2.ToString())];
        }
    }

    IEnumerator goToScene(string sceneName)
    {
        // The short wait lets the swap-out overlay show before the scene is replaced.
        yield return new WaitForSeconds(0.12f);
        SceneManager.LoadScene(sceneName);
    }

    public void selectLevelButton()
    {
        // WaitForSeconds runs on scaled time, so with timeScale at 0 the coroutine would never
        // reach LoadScene.
        Time.timeScale = 1f;
        AudioSource.PlayClipAtPoint(SoundController.instance.clickSound, Vector3.zero, SoundController.instance.soundValue);
        sceneSwapOut.SetActive(true);
        StartCoroutine(goToScene("SelectLevel"));
    }

    /// <summary>
    /// Same steps as selectLevelButton, loading the main scene instead.
    /// </summary>
    public void mainManuButton()
    {
        Time.timeScale = 1f;
        AudioSource.PlayClipAtPoint(SoundController.instance.clickSound, Vector3.zero, SoundController.instance.soundValue);
        sceneSwapOut.SetActive(true);
        StartCoroutine(goToScene("main"));
    }

    /// <summary>
    /// Builds four distinct choices around the correct value, with spreads that grow with its size.
    /// Any value below the correct one must stay above 1, duplicates are refused through Contains,
    /// and i-- retries a rejected draw. The choices are then written to random slots and the clock
    /// restarts.
    /// </summary>
    void getAnswers(int correct)
    {
        // Three values from 2 to 6 (rnd 1 to 5).
        if (correct == 1)
        {
            answers.Add(correct);
            for (int i = 0; i < 3; i++)
            {
                int rnd = Random.Range(1, 6);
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
        // Values from 2 to 30: one choice below and two above within 8, or three above when no
        // lower value fits.
        if (correct != 1 && correct <= 30)
        {
            answers.Add(correct);
            bool check = true;
            bool plus = true;
            // For 2 no value below it is greater than 1, so all three go above. For 3 only rnd = 1
            // gives 2, so the loop draws until it gets it.
            if(correct - 1 == 1)
            {
                plus = true;
            }
            else
            {
                while (check)//while true yerine
                {
                    int rnd = Random.Range(1, 6);
                    if (!answers.Contains(correct - rnd))
                    {
                        if ((correct - rnd) > 1)
                        {
                            answers.Add(correct - rnd);
                            check = false;
                        }
                    }

                }
                plus = false;
            }
            if (plus) // giving 3 answers(2 &3) +
            {
                for (int i = 0; i < 3; i++)
                {
                    int rnd = Random.Range(1, 9);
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
                    int rnd = Random.Range(1, 9);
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
        // From 31 to 60 the spread widens: one value up to 14 below and two values up to 19 above.
        if (correct > 30 && correct <= 60)
        {
            answers.Add(correct);
            bool check = true;
            while (check)
            {
                int rnd = Random.Range(1, 15);
                if (!answers.Contains(correct - rnd))
                {
                    if (correct - rnd > 1)
                    {
                        answers.Add(correct - rnd);
                        check = false;
                    }
                }
            }
            for (int i = 0; i < 2; i++)
            {
                int rnd = Random.Range(1, 20);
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
        // Above 60: one value up to 24 below and two values up to 29 above.
        if (correct > 60)
        {
            answers.Add(correct);
            bool check = true;
            while (check)
            {
                int rnd = Random.Range(1, 25);
                if (!answers.Contains(correct - rnd))
                {
                    if (correct - rnd > 1)
                    {
                        answers.Add(correct - rnd);
                        check = false;
                    }
                }
            }
            for (int i = 0; i < 2; i++)
            {
                int rnd = Random.Range(1, 30);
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

        // Every branch adds exactly four values, with the correct one first.
        int[] values = new int[4];
        int y = 0;
        foreach (int item in answers)
        {
            values[y] = item;
            y++;
        }
        // Slots 0 to 3 are drawn until an unused one turns up, so values[0], the correct one, can
        // land in any slot. For example, draws 2, 2, 0, 3, 1 fill slots 2, 0, 3 and 1 in that
        // order.
        ArrayList orderChecker = new ArrayList();
        int slot = 0;
        int placed = 0;
        while (placed < 4)
        {
            slot = Random.Range(0, 4);
            if (!orderChecker.Contains(slot))
            {
                answerTexts[slot].text = values[placed].ToString();
                orderChecker.Add(slot);
                placed++;
            }
        }
        // Restarts the clock and hides the overlays left from the previous correct answer.
        clockRunning = true;
        correctAnim.SetActive(false);
        blackPanel.SetActive(false);
        // Turning it off and on again makes its enable-time behaviour run for each question.
        questionIcon.SetActive(false);
        questionIcon.SetActive(true);
        // Both lists are emptied so the next call starts with empty Contains checks.
        orderChecker.Clear();
        answers.Clear();
        Debug.Log(correct);
    }

    /// <summary>
    /// Hides the xp animation first so turning it on again restarts it for this reward.
    /// </summary>
    private void playCorrectSound()
    {
        xpAnim.SetActive(false);
        xp = 0;
        // A faster answer earns more: under 15 s left gives 40 to 49, otherwise 50 to 59.
        if (maxTime < 15)
        {
            xp = Random.Range(40, 50);
        }
        else
        {
            xp = Random.Range(50, 60);
        }
        maxTime = 60;
        timerText.color = Color.blue;
        // Read before addXp, so setStatusBar can see a level change if addXp stores a new
        // CurrentLevel.
        lvl = PlayerPrefs.GetFloat("CurrentLevel");
        xpText.text = "+ " + xp + " xp !";
        xpAnim.SetActive(true);
        LevelSystem.instance.addXp(xp);
        // A missing key reads as 0, so the first correct answer stores 1.
        PlayerPrefs.SetInt("ExpertCorrect", PlayerPrefs.GetInt("ExpertCorrect") + 1);

        // Must run before the lvlUp check, because setStatusBar is what sets lvlUp.
        setStatusBar(lvl, 1);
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

    private void playWrongSound()
    {
        // Used both by a wrong button and by the timeout in Update.
        PlayerPrefs.SetInt("ExpertWrong", PlayerPrefs.GetInt("ExpertWrong") + 1);
        AudioSource.PlayClipAtPoint(SoundController.instance.wrongSound, Vector3.zero, SoundController.instance.soundValue);
        wrongRightCheck();
    }
    /// <summary>
    /// Two wrong answers on one question bring a new one. getNumbers starts the count again for
    /// each new question.
    /// </summary>
    void wrongRightCheck()
    {
        wrongRight += 1;
        if (wrongRight == 2)
        {
            getNumbers();
            wrongRight = 0;
        }
    }
    /// <summary>
    /// lvl is the level from before the latest xp gain, and afterAnswer == 1 means this call
    /// follows a correct answer. The bar width is the fraction tokenXp / neededXp. For example,
    /// 50 / 200 gives a scale of 0.25.
    /// </summary>
    void setStatusBar(float lvl, int afterAnswer)
    {
        // Missing keys read as 0, and the bar width divides by NeededXp, so that value must be
        // stored and non-zero.
        neededXp = PlayerPrefs.GetFloat("NeededXp");
        tokenXp = PlayerPrefs.GetFloat("TokenXp");
        level = PlayerPrefs.GetFloat("CurrentLevel");
        xpStatusText.text = tokenXp.ToString("0") + " / " + neededXp;
        levelText.text = " - Level " + level + " - ";
        xpStatusBar.transform.localScale = new Vector3(tokenXp / neededXp, 1f, 1f);

        // On a level change, the level-up panel opens and no question is scheduled; lvlCloseButton
        // draws the next one. A call from Start passes afterAnswer 0 and, with no level change,
        // does nothing here.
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
                Invoke("getNumbers", newQuestionDelayTime);
            }
        }
    }
    /// <summary>
    /// The clock stays stopped from the correct answer until the next question's getAnswers
    /// restarts it, so time does not run while the panel is open.
    /// </summary>
    public void lvlCloseButton()
    {
        lvlUpGroup.SetActive(false);
        blackPanel.SetActive(false);
        Invoke("getNumbers", 0.1f);
    }

    public void answerA()
    {
        // The slot text is parsed back and compared with answer. A correct answer stops the clock
        // after the reward, while a wrong one leaves it running.
        if (int.Parse(answerTexts[0].text) == answer)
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
        // Same as answerA for slot 1.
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
        // Same as answerA for slot 2.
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
        // Same as answerA for slot 3.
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
}
