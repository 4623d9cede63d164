/*
 * Drives the arena scene through whole pulls and checks what the player would see and what gets
 * saved. Each test opens the arena alone in debug, or pulls from the garage. It then presses the
 * controller's buttons, sets the pedals of the pulled vehicle and runs simulated seconds before
 * checking labels, menus, cameras, grip and PlayerPrefs. Some tests skip the driving by placing
 * the sled and calling PullingResults directly. Console output, captured by the base class, is
 * searched for log lines and requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class ArenaTests : Fresh
{
    /// <summary>
    /// Looked up on each use, so it follows the vehicle of whichever Controller is current, even
    /// after a reload.
    /// </summary>
    static AxisCarController Pedals { get { return controller.vehicle.GetComponent<AxisCarController> (); } }

    /// <summary>
    /// The six result labels, first place first; tests find the player's place from the index of
    /// the blue one.
    /// </summary>
    static UILabel[] Results { get { return new [] { controller.results1, controller.results2, controller.results3, controller.results4, controller.results5, controller.results6 }; } }

    [Fact]
    public void TheArenaIsSetUpForTheChosenPull ()
    {
        // PullFromGarage ends with three frames, so the arena has loaded before anything below is
        // read.
        PullFromGarage (m => m.SelectNational ());
        Assert.Equal ("garden_blue", controller.vehicle.name);
        Assert.Equal (Controller.Pull_Classes.garden, controller.pulling_class);
        Assert.True (controller.use_small_sled);
        // The level's track is instantiated under the name National_1(Clone).
        Assert.Contains (UnityEngine.Object.FindObjectsOfType<Transform> (), t => t.name == "National_1(Clone)");
        Assert.Equal (new [] { "garden_red(Clone)", "garden_green(Clone)" }, controller.spawned_vehicles.Select (v => v.name));
        // The rivals are spawned with their Drivetrain disabled, so only the player's vehicle is
        // driven.
        Assert.All (controller.spawned_vehicles, v => Assert.False (v.GetComponent<Drivetrain> ().enabled));
        Assert.False (controller.throttle_slider.gameObject.activeSelf);
        Assert.Equal (controller.track_is_wet ? "The track has high moisture." : "The track has low moisture.", controller.track_condition.text);
        // The skybox is picked from the day or the night set by the index the SceneController
        // keeps.
        Assert.Equal ((controller.day_lm ? controller.day_skyboxes : controller.night_skyboxes) [sc.skybox_num], RenderSettings.skybox);
        // Before the pull, the track conditions menu is up and the pulling interface is hidden.
        Assert.True (controller.track_conditions_menu.activeSelf);
        Assert.False (controller.pulling_interface.activeSelf);
    }

    [Fact]
    public void TheDebugArenaPullsItsOwnGardenTractorOnFullGrip ()
    {
        // Opening the arena directly gives the debug setup: its own tagged vehicle and a Garden
        // County pull.
        Open (true);
        Assert.Same (GameObject.FindWithTag ("Vehicle"), controller.vehicle);
        Assert.Equal ("garden_blue", sc.vehicle_to_pull);
        Assert.Equal ("Garden", sc.competition_class);
        Assert.Equal ("County", sc.competition_level);
        controller.PullButton ();
        // With debug on and no tuning set, the track grip is exactly 1.
        Assert.Equal (1f, controller.cd.physicMaterials [3].grip);
    }

    [Fact]
    public void PullButtonSetsTheGripAndShowsTheVehiclesCamera ()
    {
        PullFromGarage (m => m.SelectCounty ());
        controller.psi.value = controller.optimal_psi;
        controller.weight.value = controller.optimal_weight;
        controller.PullButton ();
        // 1 - 0.06 - 0.11 + 0.06 = 0.89, compared to four decimals.
        Assert.Equal (1f - 0.06f - 0.11f + 0.06f, controller.cd.physicMaterials [3].grip, 4);
        Assert.True (controller.pulling_interface.activeSelf);
        Assert.False (controller.track_conditions_menu.activeSelf);
        // The arena camera gives way to the vehicle's first camera.
        Assert.False (controller.arena_camera.gameObject.activeSelf);
        Assert.True (controller.vc.cameras [0].activeSelf);
        Assert.False (controller.vc.cameras [1].activeSelf);
    }

    [Theory]
    [InlineData ("County", true, 0.86f)]
    [InlineData ("State", false, 0.71f)]
    [InlineData ("Regional", true, 0.68f)]
    [InlineData ("National", false, 0.48f)]
    [InlineData ("Grand National", true, 0.52f)]
    public void TheLevelFuelInjectionAndUpgradesSetTheGrip (string level, bool no_fi, float factor)
    {
        // Opened in debug to get the scene objects, then debug is turned off so that the level,
        // fuel injection and upgrades set the grip.
        Open (true);
        controller.debug = false;
        sc.competition_level = level;
        sc.no_fi = no_fi;
        sc.upgrade_count = 10;
        controller.psi.value = controller.optimal_psi;
        controller.weight.value = controller.optimal_weight;
        controller.PullButton ();
        // For County: 0.86 + 0.06 + 0.1 = 1.02; the two added terms are the same in every row,
        // with ten upgrades and optimal sliders.
        Assert.Equal (factor + 0.06f + 0.1f, controller.cd.physicMaterials [3].grip, 4);
        // At sixty upgrades the grip must fall between 1.02 and 1.10 at every level.
        sc.upgrade_count = 60;
        controller.PullButton ();
        Assert.InRange (controller.cd.physicMaterials [3].grip, 1.02f, 1.10f);
    }

    [Fact]
    public void APullGoesFromIdleToFinishedWhenTheThrottleIsLetOff ()
    {
        Open (true);
        controller.PullButton ();
        // Three seconds with no pedal pressed must leave the pull idle.
        Scenes.Run (3f);
        Assert.Equal (Controller.Pull_Statuses.idle, controller.pulling_status);
        Pedals.throttleInput = 1f;
        // Six seconds at full throttle with the clutch engaged (clutchInput 0) starts the pull and
        // covers more than 30 feet.
        Scenes.Run (6f);
        Assert.Equal (Controller.Pull_Statuses.pulling, controller.pulling_status);
        // The feet label reads like "35.2 FT", so the suffix is cut off before parsing.
        Assert.True (float.Parse (controller.feet_label.text.Replace (" FT", "")) > 30f);
        Assert.StartsWith ("RPM: ", controller.stats.text);
        Assert.False (controller.boost_message1.activeSelf);
        // Easing off to 0.3 throttle ends the pull within four seconds and hides the message
        // label.
        Pedals.throttleInput = 0.3f;
        Scenes.Run (4f);
        Assert.Equal (Controller.Pull_Statuses.finished, controller.pulling_status);
        Assert.False (controller.message_label.gameObject.activeSelf);
    }

    [Fact]
    public void TooLittleThrottleKillsTheEngine ()
    {
        Open (true);
        controller.PullButton ();
        // A quarter throttle from the start stalls the engine before ten feet.
        PullUntilResults (0.25f);
        Assert.Equal ("You Killed The Engine!\nNot Enough Throttle!", controller.message_label.text);
        Assert.True (controller.pull_distance < 10f);
    }

    [Fact]
    public void LettingOffBothPedalsWhileStartingEndsThePullAfterThreeSeconds ()
    {
        Open (true);
        controller.PullButton ();
        Scenes.Run (3f);
        Pedals.throttleInput = 1f;
        Pedals.clutchInput = 0.9f;
        // Steps until the status leaves idle, capped at ten simulated seconds, so a pull that
        // never starts fails at the assert instead of looping forever.
        for (float t = 0f; t < 10f && controller.pulling_status == Controller.Pull_Statuses.idle; t += Time.deltaTime)
            Scenes.Step ();
        Assert.Equal (Controller.Pull_Statuses.starting, controller.pulling_status);
        // Throttle off with the clutch mostly down while starting; the pull must be finished
        // within four seconds.
        Pedals.throttleInput = 0f;
        Pedals.clutchInput = 0.7f;
        Scenes.Run (4f);
        Assert.Equal (Controller.Pull_Statuses.finished, controller.pulling_status);
    }

    [Fact]
    public void DumpingTheClutchAtHalfThrottleBuildsNoBoost ()
    {
        Open (true);
        controller.PullButton ();
        // Half throttle with the clutch fully out from the start (PullUntilResults sets clutch to
        // 0 by default) builds no boost.
        PullUntilResults (0.5f);
        Assert.Equal ("No Boost Built\n\nSlowly Raise Clutch Pedal to Build Boost!", controller.message_label.text);
        Assert.True (controller.boost_message1.activeSelf);
    }

    [Theory]
    [InlineData (true)]
    [InlineData (false)]
    public void AnExplosionOrABrokenAxleEndsThePullWhereItBreaks (bool explosion)
    {
        Open (true);
        controller.PullButton ();
        // Exactly one failure is armed per row, set for 20 m into the pull.
        controller.cause_explosion = explosion;
        controller.cause_break_wheel = !explosion;
        controller.break_distance = 20f;
        PullUntilResults (1f);
        Assert.Equal (explosion ? "ENGINE EXPLOSION" : "BROKEN AXLE", controller.message_label.text);
        // pull_distance is in feet: 20 m is about 65.6 FT, and the window of 18.5 to 21 m is about
        // 60.7 to 68.9 FT.
        Assert.InRange (controller.pull_distance, 18.5f * 3.2808f, 21f * 3.2808f);
        Assert.Equal (explosion, controller.vc.explosion);
        Assert.Equal (explosion, controller.vc.flames.activeSelf);
        // A broken axle sets force_down on the wheelie component, where an explosion shows flames
        // instead.
        Assert.Equal (!explosion, controller.vc.wheelie.force_down);
        // Both failures play the explosion sound, which the sound controller prints to the
        // captured output.
        Assert.Contains ("sound: explosion", Said);
    }

    [Fact]
    public void ResultsPlaceSixPullersPayAndScoreThePlayer ()
    {
        // A saved challenge, id 4, for Garden County with 120 as its last field, matching the
        // debug arena's pull.
        PlayerPrefs.SetString ("challenge_ids", "4");
        PlayerPrefs.SetString ("challenge_4", "Garden|County|120");
        // Starting money of 100, so the payout can be checked as the exact increase.
        PlayerPrefs.SetInt ("player_money", 100);
        Open (true);
        Assert.False (controller.pull_results_menu.activeSelf);
        Assert.False (controller.BeatChallengeLabel.activeSelf);
        controller.PullButton ();
        Scenes.Run (3f);
        PullUntilResults (0.8f);
        Assert.True (controller.pull_results_menu.activeSelf);
        Assert.All (Results, r => Assert.EndsWith (" FT", r.text));
        // The place is one more than the blue label's index; with no blue label the index is -1
        // and the next line's indexing throws.
        int place = Array.FindIndex (Results, r => r.color.Equals (Color.blue)) + 1;
        Assert.Equal (Results [place - 1].text, controller.pull_distance.ToString ("f1") + " FT");
        // Payout and points shrink with the square root of the place: second place gives 135 /
        // 1.414 ≈ 95 dollars and 5 / 1.414 ≈ 4 points.
        int payout = Mathf.RoundToInt (135 / Mathf.Sqrt (place)), points = Mathf.RoundToInt (5 / Mathf.Sqrt (place));
        Assert.Equal ("$" + payout, controller.payout.text);
        Assert.Equal (points.ToString (), controller.points.text);
        Assert.Equal (100 + payout, PlayerPrefs.GetInt ("player_money"));
        // The saved data starts fresh, so the class points and the total points both equal this
        // one pull's points.
        Assert.Equal (points, PlayerPrefs.GetInt ("Garden_points"));
        Assert.Equal (points, PlayerPrefs.GetInt ("total_points"));
        Assert.Equal (Mathf.RoundToInt (controller.pull_distance), PlayerPrefs.GetInt ("feet_pulled"));
        Assert.Equal (Mathf.RoundToInt (controller.pull_distance), PlayerPrefs.GetInt ("avg_pull"));
        Assert.True (controller.BeatChallengeLabel.activeSelf);
        // Meeting the challenge records its id as completed.
        Assert.Equal ("4", PlayerPrefs.GetString ("challenge_completed_ids"));
    }

    [Fact]
    public void TwoFullPullsLeadToAPullOffRound ()
    {
        Open (true);
        // Seeded so that any random choice in the results is the same on every run.
        UnityEngine.Random.InitState (1);
        // The sled at 100 m, about 328 FT, stands in for a driven pull.
        controller.sled.position = new Vector3 (0f, 0f, 100f);
        controller.PullingResults ();
        Assert.True (sc.pulloff_round);
        Assert.True (controller.pulloff_button.activeSelf);
        Assert.False (controller.garage_button.activeSelf);
        Assert.False (controller.payout.gameObject.activeSelf);
        // Every puller not kept in place_results is marked for the pull-off.
        Assert.Equal (Results.Count (r => r.text.EndsWith ("FT PULLOFF")), 6 - sc.place_results.Count);
        bool day = sc.day_lm, wet = sc.track_is_wet;
        // After two frames the pull-off arena keeps the same day or night and the same track
        // moisture.
        controller.PulloffButton ();
        Steps (2);
        Assert.True (controller.pulloff_round);
        Assert.Equal (day, controller.day_lm);
        Assert.Equal (wet, controller.track_is_wet);
    }

    [Fact]
    public void APullOffRoundPlacesItsPullersAboveTheEarlierOnes ()
    {
        Open (true);
        // Already a pull-off round, with two earlier pullers at 250 and 120 feet.
        controller.pulloff_round = true;
        sc.place_results = new List<float> { 250f, 120f };
        controller.sled.position = new Vector3 (0f, 0f, 95f);
        controller.PullingResults ();
        // The pull-off pullers take the first four places, and the earlier results follow in their
        // listed order.
        Assert.All (Results.Take (4), r => Assert.EndsWith (" FT PULLOFF", r.text));
        Assert.Equal ("250.0 FT", controller.results5.text);
        Assert.Equal ("120.0 FT", controller.results6.text);
        // Finishing a pull-off clears the round and brings the garage button back.
        Assert.False (sc.pulloff_round);
        Assert.True (controller.garage_button.activeSelf);
    }

    [Fact]
    public void StatsAddUpAndATamperedStatIsNotCounted ()
    {
        Open (true);
        // Pulls of 30, 10 and 20 m become 98, 33 and 66 feet (for example 30 × 3.2808 = 98.4,
        // rounded to 98), added into feet_pulled.
        foreach (float metres in new [] { 30f, 10f, 20f }) {
            controller.sled.position = new Vector3 (0f, 0f, metres);
            controller.PullingResults ();
        }
        Assert.Equal (98 + 33 + 66, PlayerPrefs.GetInt ("feet_pulled"));
        Assert.Equal (82, PlayerPrefs.GetInt ("avg_pull"));
        // A stat edited outside the game and a deleted check key make the next result leave the
        // stats unchanged and log both mismatches.
        PlayerPrefs.SetInt ("feet_pulled", 99999);
        PlayerPrefs.DeleteKey ("total_points_ec");
        controller.PullingResults ();
        Assert.Equal (99999, PlayerPrefs.GetInt ("feet_pulled"));
        Assert.Contains ("Feet don't match!", Said);
        Assert.Contains ("Points don't match!", Said);
        // After the mismatch, the ranking coroutine reports that the ranking was not submitted.
        controller.StartCoroutine (sc.SubmitRanking ());
        Assert.Contains ("Ranking not submitted", Said);
    }

    [Fact]
    public void AfterThePullTheArenaReloadsOrTheGarageOpens ()
    {
        Open (true);
        // The reload must create a new Controller; the two steps give the load time to finish.
        Controller first = controller;
        controller.PullAgainButton ();
        Steps (2);
        Assert.Equal ("Arena", Application.loadedLevelName);
        Assert.NotSame (first, controller);
        // The garage button clears a pending pull-off and loads the garage within one frame.
        sc.pulloff_round = true;
        controller.GarageButton ();
        Scenes.Step ();
        Assert.Equal ("Garage", Application.loadedLevelName);
        Assert.False (sc.pulloff_round);
    }

    [Theory]
    [InlineData (0)]
    [InlineData (1)]
    [InlineData (2)]
    public void CamerasCycleAndGetTheQualitysPostProcessing (int quality)
    {
        // Quality 0 gets no post-processing profile, 1 gets the medium profile and 2 the high one,
        // on every camera.
        PlayerPrefs.SetInt ("quality_level", quality);
        Open (true);
        controller.PullButton ();
        // From the vehicle's first camera, two switches reach the bleacher camera and a third
        // wraps back to the first.
        controller.SwitchCameras ();
        controller.SwitchCameras ();
        GameObject[] cameras = { controller.vc.cameras [0], controller.vc.cameras [1], controller.bleacher_camera.gameObject };
        Assert.Equal (new [] { false, false, true }, cameras.Select (c => c.activeSelf));
        PostProcessingProfile expected = quality == 0 ? null : quality == 1 ? controller.PP_med : controller.PP_high;
        // The ?. lets a camera with no PostProcessingBehaviour count as a null profile for quality
        // 0.
        Assert.All (cameras, c => Assert.Same (expected, c.GetComponent<PostProcessingBehaviour> ()?.profile));
        controller.SwitchCameras ();
        Assert.True (cameras [0].activeSelf);
    }

    [Fact]
    public void SubmitChallengeOpensThePageWithTheCodedIdAndThePull ()
    {
        Open (true);
        // Spaces in the class and level become underscores, 250.4 feet is sent as 250, and the
        // device id goes through sc.EC.
        sc.competition_class = "Super Farm";
        sc.competition_level = "Grand National";
        controller.pull_distance = 250.4f;
        controller.SubmitChallenge ();
        // The request is found in the captured console output.
        Assert.Contains ("action=SubmitChallenge&device_id=" + sc.EC (PlayerPrefs.GetString ("device_id"))
            + "&vehicle_class=Super_Farm&comp_level=Grand_National&feet_pulled=250", Said);
    }

    [Fact]
    public void ExhaustDirtAndNeedlesFollowTheEngine ()
    {
        Open (true);
        controller.PullButton ();
        Scenes.Run (3f);
        Pedals.throttleInput = 1f;
        // Eight seconds at full throttle, so the engine is well above idle before the effects are
        // read.
        Scenes.Run (8f);
        Drivetrain dt = controller.dt;
        // Exhaust emission is the rpm as a percentage of maxRPM, checked to three decimals.
        Assert.Equal (dt.rpm / dt.maxRPM * 100f, controller.vc.exhausts [0].GetComponent<ParticleSystem> ().emissionRate, 3);
        Assert.True (controller.vehicle.GetComponentsInChildren<Dirt> () [0].PS.emissionRate > 50f);
        Assert.NotEqual (Quaternion.identity, controller.rpm_needle.localRotation);
        Assert.NotEqual (Quaternion.identity, controller.boost_needle.localRotation);
        // The driver has moved away from the position the vehicle controller saved at the start.
        Assert.NotEqual (controller.vc.driver_orig_location, controller.vc.driver.localPosition);
    }

    [Fact]
    public void FansFillTheStandsByQualityTheWheelTurnsAndTheFrameRateShows ()
    {
        // Indexed by quality; index 1 stays unused, since only qualities 0 and 2 are opened.
        int[] fans = new int[3];
        foreach (int quality in new [] { 0, 2 }) {
            PlayerPrefs.SetInt ("quality_level", quality);
            Open (true);
            fans [quality] = UnityEngine.Object.FindObjectsOfType<Transform> ().Count (t => t.name == "fans(Clone)");
        }
        // Low quality must place at least one group of fans, and fewer than high quality.
        Assert.InRange (fans [0], 1, fans [2] - 1);
        // Read from the quality 2 arena, opened last; 0.2 seconds must turn the Ferris wheel.
        Quaternion wheel = Find<FerrisWheel> ().transform.localRotation;
        Scenes.Run (0.2f);
        Assert.NotEqual (wheel, Find<FerrisWheel> ().transform.localRotation);
        // The FPS label includes the resolution tag.
        Assert.Contains ("FPS@(1080)", Find<FPS> ().GetComponent<UILabel> ().text);
    }
}
