/*
 * Holds the game state and level. CreateGame stores the level in the UserSaveData on the same
 * object, shows it on the level label and picks Title or Play. Title start and continue cancel
 * both return to the title at the saved level. Continue okay spends one key, resumes play and
 * saves.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public enum GameState
    {
        Title,
        Play,
    }

    public GameState m_gameState = GameState.Title;

    public UILabel m_levelLabel;

    public UserSaveData userSaveData
    {
        get { return GetComponent<UserSaveData>(); }
    }

    public void CreateGame(int level, bool play)
    {
        userSaveData.gameLevel = level;
        m_levelLabel.text = level.ToString();
        m_gameState = play ? GameState.Play : GameState.Title;
    }

    public void TitleStart()
    {
        CreateGame(userSaveData.gameLevel, false);
    }

    public void KeyUpdate(int count)
    {
        userSaveData.keyCount += count;
    }

    public void ContinueOkay()
    {
        userSaveData.keyCount--;
        m_gameState = GameState.Play;
        userSaveData.SaveData();
    }

    public void ContinueCancel()
    {
        CreateGame(userSaveData.gameLevel, false);
    }

    public void HideBanner()
    {
        Heyzap.HZBannerAd.Hide();
    }
}
