/*
 * Shows a skip button once the tutorial is marked done in PlayerPrefs. After time seconds, or when
 * StartGame is called, it loads the game scene, or the tutorial scene if the tutorial is not done.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour
{
    public float time;
    public string gameScene;
    public string tutorialScene;
    public GameObject skipButton;

    private int tutorialCompleted;

    // Use this for initialization
    void Start()
    {
        // A missing key reads as 0, so a first launch goes to the tutorial.
        tutorialCompleted = PlayerPrefs.GetInt("tutorialCompleted", 0);

        if (tutorialCompleted == 1)
        {
            skipButton.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.timeSinceLevelLoad > time)
        {
            StartGame();
        }
    }

    public void StartGame()
    {
        string scene;
        if (tutorialCompleted == 1)
        {
            scene = gameScene;
        }
        else
        {
            scene = tutorialScene;
        }

        SceneManager.LoadScene(scene);
    }

}
