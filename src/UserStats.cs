/*
 * Shows the player's saved answer totals. Start copies ten PlayerPrefs counters into their Text
 * fields: a correct count and a wrong count for each of Easy, Normal, Hard, Expert and Blank. Keys
 * that were never written read as 0. QuizCreatorNormal increments the Normal pair.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserStats : MonoBehaviour
{
    

    [SerializeField]
    private Text easyCorrect;
    [SerializeField]
    private Text easyWrong;

    [SerializeField]
    private Text normalCorrect;
    [SerializeField]
    private Text normalWrong;

    [SerializeField]
    private Text hardCorrect;
    [SerializeField]
    private Text hardWrong;

    [SerializeField]
    private Text expertCorrect;
    [SerializeField]
    private Text expertWrong;
    [SerializeField]
    private Text blankCorrect;
    [SerializeField]
    private Text blankWrong;

    // Start is called before the first frame update
    void Start()
    {
       // Read once at Start, so the values do not change while this screen stays open.
       easyCorrect.text = PlayerPrefs.GetInt("EasyCorrect").ToString();
       easyWrong.text = PlayerPrefs.GetInt("EasyWrong").ToString();
       normalCorrect.text = PlayerPrefs.GetInt("NormalCorrect").ToString();
       normalWrong.text = PlayerPrefs.GetInt("NormalWrong").ToString();
       hardCorrect.text = PlayerPrefs.GetInt("HardCorrect").ToString();
       hardWrong.text = PlayerPrefs.GetInt("HardWrong").ToString();
       expertCorrect.text = PlayerPrefs.GetInt("ExpertCorrect").ToString();
       expertWrong.text = PlayerPrefs.GetInt("ExpertWrong").ToString();
       blankCorrect.text = PlayerPrefs.GetInt("BlankCorrect").ToString();
       blankWrong.text = PlayerPrefs.GetInt("BlankWrong").ToString();
    }

    
}
