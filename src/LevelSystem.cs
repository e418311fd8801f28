using UnityEngine;

/// <summary>
/// Keeps the player's xp and level in PlayerPrefs: TokenXp, NeededXp and CurrentLevel.
/// </summary>
public class LevelSystem : MonoBehaviour
{
    public static LevelSystem instance;

    /// <summary>
    /// A new player, whose CurrentLevel is still 0, starts at level 1 with 0 of 100 xp. This runs
    /// in Awake because each quiz's Start reads the keys to draw the xp bar.
    /// </summary>
    void Awake()
    {
        instance = this;
        if (PlayerPrefs.GetFloat("CurrentLevel") == 0)
        {
            PlayerPrefs.SetFloat("CurrentLevel", 1);
            PlayerPrefs.SetFloat("TokenXp", 0);
            PlayerPrefs.SetFloat("NeededXp", 100);
        }
    }

    /// <summary>
    /// Reaching the needed xp raises the level by 1, keeps the surplus and asks 50 xp more for the
    /// next level.
    /// </summary>
    public void addXp(float xp)
    {
        float tokenXp = PlayerPrefs.GetFloat("TokenXp") + xp;
        float neededXp = PlayerPrefs.GetFloat("NeededXp");
        float level = PlayerPrefs.GetFloat("CurrentLevel");
        if (tokenXp >= neededXp)
        {
            level++;
            tokenXp -= neededXp;
            neededXp += 50;
        }
        PlayerPrefs.SetFloat("TokenXp", tokenXp);
        PlayerPrefs.SetFloat("NeededXp", neededXp);
        PlayerPrefs.SetFloat("CurrentLevel", level);
    }
}
