/*
 * Plays the wired button clip once on the wired audio source for each call.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    [SerializeField] private AudioSource m_audioSource;
    [SerializeField] private AudioClip m_btnClip;

    public void PlaySoundBtn()
    {
        m_audioSource.PlayOneShot(m_btnClip);
    }
}
