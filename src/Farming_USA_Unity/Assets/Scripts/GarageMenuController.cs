/*
 * Drives a garage menu. Button handlers write the chosen class, vehicle and competition level into
 * the shared GarageController `gc`, then redraw labels, panels and upgrade bars from what `gc`
 * reports. Choosing a class refreshes the purchase tags for that class. Choosing a vehicle
 * displays it and switches between the purchased and not-purchased panels. Buying or upgrading
 * goes through `gc` first, and the display is redrawn only after `gc` accepts. Start fills the
 * engine and fuel lists and the settings widgets. Update restores a previous selection from
 * `gc.sc` once, keeps the money, device ID and cloud panel current every frame, and hides timed
 * messages set by ShowMessage.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// MonoBehaviour whose public methods are wired as UI callbacks. Start reads `gc` directly, so `gc`
/// must be assigned before the object starts.
/// </summary>
public class GarageMenuController : MonoBehaviour
{
    /// <summary>
    /// Holds the shared selection state that every handler here reads and writes: chosen_class,
    /// chosen_vehicle and chosen_competition_level. The methods dereference it without null checks.
    /// </summary>
    public GarageController gc;
    /// <summary>
    /// Counts up toward zero from minus the display time. ShowMessage sets it negative, Update adds
    /// the frame time, and the label is hidden once the value rises above zero. A value of -3
    /// therefore expires after about three seconds of frames.
    /// </summary>
    public float message_timer;
    /// <summary>
    /// The one label currently being timed. Update sets it to null when the timer expires, and
    /// ShowMessage replaces it on each call.
    /// </summary>
    public UILabel active_message;
    /// <summary>
    /// Rewritten every frame by Update with the formatted player money.
    /// </summary>
    public UILabel money_label;
    public UILabel money_purchased_label;
    /// <summary>
    /// Ranking labels filled only by UpdateRankTable from PlayerPrefs values.
    /// </summary>
    public UILabel rank_players;
    public UILabel rank_value;
    public UILabel rank_pos;
    public UISlider music_slider;
    public UISlider sound_slider;
    public UIToggle quality_low;
    public UIToggle quality_medium;
    public UIToggle quality_high;
    /// <summary>
    /// Shown by each competition-level handler just before gc.StartPull is called.
    /// </summary>
    public GameObject arena_loading_screen;
    public GameObject quit_button;
    public GameObject more_apple_button;
    public GameObject more_google_button;
    public GameObject more_amazon_button;
    public GameObject more_fusa_button;
    public GameObject more_husa_button;
    public GameObject hunting_usa_button;
    public GameObject farming_usa_button;
    /// <summary>
    /// Filled lazily in Update from the "device_id" PlayerPrefs key. While it is empty,
    /// device_id_label is left untouched.
    /// </summary>
    public string device_id;
    public UILabel device_id_label;
    /// <summary>
    /// Also used as the target for cloud save and restore error messages.
    /// </summary>
    public UILabel new_challenge_label;
    public GameObject selected_vehicle_container;
    /// <summary>
    /// Panels whose TweenPosition components Update toggles once, when it restores the previous
    /// selection.
    /// </summary>
    public GameObject mmsa;
    public GameObject vsmha;
    public GameObject mmha;
    public GameObject vsb;
    /// <summary>
    /// Per-vehicle purchase tags. UpdatePurchaseLabels keeps a tag visible only while gc does not
    /// report that vehicle as owned.
    /// </summary>
    public GameObject DodgeRam_purchase_label;
    public GameObject Duramax_Dually_purchase_label;
    public GameObject FordF350_purchase_label;
    public GameObject DodgeRam_SS_purchase_label;
    public GameObject Duramax_Dually_SS_purchase_label;
    public GameObject FordF350_SS_purchase_label;
    public GameObject MidnightGambler_purchase_label;
    public GameObject HogWild_purchase_label;
    public GameObject twd_tbucket_purchase_label;
    public GameObject twd_tbucket_pw_purchase_label;
    public GameObject Peterbilt379_purchase_label;
    public GameObject KenworthK100_purchase_label;
    public GameObject MackSemi_purchase_label;
    public GameObject Chevy1979FWD_purchase_label;
    public GameObject Dodge1974FWD_purchase_label;
    public GameObject Ford1972FWD_purchase_label;
    public GameObject IH1066_purchase_label;
    public GameObject JD3650_purchase_label;
    public GameObject Ford8000_purchase_label;
    public GameObject PS_Xtreme_purchase_label;
    public GameObject PS_Remedy_purchase_label;
    public GameObject PS_Rocky_purchase_label;
    public GameObject JD7280_purchase_label;
    public GameObject Case275_purchase_label;
    public GameObject NH120_purchase_label;
    public GameObject LM_allison_purchase_label;
    public GameObject LM_v8_purchase_label;
    public GameObject LM_turbine_purchase_label;
    public GameObject LM_r3350_purchase_label;
    public GameObject UM_allison_purchase_label;
    public GameObject UM_v8_purchase_label;
    public GameObject UM_turbine_purchase_label;
    public GameObject MM_allison_purchase_label;
    public GameObject MM_v8_purchase_label;
    public GameObject MM_turbine_purchase_label;
    public GameObject garden_blue_purchase_label;
    public GameObject garden_red_purchase_label;
    public GameObject garden_green_purchase_label;
    /// <summary>
    /// ChooseSelectedVehicleContainer activates one of these two panels and deactivates the other,
    /// depending on whether the chosen vehicle is owned.
    /// </summary>
    public GameObject PurchasedContainer;
    public GameObject NotPurchasedContainer;
    /// <summary>
    /// Set by the SelectVehicle handlers and by the one-time restore in Update.
    /// </summary>
    public UILabel vehicle_name;
    public UILabel purchase_price;
    public UILabel purchase_container_message;
    /// <summary>
    /// Filled by CompetitionLevelCompute. Each of the four requirement labels below is hidden once
    /// the class reaches that level's threshold.
    /// </summary>
    public UILabel class_points;
    public UILabel state_points;
    public UILabel regional_points;
    public UILabel national_points;
    public UILabel grand_national_points;
    /// <summary>
    /// Guards the one-time restore in Update. Update clears it as the first step of that block, so
    /// the restore runs at most once per instance.
    /// </summary>
    public bool try_setup = true;
    /// <summary>
    /// Engine-type lists keyed by the internal vehicle IDs stored in gc.chosen_vehicle. Start
    /// replaces whatever the inspector assigned. CalculateGarageLabels tests membership to pick
    /// part labels, and one ID can appear in several lists.
    /// </summary>
    public List<string> turbine_vehicles = new List<string>();
    public List<string> turbo_vehicles = new List<string>();
    public List<string> sc_vehicles = new List<string>();

    /// <summary>
    /// Fuel lists that CalculateGarageLabels checks after turbine_vehicles. An ID that is in
    /// neither list and is not a turbine leaves the fuel-part labels unchanged.
    /// </summary>
    public List<string> diesel_vehicles = new List<string>();
    public List<string> alcohol_vehicles = new List<string>();
    /// <summary>
    /// Bar sprites for each upgrade row. SetGarageUpgradeLevels indexes 0 through 4, so every array
    /// needs at least five entries.
    /// </summary>
    public UISprite[] engine_blocks_1;
    public UISprite[] engine_blocks_2;
    public UISprite[] engine_blocks_3;
    public UISprite[] fi_blocks_1;
    public UISprite[] fi_blocks_2;
    public UISprite[] fi_blocks_3;
    public UISprite[] fs_blocks_1;
    public UISprite[] fs_blocks_2;
    public UISprite[] fs_blocks_3;
    public UISprite[] other_blocks_1;
    public UISprite[] other_blocks_2;
    public UISprite[] other_blocks_3;
    /// <summary>
    /// Upgrade buttons, one per row. SetGarageUpgradeLevels hides each button once its matching
    /// level reaches 5.
    /// </summary>
    public GameObject engine_button_1;
    public GameObject engine_button_2;
    public GameObject engine_button_3;
    public GameObject fi_button_1;
    public GameObject fi_button_2;
    public GameObject fi_button_3;
    public GameObject fs_button_1;
    public GameObject fs_button_2;
    public GameObject fs_button_3;
    public GameObject other_button_1;
    public GameObject other_button_2;
    public GameObject other_button_3;
    /// <summary>
    /// Part-name labels that CalculateGarageLabels switches on or off according to the chosen
    /// vehicle's list membership.
    /// </summary>
    public GameObject engine_rods_label;
    public GameObject engine_cam_label;
    public GameObject engine_heads_label;
    public GameObject engine_compressor_label;
    public GameObject engine_gasturbine_label;
    public GameObject engine_powerturbine_label;
    public GameObject turbo_blades_label;
    public GameObject turbo_intercooler_label;
    public GameObject sc_manifold_label;
    public GameObject sc_compressor_label;
    /// <summary>
    /// Shown alternately: FISwitcher for vehicles in turbo_vehicles or sc_vehicles, FILabel for
    /// every other vehicle.
    /// </summary>
    public GameObject FISwitcher;
    public GameObject FILabel;
    public GameObject sparkplugs_label;
    public GameObject ignition_controller_label;
    public GameObject injectors_label;
    public GameObject fass_label;
    public GameObject nozzles_label;
    /// <summary>
    /// Tab toggles. The restore in Update clicks them through SendMessage("OnClick") to reopen the
    /// tabs for a restored class.
    /// </summary>
    public GameObject TrucksToggle;
    public GameObject TractorsToggle;
    public GameObject GardenToggle;
    public GameObject SuperFarmToggle;
    public GameObject ProStockToggle;
    public GameObject SuperStockToggle;
    public GameObject MiniToggle;
    public GameObject UnlimitedToggle;
    public GameObject SuperFWDToggle;
    public GameObject SuperSemiToggle;
    public GameObject SuperStockTruckToggle;
    public GameObject TWDToggle;
    public GameObject WorkStockToggle;
    /// <summary>
    /// Cloud backup panel and its controls. Update refreshes them every frame while the panel is
    /// active in the hierarchy.
    /// </summary>
    public GameObject CloudBackupPanel;
    public GameObject cloud_status_label;
    public GameObject cloud_restore_button;
    public GameObject cloud_backup_button;
    public UILabel cloud_signinout_label;

    /// <summary>
    /// Shows text on label and schedules it to hide after time_to_show seconds by making
    /// message_timer negative. Only one label is timed at a time: a new call replaces
    /// active_message and restarts the countdown from the new duration.
    /// </summary>
    public void ShowMessage(UILabel label, string text, float time_to_show)
    {
        message_timer = -time_to_show;
        label.text = text;
        active_message = label;
        active_message.gameObject.SetActive(true);
    }
    /// <summary>
    /// Asks gc to buy gc.chosen_vehicle and maps the result code to a message: 0 purchased, 1 not
    /// enough money, 2 select a class. Any other code shows nothing.
    /// </summary>
    public void PurchaseVehicle()
    {
        int i = gc.PurchaseVehicle(gc.chosen_vehicle);
        switch (i)
        {
            case 0:
                ShowMessage(purchase_container_message, "Vehicle Purchased", 3f);
                // ChooseSelectedVehicleContainer re-reads ownership so the panels follow the
                // purchase at once. UpdatePurchaseLabels then hides this vehicle's tag.
                ChooseSelectedVehicleContainer();
                UpdatePurchaseLabels();
                break;
            case 1:
                ShowMessage(purchase_container_message, "Not Enough Money", 3f);
                break;
            case 2:
                ShowMessage(purchase_container_message, "Select Vehicle Class", 3f);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Asks gc to sell gc.chosen_vehicle. A true result redraws the panels and tags the same way a
    /// purchase does. A false result shows the same class-selection text that PurchaseVehicle uses
    /// for code 2.
    /// </summary>
    public void SellVehicle()
    {
        var sold = gc.SellVehicle(gc.chosen_vehicle);
        if (sold)
        {
            // Redrawing after the sale lets UpdatePurchaseLabels show the sold vehicle's tag
            // again, because the tags are reset to visible before owned ones are hidden.
            ChooseSelectedVehicleContainer();
            UpdatePurchaseLabels();
            ShowMessage(purchase_container_message, "Vehicle Sold", 3f);
        } else
        {
            ShowMessage(purchase_container_message, "Select Vehicle Class", 3f);
        }
    }
    /// <summary>
    /// Each competition-level handler stores its level name in gc.chosen_competition_level, shows
    /// the loading screen, then calls gc.StartPull. Writing the level first means it is already in
    /// place when the pull starts.
    /// </summary>
    public void SelectCounty()
    {
        gc.chosen_competition_level = "County";
        arena_loading_screen.SetActive(true);
        gc.StartPull();
    }
    public void SelectState()
    {
        gc.chosen_competition_level = "State";
        arena_loading_screen.SetActive(true);
        gc.StartPull();
    }
    public void SelectRegional()
    {
        gc.chosen_competition_level = "Regional";
        arena_loading_screen.SetActive(true);
        gc.StartPull();
    }
    public void SelectNational()
    {
        gc.chosen_competition_level = "National";
        arena_loading_screen.SetActive(true);
        gc.StartPull();
    }
    public void SelectGrandNational()
    {
        // The level name contains a space and is stored exactly as written here.
        gc.chosen_competition_level = "Grand National";
        arena_loading_screen.SetActive(true);
        gc.StartPull();
    }
    /// <summary>
    /// Shows the chosen class's points and how many more points each higher level needs. The
    /// thresholds are 50 for State, 200 for Regional, 500 for National and 1000 for Grand National.
    /// With 120 points, State is hidden and the others read 80, 380 and 880.
    /// </summary>
    public void CompetitionLevelCompute()
    {
        class_points.text = "Class Points \n" + GetClassPoints();
        state_points.text = (50 - GetClassPoints()) + " Points Required";
        regional_points.text = (200 - GetClassPoints()) + " Points Required";
        national_points.text = (500 - GetClassPoints()) + " Points Required";
        grand_national_points.text = (1000 - GetClassPoints()) + " Points Required";
        // All four labels are shown first so that a class with fewer points than a previously
        // selected class shows its requirements again.
        state_points.gameObject.SetActive(true);
        regional_points.gameObject.SetActive(true);
        national_points.gameObject.SetActive(true);
        grand_national_points.gameObject.SetActive(true);

        // Hiding at >= keeps zero or negative requirement texts off screen. At exactly 50 points,
        // State would read 0, and it is hidden.
        if (GetClassPoints() >= 50)
        {
            state_points.gameObject.SetActive(false);
        }
        if (GetClassPoints() >= 200)
        {
            regional_points.gameObject.SetActive(false);
        }
        if (GetClassPoints() >= 500)
        {
            national_points.gameObject.SetActive(false);
        }
        if (GetClassPoints() >= 1000)
        {
            grand_national_points.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Maps gc.chosen_class to the matching points field on gc using exact, case-sensitive string
    /// comparisons. A null, empty or unknown class yields 0, so CompetitionLevelCompute then shows
    /// every requirement at its full threshold.
    /// </summary>
    public int GetClassPoints()
    {
        if (string.Equals(gc.chosen_class, "Work Stock Truck"))
        {
            return gc.work_stock_truck_points;
        }
        if (string.Equals(gc.chosen_class, "Super Stock Truck"))
        {
            return gc.super_stock_truck_points;
        }
        if (string.Equals(gc.chosen_class, "TWD Truck"))
        {
            return gc.twd_points;
        }
        if (string.Equals(gc.chosen_class, "Super Modified FWD Truck"))
        {
            return gc.super_modified_fwd_truck_points;
        }
        if (string.Equals(gc.chosen_class, "Super Semi"))
        {
            return gc.super_semi_points;
        }
        if (string.Equals(gc.chosen_class, "Super Farm"))
        {
            return gc.super_farm_points;
        }
        if (string.Equals(gc.chosen_class, "Pro Stock"))
        {
            return gc.pro_stock_points;
        }
        if (string.Equals(gc.chosen_class, "Super Stock"))
        {
            return gc.super_stock_points;
        }
        if (string.Equals(gc.chosen_class, "Limited Modified"))
        {
            return gc.limited_modified_points;
        }
        if (string.Equals(gc.chosen_class, "Unlimited Modified"))
        {
            return gc.unlimited_modified_points;
        }
        if (string.Equals(gc.chosen_class, "Mini Modified"))
        {
            return gc.mini_modified_points;
        }
        if (string.Equals(gc.chosen_class, "Garden"))
        {
            return gc.garden_points;
        }
        return 0;
    }
    /// <summary>
    /// Clears the chosen class. With an empty class, GetClassPoints returns 0 and
    /// UpdatePurchaseLabels matches no branch.
    /// </summary>
    public void ToggleVehicleType()
    {
        gc.chosen_class = string.Empty;
    }
    /// <summary>
    /// Each SelectClass handler stores one class name in gc.chosen_class and redraws that class's
    /// purchase tags. These names must match, character for character, the strings tested in
    /// GetClassPoints, UpdatePurchaseLabels and Update.
    /// </summary>
    public void SelectClassWorkStockTruck()
    {
        gc.chosen_class = "Work Stock Truck";
        UpdatePurchaseLabels();
    }
    public void SelectClassSuperStockTruck()
    {
        gc.chosen_class = "Super Stock Truck";
        UpdatePurchaseLabels();
    }
    public void SelectClassTWD()
    {
        gc.chosen_class = "TWD Truck";
        UpdatePurchaseLabels();
    }
    public void SelectClassSuperModifiedFWDTruck()
    {
        gc.chosen_class = "Super Modified FWD Truck";
        UpdatePurchaseLabels();
    }
    public void SelectClassSuperSemi()
    {
        gc.chosen_class = "Super Semi";
        UpdatePurchaseLabels();
    }
    public void SelectClassSuperFarm()
    {
        gc.chosen_class = "Super Farm";
        UpdatePurchaseLabels();
    }
    public void SelectClassProStock()
    {
        gc.chosen_class = "Pro Stock";
        UpdatePurchaseLabels();
    }
    public void SelectClassSuperStock()
    {
        gc.chosen_class = "Super Stock";
        UpdatePurchaseLabels();
    }
    public void SelectClassLimitedModified()
    {
        gc.chosen_class = "Limited Modified";
        UpdatePurchaseLabels();
    }
    public void SelectClassUnlimitedModified()
    {
        gc.chosen_class = "Unlimited Modified";
        UpdatePurchaseLabels();
    }
    public void SelectClassMiniModified()
    {
        gc.chosen_class = "Mini Modified";
        UpdatePurchaseLabels();
    }
    public void SelectClassGardenTractor()
    {
        // The class is stored as "Garden", and every comparison in this class uses that shorter
        // name.
        gc.chosen_class = "Garden";
        UpdatePurchaseLabels();
    }
    /// <summary>
    /// Each SelectVehicle handler shows a display name and prices the vehicle by a fixed class name
    /// rather than gc.chosen_class. It then stores the internal ID in gc.chosen_vehicle and
    /// refreshes the display. The "#,##0" format groups digits with the current culture's
    /// separator, so 25000 reads $25,000 in English.
    /// </summary>
    public void SelectVehicleDodgeRam()
    {
        vehicle_name.text = "White Horse";
        purchase_price.text = "$" + gc.GetVehiclePrice("Work Stock Truck").ToString("#,##0");
        gc.chosen_vehicle = "DodgeRam";
        // This must run after chosen_vehicle is set, because it displays the stored ID and checks
        // that ID's ownership.
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleDuramax_Dually()
    {
        vehicle_name.text = "Red Stallion";
        purchase_price.text = "$" + gc.GetVehiclePrice("Work Stock Truck").ToString("#,##0");
        gc.chosen_vehicle = "Duramax_Dually";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleFordF350()
    {
        vehicle_name.text = "Blue Ox";
        purchase_price.text = "$" + gc.GetVehiclePrice("Work Stock Truck").ToString("#,##0");
        gc.chosen_vehicle = "FordF350";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleDodgeRam_SS()
    {
        vehicle_name.text = "Hot Ram";
        purchase_price.text = "$" + gc.GetVehiclePrice("Super Stock Truck").ToString("#,##0");
        gc.chosen_vehicle = "DodgeRam_SS";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleDuramax_Dually_SS()
    {
        vehicle_name.text = "Black Heat";
        purchase_price.text = "$" + gc.GetVehiclePrice("Super Stock Truck").ToString("#,##0");
        gc.chosen_vehicle = "Duramax_Dually_SS";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleFordF350_SS()
    {
        vehicle_name.text = "Purple Lightning";
        purchase_price.text = "$" + gc.GetVehiclePrice("Super Stock Truck").ToString("#,##0");
        gc.chosen_vehicle = "FordF350_SS";
        ChooseSelectedVehicleContainer();
    }
    /// <summary>
    /// TWD vehicles are priced with the "TWD Truck" class. The four IDs set by these handlers are
    /// the ones UpdatePurchaseLabels checks for that class.
    /// </summary>
    public void SelectVehicleMidnightGambler()
    {
        vehicle_name.text = "Midnight Gambler";
        purchase_price.text = "$" + gc.GetVehiclePrice("TWD Truck").ToString("#,##0");
        gc.chosen_vehicle = "MidnightGambler";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleHogWild()
    {
        vehicle_name.text = "Hog Wild";
        purchase_price.text = "$" + gc.GetVehiclePrice("TWD Truck").ToString("#,##0");
        gc.chosen_vehicle = "HogWild";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicletwd_tbucket()
    {
        vehicle_name.text = "Mr T Bucket";
        purchase_price.text = "$" + gc.GetVehiclePrice("TWD Truck").ToString("#,##0");
        gc.chosen_vehicle = "twd_tbucket";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicletwd_tbucket_pw()
    {
        vehicle_name.text = "Pretty Wicked";
        purchase_price.text = "$" + gc.GetVehiclePrice("TWD Truck").ToString("#,##0");
        gc.chosen_vehicle = "twd_tbucket_pw";
        ChooseSelectedVehicleContainer();
    }
    /// <summary>
    /// The three FWD trucks appear only in alcohol_vehicles. CalculateGarageLabels therefore shows
    /// the plain FILabel and the spark plug labels for them.
    /// </summary>
    public void SelectVehicleChevy1979FWD()
    {
        vehicle_name.text = "Money Winner";
        purchase_price.text = "$" + gc.GetVehiclePrice("Super Modified FWD Truck").ToString("#,##0");
        gc.chosen_vehicle = "Chevy1979FWD";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleDodge1974FWD()
    {
        vehicle_name.text = "Super Charged";
        purchase_price.text = "$" + gc.GetVehiclePrice("Super Modified FWD Truck").ToString("#,##0");
        gc.chosen_vehicle = "Dodge1974FWD";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleFord1972FWD()
    {
        vehicle_name.text = "Silver Rocket";
        purchase_price.text = "$" + gc.GetVehiclePrice("Super Modified FWD Truck").ToString("#,##0");
        gc.chosen_vehicle = "Ford1972FWD";
        ChooseSelectedVehicleContainer();
    }
    /// <summary>
    /// The semi IDs are in turbo_vehicles and diesel_vehicles, which gives them the turbo and
    /// injector labels in CalculateGarageLabels.
    /// </summary>
    public void SelectVehiclePeterbilt379()
    {
        vehicle_name.text = "Powerplant";
        purchase_price.text = "$" + gc.GetVehiclePrice("Super Semi").ToString("#,##0");
        gc.chosen_vehicle = "Peterbilt379";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleKenworthK100()
    {
        vehicle_name.text = "Midwest Monster";
        purchase_price.text = "$" + gc.GetVehiclePrice("Super Semi").ToString("#,##0");
        gc.chosen_vehicle = "KenworthK100";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleMackSemi()
    {
        vehicle_name.text = "Blue Giant";
        purchase_price.text = "$" + gc.GetVehiclePrice("Super Semi").ToString("#,##0");
        gc.chosen_vehicle = "MackSemi";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleIH1066()
    {
        vehicle_name.text = "The Harvester";
        purchase_price.text = "$" + gc.GetVehiclePrice("Super Farm").ToString("#,##0");
        gc.chosen_vehicle = "IH1066";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleJD3650()
    {
        vehicle_name.text = "Big Buck";
        purchase_price.text = "$" + gc.GetVehiclePrice("Super Farm").ToString("#,##0");
        gc.chosen_vehicle = "JD3650";
        ChooseSelectedVehicleContainer();
    }

    public void SelectVehicleFord8000()
    {
        vehicle_name.text = "Papa Smurf";
        purchase_price.text = "$" + gc.GetVehiclePrice("Super Farm").ToString("#,##0");
        gc.chosen_vehicle = "Ford8000";
        ChooseSelectedVehicleContainer();
    }
    /// <summary>
    /// The Pro Stock IDs are in turbo_vehicles and diesel_vehicles, like the semis, so they get the
    /// same part labels.
    /// </summary>
    public void SelectVehiclePS_Xtreme()
    {
        vehicle_name.text = "Xtreme";
        purchase_price.text = "$" + gc.GetVehiclePrice("Pro Stock").ToString("#,##0");
        gc.chosen_vehicle = "PS_Xtreme";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehiclePS_Remedy()
    {
        vehicle_name.text = "Remedy";
        purchase_price.text = "$" + gc.GetVehiclePrice("Pro Stock").ToString("#,##0");
        gc.chosen_vehicle = "PS_Remedy";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehiclePS_Rocky()
    {
        vehicle_name.text = "Rocky";
        purchase_price.text = "$" + gc.GetVehiclePrice("Pro Stock").ToString("#,##0");
        gc.chosen_vehicle = "PS_Rocky";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleJD7280()
    {
        vehicle_name.text = "Smoker";
        purchase_price.text = "$" + gc.GetVehiclePrice("Super Stock").ToString("#,##0");
        gc.chosen_vehicle = "JD7280";
        ChooseSelectedVehicleContainer();
    }
    /// <summary>
    /// Case275 is in turbo_vehicles and alcohol_vehicles but not in diesel_vehicles, unlike the
    /// other two Super Stock IDs. Its fuel labels therefore show spark plugs and the ignition
    /// controller.
    /// </summary>
    public void SelectVehicleCase275()
    {
        vehicle_name.text = "Deer Chaser";
        purchase_price.text = "$" + gc.GetVehiclePrice("Super Stock").ToString("#,##0");
        gc.chosen_vehicle = "Case275";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleNH120()
    {
        vehicle_name.text = "Blue Streak";
        purchase_price.text = "$" + gc.GetVehiclePrice("Super Stock").ToString("#,##0");
        gc.chosen_vehicle = "NH120";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleLM_allison()
    {
        vehicle_name.text = "Air Strike";
        purchase_price.text = "$" + gc.GetVehiclePrice("Limited Modified").ToString("#,##0");
        gc.chosen_vehicle = "LM_allison";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleLM_v8()
    {
        vehicle_name.text = "Burning Flame";
        purchase_price.text = "$" + gc.GetVehiclePrice("Limited Modified").ToString("#,##0");
        gc.chosen_vehicle = "LM_v8";
        ChooseSelectedVehicleContainer();
    }
    /// <summary>
    /// Turbine IDs switch the engine labels to compressor and turbine names and the fuel labels to
    /// nozzles.
    /// </summary>
    public void SelectVehicleLM_turbine()
    {
        vehicle_name.text = "Wild Lizard";
        purchase_price.text = "$" + gc.GetVehiclePrice("Limited Modified").ToString("#,##0");
        gc.chosen_vehicle = "LM_turbine";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleLM_r3350()
    {
        vehicle_name.text = "Super Fortress";
        purchase_price.text = "$" + gc.GetVehiclePrice("Limited Modified").ToString("#,##0");
        gc.chosen_vehicle = "LM_r3350";
        ChooseSelectedVehicleContainer();
    }

    public void SelectVehicleUM_allison()
    {
        vehicle_name.text = "Blue Lightning";
        purchase_price.text = "$" + gc.GetVehiclePrice("Unlimited Modified").ToString("#,##0");
        gc.chosen_vehicle = "UM_allison";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleUM_v8()
    {
        vehicle_name.text = "Red Hot Fire";
        purchase_price.text = "$" + gc.GetVehiclePrice("Unlimited Modified").ToString("#,##0");
        gc.chosen_vehicle = "UM_v8";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleUM_turbine()
    {
        vehicle_name.text = "Green Dragon";
        purchase_price.text = "$" + gc.GetVehiclePrice("Unlimited Modified").ToString("#,##0");
        gc.chosen_vehicle = "UM_turbine";
        ChooseSelectedVehicleContainer();
    }

    public void SelectVehicleMM_allison()
    {
        vehicle_name.text = "Wild Lightning";
        purchase_price.text = "$" + gc.GetVehiclePrice("Mini Modified").ToString("#,##0");
        gc.chosen_vehicle = "MM_allison";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleMM_v8()
    {
        vehicle_name.text = "Burning Embers";
        purchase_price.text = "$" + gc.GetVehiclePrice("Mini Modified").ToString("#,##0");
        gc.chosen_vehicle = "MM_v8";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehicleMM_turbine()
    {
        vehicle_name.text = "Green Wyvern";
        purchase_price.text = "$" + gc.GetVehiclePrice("Mini Modified").ToString("#,##0");
        gc.chosen_vehicle = "MM_turbine";
        ChooseSelectedVehicleContainer();
    }

    /// <summary>
    /// Garden IDs are lower-case. Every list lookup and VehicleOwned call uses the same spelling,
    /// and the exact comparisons would miss any other casing.
    /// </summary>
    public void SelectVehiclegarden_blue()
    {
        vehicle_name.text = "Baby Blue";
        purchase_price.text = "$" + gc.GetVehiclePrice("Garden").ToString("#,##0");
        gc.chosen_vehicle = "garden_blue";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehiclegarden_red()
    {
        vehicle_name.text = "Mini Harvester";
        purchase_price.text = "$" + gc.GetVehiclePrice("Garden").ToString("#,##0");
        gc.chosen_vehicle = "garden_red";
        ChooseSelectedVehicleContainer();
    }
    public void SelectVehiclegarden_green()
    {
        vehicle_name.text = "Mini Smoker";
        purchase_price.text = "$" + gc.GetVehiclePrice("Garden").ToString("#,##0");
        gc.chosen_vehicle = "garden_green";
        ChooseSelectedVehicleContainer();
    }
    /// <summary>
    /// Acts only on the chosen class. It turns every purchase tag for that class on, then turns off
    /// the tag of each vehicle gc reports as owned. Tags of other classes are left as they were,
    /// and an empty or unknown class changes nothing.
    /// </summary>
    public void UpdatePurchaseLabels()
    {
        if (string.Equals(gc.chosen_class, "Work Stock Truck"))
        {
            // Showing all tags first resets whatever an earlier call hid. If only FordF350 is
            // owned, DodgeRam and Duramax_Dually stay tagged.
            DodgeRam_purchase_label.SetActive(true);
            Duramax_Dually_purchase_label.SetActive(true);
            FordF350_purchase_label.SetActive(true);
            if (gc.VehicleOwned("DodgeRam"))
            {
                DodgeRam_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("Duramax_Dually"))
            {
                Duramax_Dually_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("FordF350"))
            {
                FordF350_purchase_label.SetActive(false);
            }
        } else if (string.Equals(gc.chosen_class, "Super Stock Truck"))
        {
            DodgeRam_SS_purchase_label.SetActive(true);
            Duramax_Dually_SS_purchase_label.SetActive(true);
            FordF350_SS_purchase_label.SetActive(true);
            if (gc.VehicleOwned("DodgeRam_SS"))
            {
                DodgeRam_SS_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("Duramax_Dually_SS"))
            {
                Duramax_Dually_SS_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("FordF350_SS"))
            {
                FordF350_SS_purchase_label.SetActive(false);
            }
        } else if (string.Equals(gc.chosen_class, "Super Modified FWD Truck"))
        {
            Chevy1979FWD_purchase_label.SetActive(true);
            Dodge1974FWD_purchase_label.SetActive(true);
            Ford1972FWD_purchase_label.SetActive(true);
            if (gc.VehicleOwned("Chevy1979FWD"))
            {
                Chevy1979FWD_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("Dodge1974FWD"))
            {
                Dodge1974FWD_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("Ford1972FWD"))
            {
                Ford1972FWD_purchase_label.SetActive(false);
            }
        } else if (string.Equals(gc.chosen_class, "TWD Truck"))
        {
            // This is one of two classes with four tags; the other is Limited Modified.
            MidnightGambler_purchase_label.SetActive(true);
            HogWild_purchase_label.SetActive(true);
            twd_tbucket_purchase_label.SetActive(true);
            twd_tbucket_pw_purchase_label.SetActive(true);
            if (gc.VehicleOwned("MidnightGambler"))
            {
                MidnightGambler_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("HogWild"))
            {
                HogWild_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("twd_tbucket"))
            {
                twd_tbucket_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("twd_tbucket_pw"))
            {
                twd_tbucket_pw_purchase_label.SetActive(false);
            }
        } else if (string.Equals(gc.chosen_class, "Super Semi"))
        {
            Peterbilt379_purchase_label.SetActive(true);
            KenworthK100_purchase_label.SetActive(true);
            MackSemi_purchase_label.SetActive(true);
            if (gc.VehicleOwned("Peterbilt379"))
            {
                Peterbilt379_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("KenworthK100"))
            {
                KenworthK100_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("MackSemi"))
            {
                MackSemi_purchase_label.SetActive(false);
            }
        } else if (string.Equals(gc.chosen_class, "Super Farm"))
        {
            IH1066_purchase_label.SetActive(true);
            JD3650_purchase_label.SetActive(true);
            Ford8000_purchase_label.SetActive(true);
            if (gc.VehicleOwned("IH1066"))
            {
                IH1066_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("JD3650"))
            {
                JD3650_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("Ford8000"))
            {
                Ford8000_purchase_label.SetActive(false);
            }
        } else if (string.Equals(gc.chosen_class, "Pro Stock"))
        {
            PS_Xtreme_purchase_label.SetActive(true);
            PS_Remedy_purchase_label.SetActive(true);
            PS_Rocky_purchase_label.SetActive(true);
            if (gc.VehicleOwned("PS_Xtreme"))
            {
                PS_Xtreme_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("PS_Remedy"))
            {
                PS_Remedy_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("PS_Rocky"))
            {
                PS_Rocky_purchase_label.SetActive(false);
            }
        } else if (string.Equals(gc.chosen_class, "Super Stock"))
        {
            JD7280_purchase_label.SetActive(true);
            Case275_purchase_label.SetActive(true);
            NH120_purchase_label.SetActive(true);
            if (gc.VehicleOwned("JD7280"))
            {
                JD7280_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("Case275"))
            {
                Case275_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("NH120"))
            {
                NH120_purchase_label.SetActive(false);
            }
        } else if (string.Equals(gc.chosen_class, "Limited Modified"))
        {
            LM_allison_purchase_label.SetActive(true);
            LM_v8_purchase_label.SetActive(true);
            LM_turbine_purchase_label.SetActive(true);
            LM_r3350_purchase_label.SetActive(true);
            if (gc.VehicleOwned("LM_allison"))
            {
                LM_allison_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("LM_v8"))
            {
                LM_v8_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("LM_turbine"))
            {
                LM_turbine_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("LM_r3350"))
            {
                LM_r3350_purchase_label.SetActive(false);
            }
        } else if (string.Equals(gc.chosen_class, "Unlimited Modified"))
        {
            UM_allison_purchase_label.SetActive(true);
            UM_v8_purchase_label.SetActive(true);
            UM_turbine_purchase_label.SetActive(true);
            if (gc.VehicleOwned("UM_allison"))
            {
                UM_allison_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("UM_v8"))
            {
                UM_v8_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("UM_turbine"))
            {
                UM_turbine_purchase_label.SetActive(false);
            }
        } else if (string.Equals(gc.chosen_class, "Mini Modified"))
        {
            MM_allison_purchase_label.SetActive(true);
            MM_v8_purchase_label.SetActive(true);
            MM_turbine_purchase_label.SetActive(true);
            if (gc.VehicleOwned("MM_allison"))
            {
                MM_allison_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("MM_v8"))
            {
                MM_v8_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("MM_turbine"))
            {
                MM_turbine_purchase_label.SetActive(false);
            }
        } else if (string.Equals(gc.chosen_class, "Garden"))
        {
            garden_blue_purchase_label.SetActive(true);
            garden_red_purchase_label.SetActive(true);
            garden_green_purchase_label.SetActive(true);
            if (gc.VehicleOwned("garden_blue"))
            {
                garden_blue_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("garden_red"))
            {
                garden_red_purchase_label.SetActive(false);
            }
            if (gc.VehicleOwned("garden_green"))
            {
                garden_green_purchase_label.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Displays gc.chosen_vehicle and picks the purchased or not-purchased panel from its
    /// ownership. With a null vehicle nothing changes, so the previous display and panel remain. An
    /// empty string still passes the check.
    /// </summary>
    public void ChooseSelectedVehicleContainer()
    {

        if (gc.chosen_vehicle != null)
        {
            gc.SwitchDisplayVehicle(gc.chosen_vehicle);
            if (gc.VehicleOwned(gc.chosen_vehicle))
            {
                NotPurchasedContainer.SetActive(false);
                PurchasedContainer.SetActive(true);
            }
            else
            {
                NotPurchasedContainer.SetActive(true);
                PurchasedContainer.SetActive(false);
            }
        }
    }
    /// <summary>
    /// The upgrade price is the chosen class's vehicle price divided by 360 (2 × 4 × 3 × 15), times
    /// the next level, truncated to an int. For a class price of 180,000, the step from level 0
    /// costs 500 and the step from level 4 costs 2,500. The level rises only when
    /// gc.PurchaseUpgrade returns true.
    /// </summary>
    public void engine_level_1_button()
    {
        GarageController.VehicleStats vs = gc.GetVehicleStats(gc.chosen_vehicle);
        // The price follows gc.chosen_class, not the vehicle, and this same expression is used by
        // all twelve upgrade handlers.
        int price = (int)(gc.GetVehiclePrice(gc.chosen_class) / 2f / 4f / 3f / 15f * (vs.engine_level_1 + 1));
        if (gc.PurchaseUpgrade(vs,price) == true)
        {
            // After a successful charge, the level is incremented, the bars are redrawn, and
            // SaveGame runs last so the save includes the new level.
            vs.engine_level_1 += 1;
            SetGarageUpgradeLevels();
            gc.SaveGame();
        }
    }
    /// <summary>
    /// Same price formula and flow as engine_level_1_button, applied to engine_level_2.
    /// </summary>
    public void engine_level_2_button()
    {
        GarageController.VehicleStats vs = gc.GetVehicleStats(gc.chosen_vehicle);
        int price = (int)(gc.GetVehiclePrice(gc.chosen_class) / 2f / 4f / 3f / 15f * (vs.engine_level_2 + 1));
        if (gc.PurchaseUpgrade(vs, price) == true)
        {
            vs.engine_level_2 += 1;
            SetGarageUpgradeLevels();
            gc.SaveGame();
        }
    }
    public void engine_level_3_button()
    {
        GarageController.VehicleStats vs = gc.GetVehicleStats(gc.chosen_vehicle);
        int price = (int)(gc.GetVehiclePrice(gc.chosen_class) / 2f / 4f / 3f / 15f * (vs.engine_level_3 + 1));
        if (gc.PurchaseUpgrade(vs, price) == true)
        {
            vs.engine_level_3 += 1;
            SetGarageUpgradeLevels();
            gc.SaveGame();
        }
    }
    /// <summary>
    /// Same formula and flow, applied to fi_level_1. The cost at each step depends only on this
    /// row's current level.
    /// </summary>
    public void fi_level_1_button()
    {
        GarageController.VehicleStats vs = gc.GetVehicleStats(gc.chosen_vehicle);
        int price = (int)(gc.GetVehiclePrice(gc.chosen_class) / 2f / 4f / 3f / 15f * (vs.fi_level_1 + 1));
        if (gc.PurchaseUpgrade(vs, price) == true)
        {
            vs.fi_level_1 += 1;
            SetGarageUpgradeLevels();
            gc.SaveGame();
        }
    }
    public void fi_level_2_button()
    {
        GarageController.VehicleStats vs = gc.GetVehicleStats(gc.chosen_vehicle);
        int price = (int)(gc.GetVehiclePrice(gc.chosen_class) / 2f / 4f / 3f / 15f * (vs.fi_level_2 + 1));
        if (gc.PurchaseUpgrade(vs, price) == true)
        {
            vs.fi_level_2 += 1;
            SetGarageUpgradeLevels();
            gc.SaveGame();
        }
    }
    public void fi_level_3_button()
    {
        GarageController.VehicleStats vs = gc.GetVehicleStats(gc.chosen_vehicle);
        int price = (int)(gc.GetVehiclePrice(gc.chosen_class) / 2f / 4f / 3f / 15f * (vs.fi_level_3 + 1));
        if (gc.PurchaseUpgrade(vs, price) == true)
        {
            vs.fi_level_3 += 1;
            SetGarageUpgradeLevels();
            gc.SaveGame();
        }
    }
    /// <summary>
    /// Same formula and flow, applied to fuel_system_level_1.
    /// </summary>
    public void fuel_system_level_1_button()
    {
        GarageController.VehicleStats vs = gc.GetVehicleStats(gc.chosen_vehicle);
        int price = (int)(gc.GetVehiclePrice(gc.chosen_class) / 2f / 4f / 3f / 15f * (vs.fuel_system_level_1 + 1));
        if (gc.PurchaseUpgrade(vs, price) == true)
        {
            vs.fuel_system_level_1 += 1;
            SetGarageUpgradeLevels();
            gc.SaveGame();
        }
    }
    public void fuel_system_level_2_button()
    {
        GarageController.VehicleStats vs = gc.GetVehicleStats(gc.chosen_vehicle);
        int price = (int)(gc.GetVehiclePrice(gc.chosen_class) / 2f / 4f / 3f / 15f * (vs.fuel_system_level_2 + 1));
        if (gc.PurchaseUpgrade(vs, price) == true)
        {
            vs.fuel_system_level_2 += 1;
            SetGarageUpgradeLevels();
            gc.SaveGame();
        }
    }
    public void fuel_system_level_3_button()
    {
        GarageController.VehicleStats vs = gc.GetVehicleStats(gc.chosen_vehicle);
        int price = (int)(gc.GetVehiclePrice(gc.chosen_class) / 2f / 4f / 3f / 15f * (vs.fuel_system_level_3 + 1));
        if (gc.PurchaseUpgrade(vs, price) == true)
        {
            vs.fuel_system_level_3 += 1;
            SetGarageUpgradeLevels();
            gc.SaveGame();
        }
    }
    /// <summary>
    /// Same formula and flow, applied to other_level_1.
    /// </summary>
    public void other_level_1_button()
    {
        GarageController.VehicleStats vs = gc.GetVehicleStats(gc.chosen_vehicle);
        int price = (int)(gc.GetVehiclePrice(gc.chosen_class) / 2f / 4f / 3f / 15f * (vs.other_level_1 + 1));
        if (gc.PurchaseUpgrade(vs, price) == true)
        {
            vs.other_level_1 += 1;
            SetGarageUpgradeLevels();
            gc.SaveGame();
        }
    }
    public void other_level_2_button()
    {
        GarageController.VehicleStats vs = gc.GetVehicleStats(gc.chosen_vehicle);
        int price = (int)(gc.GetVehiclePrice(gc.chosen_class) / 2f / 4f / 3f / 15f * (vs.other_level_2 + 1));
        if (gc.PurchaseUpgrade(vs, price) == true)
        {
            vs.other_level_2 += 1;
            SetGarageUpgradeLevels();
            gc.SaveGame();
        }
    }
    /// <summary>
    /// This is the last of the twelve handlers; each one differs only in the level field it prices
    /// and increments.
    /// </summary>
    public void other_level_3_button()
    {
        GarageController.VehicleStats vs = gc.GetVehicleStats(gc.chosen_vehicle);
        int price = (int)(gc.GetVehiclePrice(gc.chosen_class) / 2f / 4f / 3f / 15f * (vs.other_level_3 + 1));
        if (gc.PurchaseUpgrade(vs, price) == true)
        {
            vs.other_level_3 += 1;
            SetGarageUpgradeLevels();
            gc.SaveGame();
        }
    }
    /// <summary>
    /// Redraws the twelve five-block bars for gc.chosen_vehicle. Block i is opaque when i is below
    /// the row's level and transparent otherwise, so level 3 lights blocks 0 to 2. Each row's
    /// button is then hidden once its level reaches 5, and CalculateGarageLabels sets the part
    /// names last.
    /// </summary>
    public void SetGarageUpgradeLevels()
    {
        GarageController.VehicleStats vs = gc.GetVehicleStats(gc.chosen_vehicle);
        // The loop always runs to 5, so every sprite array must hold at least five elements. A
        // level above 5 simply lights all five blocks.
        for (int i = 0; i < 5; i++)
        {
            if (i >= vs.engine_level_1)
            {
                engine_blocks_1[i].alpha = 0;
            }
            else
            {
                engine_blocks_1[i].alpha = 1;
            }
            if (i >= vs.engine_level_2)
            {
                engine_blocks_2[i].alpha = 0;
            }
            else
            {
                engine_blocks_2[i].alpha = 1;
            }
            if (i >= vs.engine_level_3)
            {
                engine_blocks_3[i].alpha = 0;
            }
            else
            {
                engine_blocks_3[i].alpha = 1;
            }
            if (i >= vs.fi_level_1)
            {
                fi_blocks_1[i].alpha = 0;
            }
            else
            {
                fi_blocks_1[i].alpha = 1;
            }
            if (i >= vs.fi_level_2)
            {
                fi_blocks_2[i].alpha = 0;
            }
            else
            {
                fi_blocks_2[i].alpha = 1;
            }
            if (i >= vs.fi_level_3)
            {
                fi_blocks_3[i].alpha = 0;
            }
            else
            {
                fi_blocks_3[i].alpha = 1;
            }
            if (i >= vs.fuel_system_level_1)
            {
                fs_blocks_1[i].alpha = 0;
            }
            else
            {
                fs_blocks_1[i].alpha = 1;
            }
            if (i >= vs.fuel_system_level_2)
            {
                fs_blocks_2[i].alpha = 0;
            }
            else
            {
                fs_blocks_2[i].alpha = 1;
            }
            if (i >= vs.fuel_system_level_3)
            {
                fs_blocks_3[i].alpha = 0;
            }
            else
            {
                fs_blocks_3[i].alpha = 1;
            }
            if (i >= vs.other_level_1)
            {
                other_blocks_1[i].alpha = 0;
            }
            else
            {
                other_blocks_1[i].alpha = 1;
            }
            if (i >= vs.other_level_2)
            {
                other_blocks_2[i].alpha = 0;
            }
            else
            {
                other_blocks_2[i].alpha = 1;
            }
            if (i >= vs.other_level_3)
            {
                other_blocks_3[i].alpha = 0;
            }
            else
            {
                other_blocks_3[i].alpha = 1;
            }
        }
        // Using >= 5 also hides the button for any stored level above 5.
        if (vs.engine_level_1 >= 5)
        {
            engine_button_1.SetActive(false);
        } else
        {
            engine_button_1.SetActive(true);
        }
        if (vs.engine_level_2 >= 5)
        {
            engine_button_2.SetActive(false);
        }
        else
        {
            engine_button_2.SetActive(true);
        }
        if (vs.engine_level_3 >= 5)
        {
            engine_button_3.SetActive(false);
        }
        else
        {
            engine_button_3.SetActive(true);
        }
        if (vs.fi_level_1 >= 5)
        {
            fi_button_1.SetActive(false);
        }
        else
        {
            fi_button_1.SetActive(true);
        }
        if (vs.fi_level_2 >= 5)
        {
            fi_button_2.SetActive(false);
        }
        else
        {
            fi_button_2.SetActive(true);
        }
        if (vs.fi_level_3 >= 5)
        {
            fi_button_3.SetActive(false);
        }
        else
        {
            fi_button_3.SetActive(true);
        }
        if (vs.fuel_system_level_1 >= 5)
        {
            fs_button_1.SetActive(false);
        }
        else
        {
            fs_button_1.SetActive(true);
        }
        if (vs.fuel_system_level_2 >= 5)
        {
            fs_button_2.SetActive(false);
        }
        else
        {
            fs_button_2.SetActive(true);
        } 
        if (vs.fuel_system_level_3 >= 5)
        {
            fs_button_3.SetActive(false);
        }
        else
        {
            fs_button_3.SetActive(true);
        }
        if (vs.other_level_1 >= 5)
        {
            other_button_1.SetActive(false);
        }
        else
        {
            other_button_1.SetActive(true);
        }
        if (vs.other_level_2 >= 5)
        {
            other_button_2.SetActive(false);
        }
        else
        {
            other_button_2.SetActive(true);
        }
        if (vs.other_level_3 >= 5)
        {
            other_button_3.SetActive(false);
        }
        else
        {
            other_button_3.SetActive(true);
        }
        // Called last so the labels follow the same vehicle as the bars.
        CalculateGarageLabels();
    }
    /// <summary>
    /// Chooses part labels in three independent chains: engine parts by turbine_vehicles, induction
    /// by turbo_vehicles then sc_vehicles, and fuel parts by the turbine, alcohol, then diesel
    /// lists. In each chain the first matching list wins. DodgeRam, for example, gets the turbo
    /// labels, then the injector and FASS labels.
    /// </summary>
    public void CalculateGarageLabels()
    {
        if (turbine_vehicles.Contains(gc.chosen_vehicle))
        {
            engine_rods_label.SetActive(false);
            engine_cam_label.SetActive(false);
            engine_heads_label.SetActive(false);
            engine_compressor_label.SetActive(true);
            engine_gasturbine_label.SetActive(true);
            engine_powerturbine_label.SetActive(true);
        } else
        {
            engine_rods_label.SetActive(true);
            engine_cam_label.SetActive(true);
            engine_heads_label.SetActive(true);
            engine_compressor_label.SetActive(false);
            engine_gasturbine_label.SetActive(false);
            engine_powerturbine_label.SetActive(false);
        }

        // For a vehicle that is neither turbo nor supercharged, only FISwitcher and FILabel are
        // set. The four turbo and supercharger labels keep whatever state the previous vehicle
        // left.
        if (turbo_vehicles.Contains(gc.chosen_vehicle))
        {
            turbo_blades_label.SetActive(true);
            turbo_intercooler_label.SetActive(true);
            sc_manifold_label.SetActive(false);
            sc_compressor_label.SetActive(false);
            FISwitcher.SetActive(true);
            FILabel.SetActive(false);
        }
        else if (sc_vehicles.Contains(gc.chosen_vehicle))
        {
            turbo_blades_label.SetActive(false);
            turbo_intercooler_label.SetActive(false);
            sc_manifold_label.SetActive(true);
            sc_compressor_label.SetActive(true);
            FISwitcher.SetActive(true);
            FILabel.SetActive(false);
        }
        else
        {
            FISwitcher.SetActive(false);
            FILabel.SetActive(true);
        }

        // The turbine check comes first, so turbine IDs get nozzles and the ignition controller
        // regardless of the fuel lists. An ID in none of the three lists leaves these five labels
        // unchanged.
        if (turbine_vehicles.Contains(gc.chosen_vehicle))
        {
            nozzles_label.SetActive(true);
            sparkplugs_label.SetActive(false);
            ignition_controller_label.SetActive(true);
            injectors_label.SetActive(false);
            fass_label.SetActive(false);
        } else if (alcohol_vehicles.Contains(gc.chosen_vehicle))
        {
            nozzles_label.SetActive(false);
            sparkplugs_label.SetActive(true);
            ignition_controller_label.SetActive(true);
            injectors_label.SetActive(false);
            fass_label.SetActive(false);
        } else if (diesel_vehicles.Contains(gc.chosen_vehicle))
        {
            nozzles_label.SetActive(false);
            sparkplugs_label.SetActive(false);
            ignition_controller_label.SetActive(false);
            injectors_label.SetActive(true);
            fass_label.SetActive(true);
        }
    }

    /// <summary>
    /// Writes the music slider into the garage music volume and the sound slider into the global
    /// AudioListener volume. It then takes the first checked quality toggle, in low, medium, high
    /// order, as level 0, 1 or 2, and applies and saves. If no toggle is checked, gc.quality_level
    /// keeps its previous value.
    /// </summary>
    public void ApplyOptions()
    {
        gc.garage_music.volume = music_slider.value;
        AudioListener.volume = sound_slider.value;
        if (quality_low.value == true) gc.quality_level = 0;
        else if (quality_medium.value == true) gc.quality_level = 1;
        else if (quality_high.value == true) gc.quality_level = 2;
        gc.ApplyQualitySettings();
        gc.SaveGame();
    }
    /// <summary>
    /// Each Buy handler passes a fixed amount to gc.BuyMoney, from 50000 here up to 3000000 in
    /// Buy3000k. Charging and crediting are handled by gc.
    /// </summary>
    public void Buy50k()
    {
        gc.BuyMoney(50000);
    }
    public void Buy150k()
    {
        gc.BuyMoney(150000);
    }
    public void Buy350k()
    {
        gc.BuyMoney(350000);
    }
    public void Buy750k()
    {
        gc.BuyMoney(750000);
    }
    public void Buy1200k()
    {
        gc.BuyMoney(1200000);
    }
    public void Buy3000k()
    {
        gc.BuyMoney(3000000);
    }
    /// <summary>
    /// Opens the fixed website address through the platform's URL handler.
    /// </summary>
    public void WebsiteButton()
    {
        Application.OpenURL("http://www.pullinggames.example");
    }
    /// <summary>
    /// Uses the store's app-scheme search when gc.is_google is set, otherwise the store's web page.
    /// </summary>
    public void GooglePlayButton()
    {
        if (gc.is_google == true)
        {
            Application.OpenURL("market://search?q=pub:Ralverio Games LLC");
        } else { 
            Application.OpenURL("http://play.google.com/store/apps/developer?id=Ralverio+Games+LLC");
        }
    }
    /// <summary>
    /// Same pattern as GooglePlayButton: the app-scheme link when gc.is_amazon is set, otherwise
    /// the web listing.
    /// </summary>
    public void AmazonButton()
    {
        if (gc.is_amazon == true)
        {
            Application.OpenURL("amzn://apps/android?p=com.fenmedex.farmingusa2&showAll=1");
        } else {
            Application.OpenURL("https://www.amazon.com/s/ref=bl_sr_mobile-apps?field-brandtextbin=Ralverio%20Games%20LLC&node=2350149011");
        }
    }
    /// <summary>
    /// Same pattern, keyed on gc.is_apple.
    /// </summary>
    public void AppleButton()
    {
        if (gc.is_apple == true)
        {
            Application.OpenURL("itms-apps://itunes.apple.com/us/artist/id785904638");
        } else { 
            Application.OpenURL("https://itunes.apple.com/us/developer/ralverio-games-llc/id785904638");
        }
    }
    /// <summary>
    /// Opens this game's store page for the first platform flag that is set, checked in the order
    /// Google, Amazon, Apple. With no flag set, the button does nothing.
    /// </summary>
    public void FUSAButton()
    {
        if (gc.is_google == true)
        {
            Application.OpenURL("market://details?id=com.fenmedex.farmingusa2");
        } else if (gc.is_amazon == true)
        {
            Application.OpenURL("amzn://apps/android?p=com.fenmedex.farmingusa2");
        }
        else if (gc.is_apple == true)
        {
            Application.OpenURL("itms-apps://itunes.apple.com/us/app/id1179462965");
        }
    }
    /// <summary>
    /// Opens gc.huntingusa_url only when it is not null. An empty string is still passed to
    /// OpenURL.
    /// </summary>
    public void HUSAButton()
    {
        if (gc.huntingusa_url != null)
        {
            Application.OpenURL(gc.huntingusa_url);
        }
    }
    /// <summary>
    /// Reads everything from PlayerPrefs rather than gc. The total is the sum of twelve per-class
    /// keys, each named as the class name plus "_points". PlayerPrefs.GetInt returns 0 for a
    /// missing key, so a class with no saved points adds nothing to the total.
    /// </summary>
    public void UpdateRankTable()
    {
        int total_points = PlayerPrefs.GetInt("Work Stock Truck_points")
        + PlayerPrefs.GetInt("Super Stock Truck_points")
        + PlayerPrefs.GetInt("TWD Truck_points")
        + PlayerPrefs.GetInt("Super Modified FWD Truck_points")
        + PlayerPrefs.GetInt("Super Semi_points")
        + PlayerPrefs.GetInt("Super Farm_points")
        + PlayerPrefs.GetInt("Pro Stock_points")
        + PlayerPrefs.GetInt("Super Stock_points")
        + PlayerPrefs.GetInt("Limited Modified_points")
        + PlayerPrefs.GetInt("Mini Modified_points")
        + PlayerPrefs.GetInt("Unlimited Modified_points")
        + PlayerPrefs.GetInt("Garden_points");
        rank_players.text = PlayerPrefs.GetInt("total_players").ToString() + " Ranked Players";
        // rank_value and rank_pos each hold three lines in the same order (total points, feet
        // pulled, average pull), so the two labels line up row by row.
        rank_value.text = total_points.ToString() + "\n" + PlayerPrefs.GetInt("feet_pulled").ToString() + "\n" + PlayerPrefs.GetInt("avg_pull").ToString();
        rank_pos.text = PlayerPrefs.GetInt("total_points_rank").ToString() + "\n" + PlayerPrefs.GetInt("feet_pulled_rank").ToString() + "\n" + PlayerPrefs.GetInt("avg_pull_rank").ToString();
    }

    //CLOUD BACKUP STUFF
    public void CloudBackupPanelButton()
    {
        // Flips the panel's own active flag. Update refreshes the panel's controls only while it
        // is active in the hierarchy.
        CloudBackupPanel.SetActive(!CloudBackupPanel.activeSelf);
    }
    /// <summary>
    /// Starts a cloud save through gc.sc. Any exception thrown by the call is logged and shown for
    /// 3 seconds on new_challenge_label.
    /// </summary>
    public void CloudBackup_Backup()
    {
        try
        {
            gc.sc.CloudSave();
        } catch
        {
            Debug.LogError("Cloud Save Error");
            ShowMessage(new_challenge_label, "Cloud Save Error!", 3f);
        }
    }
    /// <summary>
    /// Same handling as CloudBackup_Backup, for a restore through gc.sc.
    /// </summary>
    public void CloudBackup_Restore()
    {
        try
        {
            gc.sc.CloudRestore();
        } catch
        {
            Debug.LogError("Cloud Restore Error");
            ShowMessage(new_challenge_label, "Cloud Restore Error!", 3f);
        }
    }
    /// <summary>
    /// Toggles the CloudOnce sign-in state. Update then refreshes the panel's status, button and
    /// label text on the following frames.
    /// </summary>
    public void CloudBackupSignInOutButton()
    {
        if (CloudOnce.Cloud.IsSignedIn)
        {
            CloudOnce.Cloud.SignOut();
        }else
        {
            CloudOnce.Cloud.SignIn(true);
        }
    }
    /// <summary>
    /// Rebuilds the five vehicle lists, replacing any inspector values. Then copies the current
    /// music volume, global volume and quality level into the option widgets, so ApplyOptions
    /// writes back what is already in effect unless the player changes it. Finally shows the store
    /// button for the first platform flag found, in the order Apple, Amazon, Google.
    /// </summary>
    void Start()
    {
        turbine_vehicles = new List<string> {
            "LM_turbine",
            "UM_turbine",
            "MM_turbine"
        };
        // The trailing comma after the last entry is permitted in a collection initializer.
        turbo_vehicles = new List<string> {
            "DodgeRam",
            "Duramax_Dually",
            "FordF350",
            "DodgeRam_SS",
            "Duramax_Dually_SS",
            "FordF350_SS",
            "Peterbilt379",
            "KenworthK100",
            "MackSemi",
            "IH1066",
            "JD3650",
            "Ford8000",
            "JD7280",
            "Case275",
            "NH120",
            "garden_blue",
            "garden_red",
            "garden_green",
            "PS_Xtreme",
            "PS_Remedy",
            "PS_Rocky",
        };
        // None of these IDs is in turbo_vehicles. If one were, CalculateGarageLabels would show
        // turbo labels for it, because turbo is tested first.
        sc_vehicles = new List<string> {
            "LM_allison",
            "UM_allison",
            "MM_allison",
            "LM_v8",
            "UM_v8",
            "MM_v8",
            "MidnightGambler",
            "HogWild",
            "twd_tbucket",
            "LM_r3350",
            "twd_tbucket_pw"
        };
        // Matches turbo_vehicles except that Case275 is absent, because Case275 is listed as
        // alcohol.
        diesel_vehicles = new List<string> {
            "DodgeRam",
            "Duramax_Dually",
            "FordF350",
            "DodgeRam_SS",
            "Duramax_Dually_SS",
            "FordF350_SS",
            "Peterbilt379",
            "KenworthK100",
            "MackSemi",
            "IH1066",
            "JD3650",
            "Ford8000",
            "JD7280",
            "NH120",
            "garden_blue",
            "garden_red",
            "garden_green",
            "PS_Xtreme",
            "PS_Remedy",
            "PS_Rocky"
        };
        // Contains every sc_vehicles entry plus Case275 and the three FWD trucks.
        alcohol_vehicles = new List<string> {
            "Case275",
            "LM_allison",
            "UM_allison",
            "MM_allison",
            "LM_v8",
            "UM_v8",
            "MM_v8",
            "MidnightGambler",
            "HogWild",
            "twd_tbucket",
            "Chevy1979FWD",
            "Dodge1974FWD",
            "Ford1972FWD",
            "LM_r3350",
            "twd_tbucket_pw"
        };
        // The sliders are set from live values, so opening the menu shows what is currently
        // playing.
        music_slider.value = gc.garage_music.volume;
        sound_slider.value = AudioListener.volume;
        // A quality level outside 0 to 2 leaves all three toggles as the scene set them.
        if (gc.quality_level == 0)
        {
            quality_low.value = true;
        }
        else if (gc.quality_level == 1)
        {
            quality_medium.value = true;
        }
        else if (gc.quality_level == 2)
        {
            quality_high.value = true;
        }

        // Only the Apple branch hides the quit button. The Amazon and Google branches leave it as
        // the scene set it.
        if (gc.is_apple == true)
        {
            quit_button.SetActive(false);
            more_apple_button.SetActive(true);
            more_amazon_button.SetActive(false);
            more_google_button.SetActive(false);
        }
        else if (gc.is_amazon == true)
        {
            more_apple_button.SetActive(false);
            more_amazon_button.SetActive(true);
            more_google_button.SetActive(false);
        }
        else if (gc.is_google == true)
        {
            more_apple_button.SetActive(false);
            more_amazon_button.SetActive(false);
            more_google_button.SetActive(true);
        }
    }
    /// <summary>
    /// Runs every frame. It performs the one-time restore once gc.sc is ready, loads and shows the
    /// device ID, reformats money, refreshes the cloud panel while it is open, and expires timed
    /// messages.
    /// </summary>
    void Update()
    {
        // On each frame this retries until gc.sc exists and holds a vehicle ID longer than one
        // character. It then copies the class and vehicle from gc.sc, displays the vehicle,
        // toggles the panel tweens and price, and clicks the class tab along with its Trucks or
        // Tractors group.
        if (try_setup == true && gc.sc != null && gc.sc.vehicle_to_pull.Length > 1)
        {
            // Cleared first, so the block never runs again even if a later line throws.
            try_setup = false;
            gc.chosen_class = gc.sc.competition_class;
            gc.chosen_vehicle = gc.sc.vehicle_to_pull;
            gc.SwitchDisplayVehicle(gc.chosen_vehicle);
            mmsa.GetComponent<TweenPosition>().Toggle();
            vsmha.GetComponent<TweenPosition>().Toggle();
            mmha.GetComponent<TweenPosition>().Toggle();
            vsb.GetComponent<TweenPosition>().Toggle();
            // Priced by the restored class, the same way the SelectVehicle handlers price by
            // class.
            purchase_price.text = "$" + gc.GetVehiclePrice(gc.chosen_class).ToString("#,##0");
            selected_vehicle_container.GetComponent<TweenAlpha>().Toggle();
            // Tab clicks are sent as "OnClick" messages so the toggles run their normal click
            // handling. A class with no branch here gets no tab click.
            if (string.Equals(gc.chosen_class, "Work Stock Truck"))
            {
                WorkStockToggle.SendMessage("OnClick");
                TrucksToggle.SendMessage("OnClick");
            } else if (string.Equals(gc.chosen_class, "Super Stock Truck"))
            {
                SuperStockTruckToggle.SendMessage("OnClick");
                TrucksToggle.SendMessage("OnClick");
            }
            else if (string.Equals(gc.chosen_class, "TWD Truck"))
            {
                TWDToggle.SendMessage("OnClick");
                TrucksToggle.SendMessage("OnClick");
            }
            else if (string.Equals(gc.chosen_class, "Super Modified FWD Truck"))
            {
                SuperFWDToggle.SendMessage("OnClick");
                TrucksToggle.SendMessage("OnClick");
            }
            else if (string.Equals(gc.chosen_class, "Super Semi"))
            {
                SuperSemiToggle.SendMessage("OnClick");
                TrucksToggle.SendMessage("OnClick");
            }
            //Tractors
            else if (string.Equals(gc.chosen_class, "Super Farm"))
            {
                SuperFarmToggle.SendMessage("OnClick");
                TractorsToggle.SendMessage("OnClick");
            }
            else if (string.Equals(gc.chosen_class, "Pro Stock"))
            {
                ProStockToggle.SendMessage("OnClick");
                TractorsToggle.SendMessage("OnClick");
            }
            else if (string.Equals(gc.chosen_class, "Super Stock"))
            {
                SuperStockToggle.SendMessage("OnClick");
                TractorsToggle.SendMessage("OnClick");
            }
            else if (string.Equals(gc.chosen_class, "Unlimited Modified"))
            {
                UnlimitedToggle.SendMessage("OnClick");
                TractorsToggle.SendMessage("OnClick");
            }
            else if (string.Equals(gc.chosen_class, "Mini Modified"))
            {
                MiniToggle.SendMessage("OnClick");
                TractorsToggle.SendMessage("OnClick");
            }
            else if (string.Equals(gc.chosen_class, "Garden"))
            {
                GardenToggle.SendMessage("OnClick");
                TractorsToggle.SendMessage("OnClick");
            }
            // Restores both values after the simulated clicks, because the click handlers may
            // change the selection; ToggleVehicleType, for example, clears chosen_class.
            gc.chosen_class = gc.sc.competition_class;
            gc.chosen_vehicle = gc.sc.vehicle_to_pull;
        }
        // The ID is loaded from PlayerPrefs on one frame and written to the label on the next. If
        // the key never exists, the label keeps its scene text.
        if (string.IsNullOrEmpty(device_id))
        {
            if (PlayerPrefs.HasKey("device_id") == true)
            {
                device_id = PlayerPrefs.GetString("device_id");
            }
        }
        else
        {
            device_id_label.text = "Your ID: " + device_id;
        }
        // Money is reformatted every frame, so changes from any handler appear without an explicit
        // refresh.
        money_label.text = "$" + gc.player_money.ToString("#,##0");

        if (CloudBackupPanel.activeInHierarchy)
        {
            //display relevant buttons in backup panel
            cloud_status_label.SetActive(CloudOnce.Cloud.IsSignedIn);
            // The restore button needs both a signed-in account and gc.sc.cloud_loaded, while the
            // backup button needs only sign-in.
            cloud_restore_button.SetActive(CloudOnce.Cloud.IsSignedIn && gc.sc.cloud_loaded);
            cloud_backup_button.SetActive(CloudOnce.Cloud.IsSignedIn);
            cloud_signinout_label.text = CloudOnce.Cloud.IsSignedIn ? "Sign out" : "Sign in";
        }

        // The timer keeps counting after it expires. Once it is positive, each frame tries to hide
        // active_message, which is already null after the first such frame, until ShowMessage sets
        // the timer negative again.
        message_timer += Time.deltaTime;
        if (message_timer > 0f)
        {
            if (active_message != null)
            {
                active_message.gameObject.SetActive(false);
            }
            active_message = null;
        }
    }
}
