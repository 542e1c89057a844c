/*
 * Checks that a status object plus the trial intro scene switch the active scene to MainMenu only
 * once 2.5 seconds of game time pass.
 */
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void FirstSceneLoadsMainMenuAfterTwoAndAHalfSeconds()
    {
        Make<GameStatusScript>("GameStatus");
        Make<TrialIntroSceneScript>("TrialIntroScene");

        Run(2.48f);
        Assert.Equal("", Engine.ActiveScene);
        // The extra 0.02 s brings total game time from 2.48 to exactly 2.5 s.
        Run(0.02f);
        Assert.Equal("MainMenu", Engine.ActiveScene);
    }
}
