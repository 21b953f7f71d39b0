using UnityEngine;

/// <summary>
/// Gives the scene's GameManager and SoundManager to the screens that use them.
/// </summary>
public class MonoBehaviourHelper : MonoBehaviour
{
    private GameManager _gameManager;
    private SoundManager _soundManager;

    public GameManager gameManager
    {
        get
        {
            if (_gameManager == null)
            {
                _gameManager = FindObjectOfType<GameManager>();
            }
            return _gameManager;
        }
    }

    public SoundManager soundManager
    {
        get
        {
            if (_soundManager == null)
            {
                _soundManager = FindObjectOfType<SoundManager>();
            }
            return _soundManager;
        }
    }
}
