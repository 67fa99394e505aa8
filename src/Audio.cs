using UnityEngine;

public class Audio : MonoBehaviour
{
    public static Audio instance = null;

    public AudioClip[] themes;

    private AudioSource source;

    private void Awake()
    {
        //Making Audio as a Singleton
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }

        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Plays the day's theme; after the last theme they start over.
    /// </summary>
    public void LevelTheme(int day)
    {
        source.clip = themes[(day - 1) % themes.Length];
        source.Play();
    }
}
