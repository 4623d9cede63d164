/*
 * Checks `CheckChallenge` against saved challenges of the form class|level|feet, where underscores
 * in the stored text match spaces in the arguments.
 */
using UnityEngine;
using Xunit;

public class SceneControllerTests : Fresh
{
    [Fact]
    public void AChallengeIsBeatenOnceByItsClassLevelAndFeet ()
    {
        PlayerPrefs.SetString ("challenge_ids", "1|2");
        PlayerPrefs.SetString ("challenge_1", "Super_Farm|Grand_National|200");
        PlayerPrefs.SetString ("challenge_2", "Garden|County|150");
        Open (true);
        Assert.False (sc.CheckChallenge ("Super Farm", "Grand National", 199));
        Assert.False (sc.CheckChallenge ("Super Farm", "National", 300));
        Assert.False (sc.CheckChallenge ("Pro Stock", "Grand National", 300));
        // Exactly 200 feet meets the goal where 199 fails; the 250 attempt afterwards fails
        // because the challenge is already recorded as completed.
        Assert.True (sc.CheckChallenge ("Super Farm", "Grand National", 200));
        Assert.False (sc.CheckChallenge ("Super Farm", "Grand National", 250));
        Assert.Equal ("1", PlayerPrefs.GetString ("challenge_completed_ids"));
        Assert.True (sc.CheckChallenge ("Garden", "County", 151));
        Assert.Equal ("1|2", PlayerPrefs.GetString ("challenge_completed_ids"));
    }
}
