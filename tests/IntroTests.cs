/*
 * Checks both intro paths: first-time players go to the tutorial after about three seconds, while
 * returning players get a skip button that loads the game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class IntroTests
{
    [Fact]
    public void FirstTimePlayersGetTheTutorialAfterTheDelayOthersMaySkipToTheGame()
    {
        Intro intro = SceneBuilder.Intro(false);
        // Stays in the intro at 2.9 seconds; 0.2 more passes the delay.
        Play.Run(2.9f);
        Assert.False(intro.skipButton.activeSelf);
        Assert.Equal("intro", SceneManager.GetActiveScene().name);
        Play.Run(0.2f);
        Assert.Equal("tutorial", SceneManager.GetActiveScene().name);

        intro = SceneBuilder.Intro(true);
        Play.Run(0.05f);
        Assert.True(intro.skipButton.activeSelf);
        intro.StartGame();
        Assert.Equal("game", SceneManager.GetActiveScene().name);
    }
}
