/*
 * Exercises the garage scene end to end through the shared fixture: each test seeds saved
 * preferences, opens the garage, presses menu handlers on `gmc` and reads back state on `gc`, `sc`
 * and `PlayerPrefs`. Scene loads and start-up work only take effect after `Scenes.Step`,
 * `Scenes.Run` or `Steps`, so several tests advance frames before asserting. External effects are
 * checked through the `Said` log, including opened links, unpaid store purchases and challenge
 * requests, and through the `Billing` and `Engine` flags.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GarageTests : Fresh
{
    [Fact]
    public void OpeningTheGarageLoadsTheSavedGame ()
    {
        Saved (1234, "garden_blue");
        PlayerPrefs.SetInt ("garden_blue:engine_level_1", 3);
        PlayerPrefs.SetInt ("Garden_points", 60);
        PlayerPrefs.SetFloat ("music_volume", 0.4f);
        PlayerPrefs.SetInt ("quality_level", 2);
        // Values are written before `Open`, so the garage's start-up load is what must pick them
        // up.
        PlayerPrefs.Save ();
        Open ();
        // The step lets start-up logic run before music volume and the labels are checked.
        Scenes.Step ();
        Assert.Equal (1234, gc.player_money);
        Assert.Equal (3, gc.GetVehicleStats ("garden_blue").engine_level_1);
        Assert.True (gc.VehicleOwned ("garden_blue"));
        Assert.Equal (60, gc.garden_points);
        Assert.True (gmc.quality_high.value);
        Assert.Equal (0.4f, gc.garage_music.volume);
        Assert.True (gc.garage_music.isPlaying);
        Assert.Equal ("$1,234", gmc.money_label.text);
        Assert.Equal ("Your ID: " + PlayerPrefs.GetString ("device_id"), gmc.device_id_label.text);
    }

    [Fact]
    public void ANewGameStartsWithTheScenesMoneyAndADeviceId ()
    {
        Open ();
        Assert.Equal (50000, gc.player_money);
        Assert.False (gc.VehicleOwned ("garden_blue"));
        Assert.True (gmc.quality_medium.value);
        Assert.Equal (SystemInfo.deviceUniqueIdentifier, PlayerPrefs.GetString ("device_id"));
    }

    [Fact]
    public void AClassMarksTheVehiclesStillToBuy ()
    {
        Saved (50000, "garden_red");
        Open ();
        gmc.SelectClassGardenTractor ();
        // With `garden_red` owned, only the unowned `garden_blue` keeps its purchase label after
        // the class is chosen.
        Assert.True (gmc.garden_blue_purchase_label.activeSelf);
        Assert.False (gmc.garden_red_purchase_label.activeSelf);
        gmc.ToggleVehicleType ();
        // Toggling the vehicle type clears the chosen class back to an empty string.
        Assert.Equal (string.Empty, gc.chosen_class);
    }

    [Fact]
    public void AVehicleShowsItsNamePriceAndPanel ()
    {
        Open ();
        gmc.SelectVehiclegarden_blue ();
        Assert.Equal ("Baby Blue", gmc.vehicle_name.text);
        Assert.Equal ("$40,000", gmc.purchase_price.text);
        Assert.Equal ("garden_blue", gc.vehicle_on_display.name);
        Assert.True (gmc.NotPurchasedContainer.activeSelf);
        Assert.False (gmc.PurchasedContainer.activeSelf);
    }

    [Fact]
    public void BuyingAVehicleIsPaidAndSaved ()
    {
        Open ();
        gmc.SelectClassGardenTractor ();
        gmc.SelectVehiclegarden_blue ();
        // The class and vehicle must both be selected first, because the purchase acts on the
        // current selection.
        gmc.PurchaseVehicle ();
        Assert.Equal ("Vehicle Purchased", gmc.purchase_container_message.text);
        Assert.Equal (10000, PlayerPrefs.GetInt ("player_money"));
        Assert.Equal (1, PlayerPrefs.GetInt ("garden_blue:is_owned"));
        Assert.True (gmc.PurchasedContainer.activeSelf);
        Assert.False (gmc.garden_blue_purchase_label.activeSelf);
    }

    [Fact]
    public void BuyingWithoutTheMoneyIsRefused ()
    {
        Open ();
        gmc.SelectClassSuperSemi ();
        gmc.SelectVehiclePeterbilt379 ();
        // The message object stays hidden until a purchase is attempted.
        Assert.False (gmc.purchase_container_message.gameObject.activeSelf);
        gmc.PurchaseVehicle ();
        Assert.Equal ("Not Enough Money", gmc.purchase_container_message.text);
        // Running 3.5 seconds lets the refusal message hide itself; a second refused purchase must
        // show it again.
        Scenes.Run (3.5f);
        Assert.False (gmc.purchase_container_message.gameObject.activeSelf);
        gmc.PurchaseVehicle ();
        Assert.True (gmc.purchase_container_message.gameObject.activeSelf);
        // Both refusals leave the new-game balance and ownership unchanged.
        Assert.Equal (50000, gc.player_money);
        Assert.False (gc.VehicleOwned ("Peterbilt379"));
    }

    [Fact]
    public void SellingAVehicleGivesItsPriceBack ()
    {
        Saved (1000, "IH1066");
        Open ();
        gmc.SelectClassSuperFarm ();
        gmc.SelectVehicleIH1066 ();
        gmc.SellVehicle ();
        Assert.Equal ("Vehicle Sold", gmc.purchase_container_message.text);
        // 1000 held plus a 50000 sale price gives 51000, and ownership is written back as 0.
        Assert.Equal (51000, PlayerPrefs.GetInt ("player_money"));
        Assert.Equal (0, PlayerPrefs.GetInt ("IH1066:is_owned"));
    }

    [Fact]
    public void AnUpgradeIsPaidShownAndSaved ()
    {
        Saved (50000, "garden_blue");
        Open ();
        gmc.SelectClassGardenTractor ();
        gmc.SelectVehiclegarden_blue ();
        gmc.engine_level_1_button ();
        // The first level of an upgrade costs 111.
        Assert.Equal (50000 - 111, gc.player_money);
        Assert.Equal (1, PlayerPrefs.GetInt ("garden_blue:engine_level_1"));
        // Each upgrade shows one block per level, and only the first block becomes opaque at level
        // 1.
        Assert.Equal (new [] { 1f, 0f, 0f, 0f, 0f }, gmc.engine_blocks_1.Select (b => b.alpha));
        Assert.True (gmc.engine_button_1.activeSelf);
    }

    [Fact]
    public void UpgradePricesGrowWithTheLevelUpToFiveAndNeedTheMoney ()
    {
        Saved (2000, "garden_blue");
        Open ();
        gmc.SelectClassGardenTractor ();
        gmc.SelectVehiclegarden_blue ();
        for (int i = 0; i < 5; i++)
            gmc.fi_level_2_button ();
        // Levels 1 to 5 cost 111 × level, so five presses cost 1665 and leave 335; the button for
        // the next tier disappears at level 5.
        Assert.Equal (2000 - (111 + 222 + 333 + 444 + 555), gc.player_money);
        Assert.False (gmc.fi_button_2.activeSelf);
        Assert.True (gmc.fi_button_1.activeSelf);
        for (int i = 0; i < 3; i++)
            gmc.fuel_system_level_3_button ();
        // From 335, level 1 (111) and level 2 (222) leave 2, so the third press at 333 is refused
        // and the level stays at 2.
        Assert.Equal (2, gc.GetVehicleStats ("garden_blue").fuel_system_level_3);
        // The balance is also expected to be saved, not only held in memory.
        Assert.Equal (2, PlayerPrefs.GetInt ("player_money"));
    }

    [Theory]
    [InlineData ("LM_turbine", "engine_compressor_label", "nozzles_label", "engine_rods_label")]
    [InlineData ("MM_turbine", "engine_compressor_label", "nozzles_label", "engine_rods_label")]
    [InlineData ("LM_allison", "sc_manifold_label", "sparkplugs_label", "turbo_blades_label")]
    [InlineData ("garden_blue", "turbo_blades_label", "injectors_label", "sc_manifold_label")]
    [InlineData ("Chevy1979FWD", "FILabel", "sparkplugs_label", "FISwitcher")]
    public void PartLabelsFollowTheEngineKind (string vehicle, string shown, string fuel_shown, string hidden)
    {
        Saved (500000, vehicle);
        Open ();
        // Class and vehicle are set directly from `sc.vehicle_classes`, so each theory row can use
        // any vehicle without its own select handler.
        gc.chosen_class = sc.vehicle_classes [vehicle];
        gc.chosen_vehicle = vehicle;
        // Opening an upgrade panel relabels parts by engine kind, giving one shown label, one fuel
        // label and one hidden label per row.
        gmc.other_level_1_button ();
        Assert.True (Part (shown).activeSelf);
        Assert.True (Part (fuel_shown).activeSelf);
        Assert.False (Part (hidden).activeSelf);
    }

    /// <summary>
    /// Reflection reads a field of `gmc` by name, so each theory row can pass part names as
    /// strings; `GetField` with only a name finds public fields only.
    /// </summary>
    static GameObject Part (string field) { return (GameObject)typeof (GarageMenuController).GetField (field).GetValue (gmc); }

    [Fact]
    public void LevelsShowThePointsStillNeeded ()
    {
        Saved (50000);
        PlayerPrefs.SetInt ("Garden_points", 60);
        Open ();
        gmc.SelectClassGardenTractor ();
        gmc.CompetitionLevelCompute ();
        Assert.Equal ("Class Points \n60", gmc.class_points.text);
        Assert.False (gmc.state_points.gameObject.activeSelf);
        Assert.True (gmc.regional_points.gameObject.activeSelf);
        // With 60 points the state line is hidden, and the remaining counts of 140 and 940 match
        // thresholds of 200 and 1000.
        Assert.Equal ("140 Points Required", gmc.regional_points.text);
        Assert.Equal ("940 Points Required", gmc.grand_national_points.text);
    }

    [Fact]
    public void GoingPullingHandsThePullToTheArena ()
    {
        Saved (50000, "garden_blue");
        PlayerPrefs.SetInt ("garden_blue:engine_level_2", 2);
        PlayerPrefs.SetInt ("garden_blue:other_level_3", 1);
        Open ();
        gmc.SelectClassGardenTractor ();
        gmc.SelectVehiclegarden_blue ();
        Assert.False (gmc.arena_loading_screen.activeSelf);
        gmc.SelectState ();
        // The loading screen must appear as soon as a level is chosen, before the scene load is
        // stepped.
        Assert.True (gmc.arena_loading_screen.activeSelf);
        Steps (2);
        Assert.Equal ("Arena", Application.loadedLevelName);
        Assert.Equal ("garden_blue", sc.vehicle_to_pull);
        Assert.Equal ("Garden", sc.competition_class);
        Assert.Equal ("State", sc.competition_level);
        Assert.False (sc.no_fi);
        // Saved upgrade levels add up: engine level 2 plus other level 1 gives 3.
        Assert.Equal (3, sc.upgrade_count);
    }

    [Fact]
    public void AVehicleWithoutForcedInductionPullsAsNoFi ()
    {
        Saved (50000, "Chevy1979FWD");
        Open ();
        gmc.SelectClassSuperModifiedFWDTruck ();
        gmc.SelectVehicleChevy1979FWD ();
        gmc.SelectGrandNational ();
        // A vehicle with no forced induction is passed to the arena with `no_fi` set.
        Assert.True (sc.no_fi);
        Assert.Equal ("Grand National", sc.competition_level);
    }

    [Fact]
    public void OptionsAreAppliedAndSaved ()
    {
        Open ();
        gmc.music_slider.value = 0.3f;
        gmc.sound_slider.value = 0.6f;
        gmc.quality_high.value = true;
        gmc.ApplyOptions ();
        // Choosing high must clear the medium toggle when options are applied.
        Assert.False (gmc.quality_medium.value);
        Assert.Equal (0.3f, gc.garage_music.volume);
        Assert.Equal (0.3f, PlayerPrefs.GetFloat ("music_volume"));
        Assert.Equal (0.6f, PlayerPrefs.GetFloat ("volume"));
        Assert.Equal (2, PlayerPrefs.GetInt ("quality_level"));
        // Quality level 2 is applied to the engine as well as saved.
        Assert.Equal (2, QualitySettings.GetQualityLevel ());
    }

    [Fact]
    public void BuyingMoneyAddsOnlyWhatTheStorePaid ()
    {
        Open ();
        gmc.Buy50k ();
        Assert.Equal (50000, gc.player_money);
        // An unpaid store answer only logs a message and adds no money.
        Assert.Contains ("com.bowengames.pullingusa2.50000 not paid", Said);
        Billing.answer_paid = true;
        gmc.Buy150k ();
        // After the paid answer is enabled, 50000 plus 150000 gives 200000, and it is saved.
        Assert.Equal (200000, PlayerPrefs.GetInt ("player_money"));
        Assert.Equal ("$150,000 Purchased!", gmc.money_purchased_label.text);
    }

    [Fact]
    public void LinksOpenTheSiteOrTheStoreOfThePlatform ()
    {
        Open ();
        gmc.WebsiteButton ();
        gmc.GooglePlayButton ();
        gmc.FUSAButton ();
        // The platform flags are switched so the same `FUSAButton` opens the other store's page.
        gc.is_google = false;
        gc.is_apple = true;
        gmc.AppleButton ();
        gmc.FUSAButton ();
        Assert.Contains ("open url: http://www.pullinggames.example", Said);
        Assert.Contains ("open url: market://search?q=pub:Ralverio Games LLC", Said);
        Assert.Contains ("open url: market://details?id=com.fenmedex.farmingusa2", Said);
        Assert.Contains ("open url: itms-apps://itunes.apple.com/us/artist/id785904638", Said);
        // Exactly one logged line may open an app page under that scheme.
        Assert.Single (Said.Split ('\n'), l => l.StartsWith ("open url: itms-apps://itunes.apple.com/us/app/"));
    }

    [Fact]
    public void RanksComeFromTheServerAndShowInTheTable ()
    {
        Saved (50000);
        PlayerPrefs.SetInt ("Garden_points", 30);
        PlayerPrefs.SetInt ("Pro Stock_points", 20);
        Open ();
        // The ranking submission sends the class points and these values, and the step lets the
        // coroutine finish.
        sc.UpdateTP (100);
        sc.UpdateFP (5000);
        sc.UpdateAP (220);
        gc.StartCoroutine (sc.SubmitRanking ());
        Scenes.Step ();
        gmc.UpdateRankTable ();
        Assert.Equal ("4 Ranked Players", gmc.rank_players.text);
        // The first value is 50, the sum of the 30 and 20 saved class points, not the 100 passed
        // to `UpdateTP`.
        Assert.Equal ("50\n5000\n220", gmc.rank_value.text);
        Assert.Equal ("2\n2\n2", gmc.rank_pos.text);
    }

    [Fact]
    public void ChallengesAreReceivedAndStaleCompletionsDropped ()
    {
        Saved (50000);
        PlayerPrefs.SetString ("challenge_completed_ids", "2|9|19");
        PlayerPrefs.SetString ("challenge_9", "Garden|State|100");
        Open ();
        Scenes.Step ();
        // A start-up step replaces the challenge list with the received ids.
        Assert.Equal ("1|2|3", PlayerPrefs.GetString ("challenge_ids"));
        Assert.Equal ("Super_Farm|State|250", PlayerPrefs.GetString ("challenge_2"));
        // Completed ids not in the received list are dropped, so "2|9|19" becomes "2", and the
        // stored text for 9 is deleted.
        Assert.Equal ("2", PlayerPrefs.GetString ("challenge_completed_ids"));
        Assert.False (PlayerPrefs.HasKey ("challenge_9"));
        Assert.Equal ("New Challenge Received!", gmc.new_challenge_label.text);
        gc.ViewChallenges ();
        // The challenges request carries the device id encoded through `sc.EC`.
        Assert.Contains ("ViewChallenges&device_id=" + sc.EC (PlayerPrefs.GetString ("device_id")), Said);
    }

    [Fact]
    public void ACloudBackupRestoresMoneyPointsAndVehicles ()
    {
        Saved (7000, "JD3650");
        PlayerPrefs.SetInt ("Super Farm_points", 80);
        Open ();
        Assert.False (gmc.CloudBackupPanel.activeSelf);
        gmc.CloudBackupPanelButton ();
        gmc.CloudBackupSignInOutButton ();
        // Signing in completes on the next step, which enables restore and relabels the button.
        Scenes.Step ();
        Assert.True (gmc.cloud_restore_button.activeSelf);
        Assert.Equal ("Sign out", gmc.cloud_signinout_label.text);
        gmc.CloudBackup_Backup ();
        // Money, points and ownership are cleared after the backup so that the restore has
        // something visible to undo.
        gc.player_money = 0;
        gc.super_farm_points = 0;
        gc.CloudBackupVehiclePurchase (false, "JD3650");
        gmc.CloudBackup_Restore ();
        Assert.Equal (7000, PlayerPrefs.GetInt ("player_money"));
        Assert.Equal (80, gc.super_farm_points);
        Assert.Equal (1, PlayerPrefs.GetInt ("JD3650:is_owned"));
        // A successful restore shows no cloud error text.
        Assert.DoesNotContain ("Cloud", gmc.new_challenge_label.text);
    }

    [Fact]
    public void CloudErrorsShowTheirMessage ()
    {
        Open ();
        gmc.CloudBackup_Backup ();
        // A backup before signing in fails with a message.
        Assert.Equal ("Cloud Save Error!", gmc.new_challenge_label.text);
        gmc.CloudBackupSignInOutButton ();
        gmc.CloudBackup_Restore ();
        Assert.Equal ("Cloud Restore Error!", gmc.new_challenge_label.text);
        // The failed restore leaves the new-game balance untouched.
        Assert.Equal (50000, gc.player_money);
    }

    [Fact]
    public void GameNewsKeepsTheHuntingUsaAddress ()
    {
        Open ();
        Assert.Equal ("http://www.game-studio.example/huntingusa", gc.huntingusa_url);
        // Exactly two of the four cross-promotion buttons are active.
        Assert.Equal (2, new [] { gmc.hunting_usa_button, gmc.more_fusa_button, gmc.farming_usa_button, gmc.more_husa_button }.Count (b => b.activeSelf));
        gmc.HUSAButton ();
        Assert.Contains ("open url: http://www.game-studio.example/huntingusa", Said);
    }

    [Fact]
    public void TheExpansionFileIsFoundInItsFolder ()
    {
        // A fresh temporary folder stands in for the expansion directory and is deleted at the
        // end.
        string folder = Directory.CreateTempSubdirectory ().FullName;
        Open ();
        gc.expPath = folder;
        gc.obb_download_failed = true;
        gc.RetryDownload ();
        // With the folder still empty, a retry finds no file and the failed flag stays set.
        Assert.Null (gc.mainPath);
        Assert.True (gc.obb_download_failed);
        File.WriteAllText (Path.Combine (folder, "main.1.com.bowengames.pullingusa2.obb"), "");
        // Once a file with the expected name exists, the update check records its full path and
        // clears the failure.
        gc.CheckOBBDownloadUpdate ();
        Assert.Equal (Path.Combine (folder, "main.1.com.bowengames.pullingusa2.obb"), gc.mainPath);
        Assert.False (gc.obb_download_failed);
        Directory.Delete (folder, true);
    }

    [Fact]
    public void QuitEndsTheGame ()
    {
        Open ();
        gc.Quit ();
        Assert.True (Engine.quit);
    }

    [Fact]
    public void BackFromTheArenaThePulledVehicleIsSelected ()
    {
        // The helper pulls from the garage at county level and leaves the game in the arena.
        PullFromGarage (m => m.SelectCounty ());
        SceneController pulled = sc;
        controller.GarageButton ();
        Steps (2);
        Assert.Equal ("Garage", Application.loadedLevelName);
        // The same `SceneController` instance survives the load back to the garage and carries the
        // pulled vehicle.
        Assert.Same (pulled, sc);
        Assert.Equal ("garden_blue", gc.chosen_vehicle);
        Assert.Equal ("Garden", gc.chosen_class);
        Assert.Equal ("garden_blue", gc.vehicle_on_display.name);
        Assert.True (gmc.GardenToggle.GetComponent<UIToggle> ().value);
        // The menu's tween is expected to be reversed when the garage reopens on the pulled
        // vehicle.
        Assert.False (gmc.mmsa.GetComponent<TweenPosition> ().forward);
    }
}
