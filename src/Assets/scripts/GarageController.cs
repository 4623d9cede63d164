/*
 * Runs the garage scene: it sets frame rate and resolution, links to a shared SceneController,
 * builds a VehicleStats record for each vehicle resource, and restores saved progress from
 * PlayerPrefs. Menu actions then buy, sell and upgrade vehicles against player_money, show one
 * vehicle as a frozen display model, and pass the chosen vehicle, class, level and upgrade total
 * to the SceneController to start a pull. The VehicleStats list must be built before LoadGame
 * runs, and SaveGame writes the same keys that LoadGame reads. Background coroutines fetch
 * promotion data and challenge lists from a web service and store challenge details in
 * PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GarageController : MonoBehaviour
{
    /// <summary>
    /// GetGameRequestData checks is_google, is_amazon and is_apple in that order and uses the first
    /// true one as the platform name; if none is set, the platform is empty.
    /// </summary>
    public bool is_google;
    public bool is_amazon;
    public bool is_apple;
    /// <summary>
    /// Filled by GetGameRequestData from the third field of a valid server reply.
    /// </summary>
    public string huntingusa_url;

    /// <summary>
    /// Per-vehicle progress: ownership plus twelve upgrade level counters. StartPull adds up all
    /// twelve, and SaveGame/LoadGame store each one under the key "&lt;name&gt;:&lt;field&gt;".
    /// </summary>
    public class VehicleStats
    {
        public string name;
        public bool is_owned;
        public int engine_level_1;
        public int engine_level_2;
        public int engine_level_3;
        public int fi_level_1;
        public int fi_level_2;
        public int fi_level_3;
        public int fuel_system_level_1;
        public int fuel_system_level_2;
        public int fuel_system_level_3;
        public int other_level_1;
        public int other_level_2;
        public int other_level_3;
    }

    public GameObject scene_controller;
    [HideInInspector] public SceneController sc;
    [HideInInspector] public GarageMenuController gmc;

    public AudioSource garage_music;
    public HBAO garage_hbao;

    public string expPath;
    public string mainPath;
    public string patchPath;
    public bool obb_download_failed;
    public float obb_download_timer;
    public GameObject obb_downloading_label;
    public GameObject play_button;

    /// <summary>
    /// Every points field below is saved and loaded under the key "&lt;class name&gt;_points".
    /// </summary>
    public int player_money;
    public int work_stock_truck_points;
    public int super_stock_truck_points;
    public int twd_points;
    public int super_semi_points;
    public int super_modified_fwd_truck_points;
    public int super_farm_points;
    public int pro_stock_points;
    public int super_stock_points;
    public int limited_modified_points;
    public int unlimited_modified_points;
    public int mini_modified_points;
    public int garden_points;

    /// <summary>
    /// Index passed to QualitySettings.SetQualityLevel. Start sets 2 for screens taller than 1081
    /// pixels and 0 for screens shorter than 721; otherwise it stays 1. A saved value loaded in
    /// LoadGame replaces all of these.
    /// </summary>
    [HideInInspector] public int quality_level = 1;
    public List<GameObject> vehicles = new List<GameObject> ();
    /// <summary>
    /// Holds one entry per key of sc.vehicle_resources, created in Start. Lookups search it by name
    /// one entry at a time.
    /// </summary>
    [HideInInspector] public List<VehicleStats> vehicle_stats = new List<VehicleStats> ();
    /// <summary>
    /// An empty string means "not chosen yet". StartPull, PurchaseVehicle, SellVehicle and
    /// PurchaseUpgrade then fill it from sc.vehicle_classes.
    /// </summary>
    public string chosen_class;
    public string chosen_vehicle;
    public string chosen_competition_level;
    public GameObject vehicle_on_display;

    // Use this for initialization
    void Awake ()
    {
        // Caching gmc in Awake makes it available before Start launches the coroutines that use
        // it.
        gmc = GetComponent<GarageMenuController> ();
    }

    void Start ()
    {
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        int height = Screen.height;
        int width = Screen.width;

        Debug.Log (height);
        if (height > 1081) {
            quality_level = 2;
            // Scales both sides by 1080/height so the height becomes 1080 and the aspect ratio is
            // kept. For example, 2560x1440 gives a factor of 0.75, so the game runs full screen at
            // 1920x1080.
            Screen.SetResolution ((int)((1080.0f / height) * width), (int)((1080.0f / height) * height), true);
        } else if (height < 721) {
            quality_level = 0;
        }

        Debug.Log (SystemInfo.graphicsDeviceVersion);

        // Reuses a SceneController already tagged in the scene, or creates one from the prefab.
        // Either way it gets a link back to this controller.
        if (GameObject.FindWithTag ("SceneController") == null) {
            sc = Instantiate (scene_controller).GetComponent<SceneController> ();
            sc.name = "SceneController";
            sc.gc = GetComponent<GarageController> ();
        } else {
            sc = GameObject.FindWithTag ("SceneController").GetComponent<SceneController> ();
            sc.gc = GetComponent<GarageController> ();
        }

        // This has to run before LoadGame, which only fills entries that already exist in
        // vehicle_stats.
        foreach (KeyValuePair<string,string> vehicle_resource in sc.vehicle_resources) {
            vehicle_stats.Add (new VehicleStats ());
            VehicleStats vs = vehicle_stats [vehicle_stats.Count - 1];
            vs.name = vehicle_resource.Key;
        }

        LoadGame ();
        garage_music.Play ();

        // The ranking, challenge and request coroutines only start once a device_id has been
        // stored. They run at the same time and in no fixed order.
        if (PlayerPrefs.HasKey ("device_id")) {
            StartCoroutine (sc.SubmitRanking ());
            StartCoroutine (UpdateChallenges ());
            StartCoroutine (GetGameRequestData ());
        }
    }

    // Update is called once per frame
    void Update ()
    {

    }

    /// <summary>
    /// Returns null for an unknown name. The callers in this class use the result directly, so they
    /// need a name that is a key of sc.vehicle_resources.
    /// </summary>
    public VehicleStats GetVehicleStats (string vehicle_name)
    {
        foreach (VehicleStats vs in vehicle_stats) {
            if (vs.name == vehicle_name) {
                return vs;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns false both for a vehicle that is not owned and for a name that is not in the list.
    /// </summary>
    public bool VehicleOwned (string vehicle_name)
    {
        foreach (VehicleStats vs in vehicle_stats) {
            if (vs.name.Equals (vehicle_name)) {
                return vs.is_owned;
            }
        }

        return false;
    }

    /// <summary>
    /// Copies the selection into the SceneController before the scene switch coroutine starts,
    /// because the pull scene reads it from there.
    /// </summary>
    public void StartPull ()
    {
        if (chosen_class.Equals (string.Empty)) {
            chosen_class = sc.vehicle_classes [chosen_vehicle];
        }

        sc.vehicle_to_pull = chosen_vehicle;
        sc.competition_class = chosen_class;
        sc.competition_level = chosen_competition_level;

        // no_fi is set only when the vehicle appears in neither the turbo list nor the sc list of
        // the menu controller.
        if ((!gmc.turbo_vehicles.Contains (chosen_vehicle)) && (!gmc.sc_vehicles.Contains (chosen_vehicle))) {
            sc.no_fi = true;
        } else {
            sc.no_fi = false;
        }

        VehicleStats vs = GetVehicleStats (chosen_vehicle);
        // Sum of all twelve level counters. For example, engine levels 1,1,0 and fi level 1 with
        // everything else 0 gives an upgrade_count of 3.
        int upgrade_count = vs.engine_level_1 + vs.engine_level_2 + vs.engine_level_3 + vs.fi_level_1 + vs.fi_level_2 + vs.fi_level_3 + vs.fuel_system_level_1 + vs.fuel_system_level_2 + vs.fuel_system_level_3 + vs.other_level_1 + vs.other_level_2 + vs.other_level_3;
        sc.upgrade_count = upgrade_count;

        StartCoroutine (sc.SwitchScenePull ());
    }

    /// <summary>
    /// Returns 0 when the purchase succeeds and 1 when there is not enough money. The price comes
    /// from chosen_class, not from the vehicle itself. For example, with 60000 money and class
    /// "Work Stock Truck" (50000), the player is left with 10000 and the method returns 0.
    /// </summary>
    public int PurchaseVehicle (string vehicle_name)
    {
        if (chosen_class.Equals (string.Empty)) {
            chosen_class = sc.vehicle_classes [vehicle_name];
        }
        VehicleStats vs = GetVehicleStats (vehicle_name);
        if (player_money >= GetVehiclePrice (chosen_class)) {
            player_money -= GetVehiclePrice (chosen_class);
            vs.is_owned = true;

            PlayerPrefs.SetInt ("player_money", player_money);
            SaveGame ();

            return 0;
        }

        return 1;
    }

    /// <summary>
    /// Sets ownership from the cloud value only. Money is unchanged and nothing is saved here.
    /// </summary>
    public void CloudBackupVehiclePurchase (bool cloud_is_owned, string vehicle_name)
    {
        VehicleStats vs = GetVehicleStats (vehicle_name);
        vs.is_owned = cloud_is_owned;
    }

    /// <summary>
    /// Refunds the full class price, sets the vehicle as not owned, saves, and always returns true.
    /// </summary>
    public bool SellVehicle (string vehicle_name)
    {
        if (chosen_class.Equals (string.Empty)) {
            chosen_class = sc.vehicle_classes [vehicle_name];
        }
        VehicleStats vs = GetVehicleStats (vehicle_name);
        player_money += GetVehiclePrice (chosen_class);
        vs.is_owned = false;

        PlayerPrefs.SetInt ("player_money", player_money);
        SaveGame ();

        return true;
    }

    /// <summary>
    /// Only player_money changes here, and nothing is written to PlayerPrefs. Returns true when
    /// price is at most the balance, so a price equal to the balance leaves 0.
    /// </summary>
    public bool PurchaseUpgrade(VehicleStats vs, int price)
    {
        if (chosen_class.Equals (string.Empty)) {
            chosen_class = sc.vehicle_classes [chosen_vehicle];
        }
        if (price <= player_money) {
            player_money -= price;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Does nothing for a name that is not in sc.vehicle_resources or that is already on display.
    /// </summary>
    public void SwitchDisplayVehicle(string vehicle_name)
    {
        if (!sc.vehicle_resources.ContainsKey(vehicle_name)) {
            return;
        } else if (vehicle_on_display != null && vehicle_on_display.name.Equals(vehicle_name)) {
            return;
        }
        if (vehicle_on_display != null) {
            // DestroyImmediate removes the old model at once instead of at the end of the frame,
            // so the new model never appears next to it.
            DestroyImmediate (vehicle_on_display);
        }
        // The resource path is the prefix stored in vehicle_resources with the vehicle name
        // appended.
        vehicle_on_display = Instantiate (Resources.Load (sc.vehicle_resources [vehicle_name] + vehicle_name)) as GameObject;
        vehicle_on_display.name = vehicle_name;
        vehicle_on_display.transform.position = new Vector3 (-1.6f, 0f, -2.5f);
        vehicle_on_display.transform.rotation = Quaternion.Euler (0f, 40f, 0f);
        vehicle_on_display.GetComponent<VehicleController> ().DisableExhausts ();
        // Turns off every script on the model, including those on child objects, so it sits as a
        // still prop.
        MonoBehaviour[] vehicle_scripts = vehicle_on_display.GetComponentsInChildren<MonoBehaviour> ();
        foreach (MonoBehaviour script in vehicle_scripts) {
            script.enabled = false;
        }

        ParticleSystem[] particle_systems = vehicle_on_display.GetComponentsInChildren<ParticleSystem> ();
        foreach (ParticleSystem particle_system in particle_systems) {
            particle_system.Stop ();
        }

        // This runs after the model is created, so it also deactivates any camera tagged
        // MainCamera inside the new model, along with every other such camera in the scene.
        GameObject[] cameras = GameObject.FindGameObjectsWithTag ("MainCamera");
        foreach (GameObject cam in cameras) {
            cam.SetActive (false);
        }
        // Kinematic mode stops physics from moving the model away from its set position and
        // rotation.
        vehicle_on_display.GetComponent<Rigidbody> ().isKinematic = true;
    }

    /// <summary>
    /// Writes the global settings, the points for each class, and each vehicle's fields under
    /// "&lt;name&gt;:&lt;field&gt;". PlayerPrefs.Save then writes everything to storage.
    /// </summary>
    public void SaveGame ()
    {
        PlayerPrefs.SetInt ("player_money", player_money);
        PlayerPrefs.SetFloat ("music_volume", garage_music.volume);
        PlayerPrefs.SetFloat ("volume", AudioListener.volume);
        PlayerPrefs.SetInt ("quality_level", quality_level);

        // Save player points
        PlayerPrefs.SetInt ("Work Stock Truck_points", work_stock_truck_points);
        PlayerPrefs.SetInt ("Super Stock Truck_points", super_stock_truck_points);
        PlayerPrefs.SetInt ("TWD Truck_points", twd_points);
        PlayerPrefs.SetInt ("Super Modified FWD Truck_points", super_modified_fwd_truck_points);
        PlayerPrefs.SetInt ("Super Semi_points", super_semi_points);
        PlayerPrefs.SetInt ("Super Farm_points", super_farm_points);
        PlayerPrefs.SetInt ("Pro Stock_points", pro_stock_points);
        PlayerPrefs.SetInt ("Super Stock_points", super_stock_points);
        PlayerPrefs.SetInt ("Limited Modified_points", limited_modified_points);
        PlayerPrefs.SetInt ("Mini Modified_points", mini_modified_points);
        PlayerPrefs.SetInt ("Unlimited Modified_points", unlimited_modified_points);
        PlayerPrefs.SetInt ("Garden_points", garden_points);

        foreach (VehicleStats vs in vehicle_stats) {
            string name = vs.name;
            // Ownership is stored as 1 or 0 and converted back with Convert.ToBoolean in LoadGame.
            PlayerPrefs.SetInt (name + ":is_owned", Convert.ToInt32(vs.is_owned));

            PlayerPrefs.SetInt (name + ":engine_level_1", vs.engine_level_1);
            PlayerPrefs.SetInt (name + ":engine_level_2", vs.engine_level_2);
            PlayerPrefs.SetInt (name + ":engine_level_3", vs.engine_level_3);

            PlayerPrefs.SetInt (name + ":fi_level_1", vs.fi_level_1);
            PlayerPrefs.SetInt (name + ":fi_level_2", vs.fi_level_2);
            PlayerPrefs.SetInt (name + ":fi_level_3", vs.fi_level_3);

            PlayerPrefs.SetInt (name + ":fuel_system_level_1", vs.fuel_system_level_1);
            PlayerPrefs.SetInt (name + ":fuel_system_level_2", vs.fuel_system_level_2);
            PlayerPrefs.SetInt (name + ":fuel_system_level_3", vs.fuel_system_level_3);

            PlayerPrefs.SetInt (name + ":other_level_1", vs.other_level_1);
            PlayerPrefs.SetInt (name + ":other_level_2", vs.other_level_2);
            PlayerPrefs.SetInt (name + ":other_level_3", vs.other_level_3);
        }

        PlayerPrefs.Save ();
    }

    /// <summary>
    /// The player_money key is the marker that a save exists. If it is missing, all fields keep
    /// their defaults and only the quality level from Start is applied.
    /// </summary>
    public void LoadGame ()
    {
        if (!PlayerPrefs.HasKey ("player_money")) {
            ApplyQualitySettings ();
            return;
        }
        player_money = PlayerPrefs.GetInt ("player_money");
        garage_music.volume = PlayerPrefs.GetFloat ("music_volume");
        AudioListener.volume = PlayerPrefs.GetFloat ("volume");
        quality_level = PlayerPrefs.GetInt ("quality_level");

        // Load player points
        work_stock_truck_points = PlayerPrefs.GetInt ("Work Stock Truck_points");
        super_stock_truck_points = PlayerPrefs.GetInt ("Super Stock Truck_points");
        twd_points = PlayerPrefs.GetInt ("TWD Truck_points");
        super_modified_fwd_truck_points = PlayerPrefs.GetInt ("Super Modified FWD Truck_points");
        super_semi_points = PlayerPrefs.GetInt ("Super Semi_points");
        super_farm_points = PlayerPrefs.GetInt ("Super Farm_points");
        pro_stock_points = PlayerPrefs.GetInt ("Pro Stock_points");
        super_stock_points = PlayerPrefs.GetInt ("Super Stock_points");
        limited_modified_points = PlayerPrefs.GetInt ("Limited Modified_points");
        mini_modified_points = PlayerPrefs.GetInt ("Mini Modified_points");
        unlimited_modified_points = PlayerPrefs.GetInt ("Unlimited Modified_points");
        garden_points = PlayerPrefs.GetInt ("Garden_points");

        foreach (VehicleStats vs in vehicle_stats) {
            string name = vs.name;
            // A vehicle whose is_owned key is missing keeps zero levels and stays not owned, so
            // vehicles with no saved data start fresh.
            if (PlayerPrefs.HasKey (name + ":is_owned")) {
                vs.is_owned = Convert.ToBoolean(PlayerPrefs.GetInt (name + ":is_owned"));

                vs.engine_level_1 = PlayerPrefs.GetInt (name + ":engine_level_1");
                vs.engine_level_2 = PlayerPrefs.GetInt (name + ":engine_level_2");
                vs.engine_level_3 = PlayerPrefs.GetInt (name + ":engine_level_3");

                vs.fi_level_1 = PlayerPrefs.GetInt (name + ":fi_level_1");
                vs.fi_level_2 = PlayerPrefs.GetInt (name + ":fi_level_2");
                vs.fi_level_3 = PlayerPrefs.GetInt (name + ":fi_level_3");

                vs.fuel_system_level_1 = PlayerPrefs.GetInt (name + ":fuel_system_level_1");
                vs.fuel_system_level_2 = PlayerPrefs.GetInt (name + ":fuel_system_level_2");
                vs.fuel_system_level_3 = PlayerPrefs.GetInt (name + ":fuel_system_level_3");

                vs.other_level_1 = PlayerPrefs.GetInt (name + ":other_level_1");
                vs.other_level_2 = PlayerPrefs.GetInt (name + ":other_level_2");
                vs.other_level_3 = PlayerPrefs.GetInt (name + ":other_level_3");
            }
        }

        ApplyQualitySettings ();
    }

    public void Quit ()
    {
        Application.Quit ();
    }

    public void ApplyQualitySettings ()
    {
        // Passing false tells Unity not to apply the expensive quality changes right away.
        QualitySettings.SetQualityLevel (quality_level, false);
    }

    /// <summary>
    /// An unknown class returns 0. PurchaseVehicle then succeeds at no cost, and SellVehicle
    /// refunds nothing.
    /// </summary>
    public int GetVehiclePrice (string chosen_class)
    {
        if (string.Equals (chosen_class, "Work Stock Truck")) {
            return 50000;
        } else if (string.Equals (chosen_class, "Super Stock Truck")) {
            return 80000;
        } else if (string.Equals (chosen_class, "TWD Truck")) {
            return 70000;
        } else if (string.Equals (chosen_class, "Super Modified FWD Truck")) {
            return 70000;
        } else if (string.Equals (chosen_class, "Super Semi")) {
            return 120000;
        } else if (string.Equals (chosen_class, "Super Farm")) {
            return 50000;
        } else if (string.Equals (chosen_class, "Pro Stock")) {
            return 65000;
        } else if (string.Equals (chosen_class, "Super Stock")) {
            return 80000;
        } else if (string.Equals (chosen_class, "Limited Modified")) {
            return 80000;
        } else if (string.Equals (chosen_class, "Unlimited Modified")) {
            return 120000;
        } else if (string.Equals (chosen_class, "Mini Modified")) {
            return 60000;
        } else if (string.Equals (chosen_class, "Garden")) {
            return 40000;
        } else {
            return 0;
        }
    }

    /// <summary>
    /// Maps each supported amount to its store product id. Any other amount does nothing.
    /// </summary>
    public void BuyMoney (int amount)
    {
        if (amount == 50000) {
            sc.PurchaseMoney ("com.bowengames.pullingusa2.50000");
        } else if (amount == 150000) {
            sc.PurchaseMoney ("com.bowengames.pullingusa2.150000");
        } else if (amount == 350000) {
            sc.PurchaseMoney ("com.bowengames.pullingusa2.350000");
        } else if (amount == 750000) {
            sc.PurchaseMoney ("com.bowengames.pullingusa2.750000");
        } else if (amount == 1200000) {
            sc.PurchaseMoney ("com.bowengames.pullingusa2.1200000");
        } else if (amount == 3000000) {
            sc.PurchaseMoney ("com.bowengames.pullingusa2.3000000");
        }
    }

    IEnumerator GetGameRequestData ()
    {
        string platform = string.Empty;
        bool hunting_usa_released = false;
        if (is_google) {
            platform = "GooglePlay";
        } else if (is_amazon) {
            platform = "Amazon";
        } else if (is_apple) {
            platform = "iOS";
        }

        // The integer Range excludes its upper bound, so random is either 0 or 1.
        int random = UnityEngine.Random.Range (0, 2);
        string url = "http://www.game-studio.example/game_requests/pulling_usa.php?request=HuntingUSAReleased&platform=" + platform;
        WWW result = new WWW (url);
        yield return result;
        if (result.error != null) {
            Debug.Log ("There was an error: " + result.error);
            random = 1;
        } else {
            char[] seps = { '|' };
            string[] split = result.text.Split (seps);
            // A valid reply has exactly three '|'-separated fields: a fixed token first, "1"
            // second, and a URL longer than five characters third. Any other reply, or a request
            // error, forces random to 1.
            if (split.Length == 3 && split [0].Equals ("12345")) {
                if (split [1].Equals ("1")) {
					if (split [2].Length > 5) {
						hunting_usa_released = true;
						huntingusa_url = split [2];
					} else {
						random = 1;
					}
                } else {
                    random = 1;
                }
            } else {
                random = 1;
            }
        }

        // If random is 0 and the release flag is false, random is switched to 1 after showing
        // more_fusa_button. The block below then also runs and shows farming_usa_button.
        if (random == 0) {
            if (hunting_usa_released) {
                gmc.hunting_usa_button.SetActive (true);
                gmc.more_fusa_button.SetActive (true);
            } else {
                random = 1;
                gmc.more_fusa_button.SetActive (true);
            }
        }
        if (random == 1) {
            gmc.farming_usa_button.SetActive (true);
            if (hunting_usa_released) {
                gmc.more_husa_button.SetActive (true);
            } else {
                gmc.more_fusa_button.SetActive (true);
            }
        }
    }

    /// <summary>
    /// Only clears obb_download_failed, when a main OBB path is found. A null path leaves the flag
    /// as it was.
    /// </summary>
    public void CheckOBBDownloadUpdate ()
    {
        mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);

        if (mainPath != null) {
            obb_download_failed = false;
        }
    }

    public void RetryDownload ()
    {
        GooglePlayDownloader.FetchOBB ();

        CheckOBBDownloadUpdate ();
    }

    public void ViewChallenges ()
    {
        // The stored device_id is passed through sc.EC before it is added to the query string.
        Application.OpenURL ("http://www.game-studio.example/game_requests/pulling_usa_challenge2.php?action=ViewChallenges&device_id=" + sc.EC (PlayerPrefs.GetString ("device_id")));
    }

    /// <summary>
    /// Sends the device id and the completed ids. It then rebuilds the "challenge_ids" list from
    /// the reply and drops completed ids that the server no longer lists.
    /// </summary>
    IEnumerator UpdateChallenges ()
    {
        WWWForm form = new WWWForm ();
        string url = "https://www.game-studio.example/game_requests/pulling_usa_challenge2.php";
        form.AddField ("action", "UpdateChallenges");
        form.AddField ("device_id", PlayerPrefs.GetString ("device_id"));
        form.AddField ("challenge_completed_ids", PlayerPrefs.GetString ("challenge_completed_ids"));
        WWW www = new WWW (url, form.data);
        yield return www;
        if (www.error == null) {
            string old_challenge_ids = PlayerPrefs.GetString ("challenge_ids");
            char[] seps = { '|' };
            string[] split_challenges = www.text.Split (seps);
            string search_string = string.Empty;
            foreach (string challenge_id in split_challenges) {
                char[] seps2 = { ':' };
                // Each '|'-separated record must have exactly four ':' fields: the id, then three
                // details saved together under "challenge_<id>". Records with any other field
                // count are skipped.
                string[] split_challenge_details = challenge_id.Split (seps2);
                if (split_challenge_details.Length == 4) {
                    search_string = search_string + split_challenge_details [0] + "|";
                    PlayerPrefs.SetString ("challenge_" + split_challenge_details [0], split_challenge_details [1] + "|" + split_challenge_details [2] + "|" + split_challenge_details [3]);
                }
            }

            search_string = search_string.TrimEnd (new char[]{ '|' });
            PlayerPrefs.SetString ("challenge_ids", search_string);
            PlayerPrefs.Save ();

            // Compares string lengths, not contents. For example, an old list "3|7" (3 characters)
            // becoming "3|7|9" (5 characters) shows the message, but a list that swaps one id for
            // another of the same length does not.
            if (search_string.Length > old_challenge_ids.Length) {
                gmc.ShowMessage (gmc.new_challenge_label, "New Challenge Received!", 3.0f);
            }

            string ccids = PlayerPrefs.GetString ("challenge_completed_ids");
            string[] split_challenge_completed_ids = ccids.Split (seps);
            string[] split_challenge_ids = search_string.Split (seps);
            foreach (string challenge_completed_id in split_challenge_completed_ids) {
                if (Array.IndexOf (split_challenge_ids, challenge_completed_id) < 0) {
                    // Putting '|' around the list makes the replace match whole ids only. For
                    // example, "3|5|7" with 5 removed becomes "|3|7|", which is trimmed to "3|7",
                    // and the "challenge_5" key is deleted.
                    ccids = ("|" + ccids + "|").Replace ("|" + challenge_completed_id + "|", "|");
                    ccids = ccids.Replace ("||", "|");
                    ccids = ccids.Trim (new char[]{ '|' });
                    if (PlayerPrefs.HasKey ("challenge_" + challenge_completed_id)) {
                        PlayerPrefs.DeleteKey ("challenge_" + challenge_completed_id);
                    }
                }
            }

            PlayerPrefs.SetString ("challenge_completed_ids", ccids);
            PlayerPrefs.Save ();

        }
    }
}
