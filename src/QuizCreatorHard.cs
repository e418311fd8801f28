/*
 * Runs a timed arithmetic quiz: getNumbers draws two operands and an operator, setImages shows the
 * operands as digit sprites, and getAnswers puts the correct result and three distractors onto
 * four shuffled buttons. The answer handlers compare the tapped text with the stored answer. A
 * correct tap awards XP through LevelSystem and calls setStatusBar, which either schedules the
 * next question or shows a level-up panel that lvlCloseButton later closes. A second wrong tap, or
 * the countdown in Update running out, moves on to a new question. Wrong and correct counts
 * persist in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuizCreatorHard : MonoBehaviour
{
	public static QuizCreatorHard instance;
	[SerializeField] private Image number1;
	[SerializeField] private GameObject nb1Obj;
	[SerializeField] private Image number2;
	[SerializeField] private GameObject nb2Obj;
	[SerializeField] private GameObject numberSetA;
	[SerializeField] private Image[] numbersA;
	[SerializeField] private GameObject numberSetB;
	[SerializeField] private Image[] numbersB;
	[SerializeField] private GameObject numberSetC;
	[SerializeField] private Image[] numbersC;
	[SerializeField] private GameObject numberSetD;
	[SerializeField] private Image[] numbersD;
	[SerializeField] private Image opIconImg;
	[SerializeField] private Sprite[] operatorIcon;
	[SerializeField] private Sprite[] numberIcons;
	[SerializeField] Text[] answerTexts;
	[SerializeField] private GameObject correctAnim;
	[SerializeField] private GameObject blackPanel;
	[SerializeField] private GameObject questionIcon;
	[SerializeField] private Text timerText;
	/// <summary>
	/// Seconds to wait after a correct answer, with no level change, before setStatusBar triggers
	/// the next question.
	/// </summary>
	[SerializeField] private float newQuestionDelayTime;
	/// <summary>
	/// Seconds left on the current question. The inspector value covers only the first question,
	/// because every restart sets it to 45.
	/// </summary>
	[SerializeField] private float maxTime;
	[SerializeField] private GameObject sceneSwapIn;
	[SerializeField] private GameObject sceneSwapOut;
	[SerializeField] private int interMaxCount;
	[SerializeField] private int award;
	int leftHeart;
	int interCount;
	int n1;
	int n2;
	int result;
	/// <summary>
	/// Loop flag shared by the three reroll loops in getNumbers; each loop sets it false first and
	/// true once its pair is accepted.
	/// </summary>
	bool isOperationable;
	int answer;
	bool clockRunning;
	public string zoneId;
	/// <summary>
	/// Reused buffer of boxed ints; Contains compares by value, so duplicates are detected.
	/// getAnswers expects it empty on entry.
	/// </summary>
	ArrayList answers = new ArrayList();

	void Awake()
	{
		sceneSwapIn.SetActive(true);
		instance = this;
	}

	void Start()
	{
		clockRunning = true;
		isOperationable = false;
		getNumbers ();
		if (sceneSwapIn != null) {
			// Hides the entry cover after 0.12 seconds, the same delay goToScene waits before
			// loading a scene.
			Invoke ("deleteSwapIn", 0.12f);
		}
		// lvl equals CurrentLevel as setStatusBar rereads it, so the level-up branch cannot run
		// here; only the bar and labels are filled in.
		lvl = PlayerPrefs.GetFloat ("CurrentLevel");
		setStatusBar (lvl,0);
	}
	void deleteSwapIn()
	{
		sceneSwapIn.SetActive (false);
	}
	void Update()
	{

		// Time ran out: the clock restarts at 45, the timeout counts as a wrong answer, and a new
		// question is drawn.
		if (maxTime < 0.5)
		{
			maxTime = 45f;
			timerText.color = Color.blue;
			playWrongSound();
			getNumbers();
			return;
		}

		if (maxTime != 0)
		{
			// The timer runs only while clockRunning is true; a correct answer sets it false, which
			// pauses the clock until getAnswers sets it true for the next question.
			if (clockRunning) {
				maxTime -= Time.deltaTime;
			}
		}

		// The colour turns red under 9.5 seconds and goes back to blue when the clock resets for a
		// new question.
		if (maxTime < 9.5)
		{
			timerText.color = Color.red;
		}
		
		timerText.text = maxTime.ToString ("0");
	}


	public void selectLevelButton()
	{
		// WaitForSeconds in goToScene runs on scaled time, so a zero timeScale would stop the
		// scene load from ever happening.
		Time.timeScale = 1;
		AudioSource.PlayClipAtPoint (SoundController.instance.clickSound, Vector3.zero, SoundController.instance.soundValue);
		sceneSwapOut.SetActive (true);
		StartCoroutine (goToScene ("SelectLevel"));
	}
	public void mainManuButton()
	{
		Time.timeScale = 1;
		AudioSource.PlayClipAtPoint (SoundController.instance.clickSound, Vector3.zero, SoundController.instance.soundValue);
		sceneSwapOut.SetActive (true);
		StartCoroutine (goToScene ("main"));
	}


	[SerializeField]
	void getNumbers()
	{
		// Each new question starts with a fresh wrong-tap count.
		wrongRight = 0;
		// The int overload of Random.Range excludes its upper bound, so op is 1 to 4 and each
		// operand is 1 to 998, always one to three digits as setImages expects.
		int op = Random.Range(1, 5);

		n1 = Random.Range(1, 999);
		n2 = Random.Range(1, 999);

		// Addition keeps the first draw, giving answers from 2 to 1996.
		if (op == 1) { answer = n1 + n2; }
		if (op == 2)
		{
			isOperationable = false;
			n1 = Random.Range(1, 999);
			n2 = Random.Range(1, 999);
			// Rerolls until n1 > n2, so the difference is 1 to 997, never zero or negative.
			while (!isOperationable) {
				if (n1 - n2 <= 0) {
					n1 = Random.Range(1, 999);
					n2 = Random.Range(1, 999);
				}
				else {
					isOperationable = true;
				}
			}
			answer = n1 - n2;
		}
		if (op == 3)
		{
			isOperationable = false;
			n1 = Random.Range(1, 999);
			n2 = Random.Range(1, 999);
			// Rerolls until the product is at most 5000, for example 50 × 100 = 5000 is accepted.
			while (!isOperationable) {
				if (n1 * n2 > 5000) {
					n1 = Random.Range(1, 999);
					n2 = Random.Range(1, 999);
				}
				else {
					isOperationable = true;
				}
			}
			answer = n1 * n2;
		}
		if (op == 4)
		{
			isOperationable = false;
			n1 = Random.Range(1, 999);
			n2 = Random.Range(1, 999);
			// Rerolls until n2 divides n1 exactly, so the quotient is a whole number of at least
			// 1. For example, 96 and 8 give 12.
			while (!isOperationable) {
				if (n1 % n2 != 0) {
					n1 = Random.Range(1, 999);
					n2 = Random.Range(1, 999);
				}
				else {
					isOperationable = true;
				}
			}
			answer = n1 / n2;
		}
		Debug.Log(n1 +"  "+ n2);
		setImages ();
		// op runs from 1 to 4, so operatorIcon must hold at least five sprites; index 0 is never
		// used.
		opIconImg.sprite = operatorIcon [op];
		getAnswers(answer);
	}

	/// <summary>
	/// Shows each operand with one of three layouts picked by digit count. Digits come from the
	/// decimal string, so for 472, '4', '7' and '2' each index numberIcons, which must therefore
	/// hold the ten digit sprites in order.
	/// </summary>
	void setImages()
	{
		if (n1 < 10)
		{
			nb1Obj.SetActive (true);
			numberSetA.SetActive (false);
			numberSetC.SetActive (false);
			number1.sprite = numberIcons[n1];
		}
		else if(n1 < 100)
		{
			nb1Obj.SetActive (false);
			numberSetA.SetActive (true);
			numberSetC.SetActive (false);
			char a = n1.ToString () [0];
			char b = n1.ToString () [1];
			numbersA [0].sprite = numberIcons[int.Parse(a.ToString())];
			numbersA [1].sprite = numberIcons[int.Parse(b.ToString())];
		}
		else
		{
			nb1Obj.SetActive (false);
			numberSetA.SetActive (false);
			numberSetC.SetActive (true);
			char a = n1.ToString () [0];
			char b = n1.ToString () [1];
			char c = n1.ToString () [2];
			numbersC [0].sprite = numberIcons[int.Parse(a.ToString())];
			numbersC [1].sprite = numberIcons[int.Parse(b.ToString())];
			numbersC [2].sprite = numberIcons[int.Parse(c.ToString())];
		}

		if (n2 < 10)
		{
			nb2Obj.SetActive (true);
			numberSetB.SetActive (false);
			numberSetD.SetActive (false);
			number2.sprite = numberIcons[n2];
		}
		else if(n2 < 100)
		{
			nb2Obj.SetActive (false);
			numberSetB.SetActive (true);
			numberSetD.SetActive (false);
			char a = n2.ToString () [0];
			char b = n2.ToString () [1];
			numbersB [0].sprite = numberIcons[int.Parse(a.ToString())];
			numbersB [1].sprite = numberIcons[int.Parse(b.ToString())];
		}
		else
		{
			nb2Obj.SetActive (false);
			numberSetB.SetActive (false);
			numberSetD.SetActive (true);
			char a = n2.ToString () [0];
			char b = n2.ToString () [1];
			char c = n2.ToString () [2];
			numbersD [0].sprite = numberIcons[int.Parse(a.ToString())];
			numbersD [1].sprite = numberIcons[int.Parse(b.ToString())];
			numbersD [2].sprite = numberIcons[int.Parse(c.ToString())];
		}
	}

	IEnumerator goToScene(string sceneName)
	{
		// The 0.12 second wait gives the activated sceneSwapOut object time to show before the
		// scene is replaced.
		yield return new WaitForSeconds (0.12f);
		UnityEngine.SceneManagement.SceneManager.LoadScene (sceneName);
	}

	/// <summary>
	/// Does the same as selectLevelButton but without the click sound or the timeScale reset.
	/// </summary>
	public void RandomNumb()
	{
		sceneSwapOut.SetActive (true);
		StartCoroutine (goToScene ("SelectLevel"));
	}


	void getAnswers(int correct)
	{
		// Every answer from getNumbers is at least 1, so exactly one of the four bands runs, and
		// each adds the correct value plus three distinct distractors. For 1, the distractors are
		// three different values from 2 to 6, and i-- repeats a round after a duplicate.
		if (correct == 1)
		{
			answers.Add(correct);
			for (int i = 0; i < 3; i++)
			{
				int rnd = Random.Range(1, 6);
				if (!answers.Contains(correct+rnd))
				{
					answers.Add(correct + rnd);
				}
				else
				{
					i--;
				}
			}
		}
		if (correct != 1 && correct <= 30)
		{
			answers.Add(correct);
			bool getAns = true;
			bool plus = true;

			// For 2, no value below it is greater than 1, so the downward search could never
			// succeed; all three distractors come from 3 to 10 instead.
			if (correct - 1 == 1) {
				plus = true;
			}
			else {
				// Otherwise one distractor lies 1 to 5 below and must stay above 1, and two lie 1
				// to 8 above. For 10 that means one from 5 to 9 and two from 11 to 18.
				while (getAns) {
					int rnd = Random.Range (1, 6);
					if (!answers.Contains (correct - rnd) && (correct - rnd) >1) {
						answers.Add (correct - rnd);
						getAns = false;
					}
				}
				plus = false;
			}
			if (plus) {
				for (int i = 0; i < 3; i++) {
					int rnd = Random.Range (1, 9);
					if (!answers.Contains (correct + rnd)) {
						answers.Add (correct + rnd);
					} else {
						i--;
					}
				}
			} else {
				for (int i = 0; i < 2; i++) {
					int rnd = Random.Range (1, 9);
					if (!answers.Contains (correct + rnd)) {
						answers.Add (correct + rnd);
					} else {
						i--;
					}
				}
			}
		}
		// With the answer at 31 or more, subtracting up to 14 stays above 1, so the downward
		// search always ends. Two distractors come from 1 to 19 above.
		if (correct > 30 && correct <= 60)
		{
			answers.Add(correct);
			bool getAns = true;
			while (getAns)
			{
				int rnd = Random.Range(1, 15);
				if (!answers.Contains(correct - rnd) && correct - rnd > 1)
				{
					answers.Add(correct - rnd);
					getAns = false;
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
		// Same pattern with wider gaps: one distractor 1 to 24 below, and two distractors 1 to 29
		// above.
		if (correct > 60)
		{
			answers.Add(correct);
			bool getAns = true;
			while (getAns)
			{
				int rnd = Random.Range(1, 25);
				if (!answers.Contains(correct - rnd) && correct - rnd > 1)
				{
					answers.Add(correct - rnd);
					getAns = false;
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
		// answers now holds exactly four values, with the correct one first; more would overflow
		// this array.
		int[] tmpArray = new int[4];
		int j = 0;
		foreach(int tmp in answers)
		{
			tmpArray[j] = tmp;
			j++;
		}
		ArrayList chances = new ArrayList();
		int rand = 0;
		int k = 0;
		// Rejection sampling assigns each value to a distinct button, so the correct answer,
		// tmpArray[0], lands on a random slot.
		while (k < 4)
		{
			rand = Random.Range(0, 4);
			if (!chances.Contains(rand))
			{
				answerTexts[rand].text = tmpArray[k].ToString();
				chances.Add(rand);
				k++;
			}
		}
		clockRunning = true;
		correctAnim.SetActive(false);
		blackPanel.SetActive(false);
		questionIcon.SetActive(false);
		// Turning questionIcon off and on in the same frame makes its OnEnable run again for each
		// question.
		questionIcon.SetActive(true);
		chances.Clear();
		// Emptied so the next call starts with only its own four values.
		answers.Clear();
		Debug.Log(correct);
	}
	void playCorrectSound()
	{
		xpAnim.SetActive(false);
		xp = 0;
		// A faster answer earns more: 20 to 29 XP with under 15 seconds left, otherwise 40 to 49.
		// The int overload excludes the upper bound.
		if (maxTime < 15)
		{
			xp = Random.Range(20, 30);
		}
		else
		{
			xp = Random.Range(40, 50);
		}
		maxTime = 45f;
		timerText.color = Color.blue;
		xpText.text = "+ " + xp.ToString() + " xp !";
		xpAnim.SetActive(true);

		// Read before addXp so that setStatusBar, comparing it with CurrentLevel read afterward,
		// sees any level change made by addXp.
		lvl = PlayerPrefs.GetFloat("CurrentLevel");
		LevelSystem.instance.addXp(xp);
		PlayerPrefs.SetInt("HardCorrect", PlayerPrefs.GetInt("HardCorrect") + 1);

		setStatusBar(lvl,1);

		// lvlUp is set by setStatusBar just above and cleared here once the level-up sound has
		// played.
		if (!lvlUp) {
			AudioSource.PlayClipAtPoint (SoundController.instance.correctSound, Vector3.zero, SoundController.instance.soundValue);
		} 
		else {
			AudioSource.PlayClipAtPoint (SoundController.instance.levelUpSound, Vector3.zero, SoundController.instance.soundValue);
			lvlUp = false;
		}
	}
	void playWrongSound()
	{
		PlayerPrefs.SetInt("HardWrong", PlayerPrefs.GetInt("HardWrong") + 1);
		AudioSource.PlayClipAtPoint (SoundController.instance.wrongSound, Vector3.zero, SoundController.instance.soundValue);
		wrongRightCheck ();
	}
	void wrongRightCheck()
	{
		// The first wrong tap only counts; the second draws a new question without restarting the
		// timer.
		wrongRight += 1;
		if (wrongRight == 2) {
			getNumbers ();
			wrongRight = 0;
		}
	}

	[SerializeField] private GameObject gameOverPanel;
	[SerializeField] private GameObject showVideoButton;
	[SerializeField] private GameObject xpAnim;
	[SerializeField] private GameObject xpStatusBar;
	float tokenXp=0f;
	float neededXp=0f;
	float leftXp=0f;
	float level=0f;
	float xp=0f;
	[SerializeField] private Text xpStatusText;
	[SerializeField] private Text levelText;
	[SerializeField] private Text xpText;
	float lvl;
	int wrongRight;
	/// <summary>
	/// True from a level change in setStatusBar until playCorrectSound picks the level-up sound.
	/// </summary>
	bool lvlUp;
	bool lvlUpBg = true;
	[SerializeField] private GameObject lvlUpGroup;
	[SerializeField] private Text lvlText;


	/// <summary>
	/// lvl is the level from before the XP change and afterAnswer is 1 on a correct answer. The
	/// bar's width is tokenXp / neededXp, so 50 of 200 gives 0.25.
	/// </summary>
	void setStatusBar(float lvl,int afterAnswer)
	{
		neededXp = PlayerPrefs.GetFloat ("NeededXp");
		tokenXp = PlayerPrefs.GetFloat ("TokenXp");
		level = PlayerPrefs.GetFloat ("CurrentLevel");
		xpStatusText.text = tokenXp.ToString ("0") + " / " + neededXp.ToString ();
		levelText.text = " - Level " + level.ToString () + " - ";
		xpStatusBar.transform.localScale = new Vector3 (tokenXp / neededXp, 1, 1);
		// On a level change the panel is shown and no question is scheduled; lvlCloseButton
		// schedules it when the panel is closed.
		if ( lvl != level ) {
			blackPanel.SetActive (true);
			lvlUpGroup.SetActive (true);
			lvlUp = true;
			lvlUpBg = false;
			lvlText.text = level.ToString();
		} 
		else {
			// After a correct answer without a level change, the next question arrives after
			// newQuestionDelayTime. In Start, afterAnswer is 0, so nothing is scheduled here.
			if (afterAnswer == 1) {
				correctAnim.SetActive (true);
				blackPanel.SetActive (true);
				Invoke ("getNumbers",newQuestionDelayTime);
			}
		}


	}

	public void lvlCloseButton()
	{
		lvlUpGroup.SetActive (false);
		blackPanel.SetActive (false);
		// Draws the question that the level-up branch of setStatusBar held back.
		Invoke ("getNumbers", 0.1f);
	}


	public void answerA()
	{
		// Each of the four handlers checks its own answerTexts slot, 0 to 3, against answer. Only
		// a correct tap pauses the clock; a wrong one leaves it running.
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
}
