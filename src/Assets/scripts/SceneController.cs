/*
 * Keeps state that outlives scene loads: it maps each vehicle name to its class and resource
 * folder, and holds the choices for the next pull. Player stats live in PlayerPrefs beside a keyed
 * hash of each value. The Update methods write value and hash together, and SubmitRanking sends
 * the stats only when all three still match. RebuildChallenges reads challenges from prefs, and
 * CheckChallenge records the ids completed. Purchases and cloud backup work through the
 * GarageController in gc, which must be assigned first, since this class never sets it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public class SceneController : MonoBehaviour
{
    /// <summary>
    /// Hidden from the inspector, so the scene builder's placeholder pass leaves it null until
    /// another script assigns it.
    /// </summary>
    [HideInInspector] public GarageController gc;

    public Dictionary<string, string> vehicle_classes = new Dictionary<string, string> {
        { "DodgeRam", "Work Stock Truck" }, { "Duramax_Dually", "Work Stock Truck" }, { "FordF350", "Work Stock Truck" },
        { "DodgeRam_SS", "Super Stock Truck" }, { "Duramax_Dually_SS", "Super Stock Truck" }, { "FordF350_SS", "Super Stock Truck" },
        { "MidnightGambler", "TWD Truck" }, { "HogWild", "TWD Truck" }, { "twd_tbucket", "TWD Truck" }, { "twd_tbucket_pw", "TWD Truck" },
        { "Chevy1979FWD", "Super Modified FWD Truck" }, { "Dodge1974FWD", "Super Modified FWD Truck" }, { "Ford1972FWD", "Super Modified FWD Truck" },
        { "Peterbilt379", "Super Semi" }, { "KenworthK100", "Super Semi" }, { "MackSemi", "Super Semi" },
        { "IH1066", "Super Farm" }, { "JD3650", "Super Farm" }, { "Ford8000", "Super Farm" },
        { "PS_Xtreme", "Pro Stock" }, { "PS_Remedy", "Pro Stock" }, { "PS_Rocky", "Pro Stock" },
        { "JD7280", "Super Stock" }, { "Case275", "Super Stock" }, { "NH120", "Super Stock" },
        { "LM_allison", "Limited Modified" }, { "LM_v8", "Limited Modified" }, { "LM_turbine", "Limited Modified" }, { "LM_r3350", "Limited Modified" },
        { "UM_allison", "Unlimited Modified" }, { "UM_v8", "Unlimited Modified" }, { "UM_turbine", "Unlimited Modified" },
        { "MM_allison", "Mini Modified" }, { "MM_v8", "Mini Modified" }, { "MM_turbine", "Mini Modified" },
        { "garden_blue", "Garden" }, { "garden_red", "Garden" }, { "garden_green", "Garden" }
    };
    public Dictionary<string, string> vehicle_resources = new Dictionary<string, string> ();

    public string vehicle_to_pull;
    public string competition_class;
    public string competition_level;
    public bool is_indoor_arena;
    public bool pulloff_round;
    public List<float> place_results;
    public bool day_lm;
    public bool track_is_wet;
    public int skybox_num;
    public bool no_fi;
    public int upgrade_count;
    public bool cloud_loaded;

    class Challenge
    {
        public string id;
        public string vehicle_class;
        public string level;
        public int feet;
    }
    List<Challenge> challenges = new List<Challenge> ();

    void Awake ()
    {
        // Kept across scene loads, so its fields survive the switch from Garage to Arena.
        DontDestroyOnLoad (gameObject);

        foreach (KeyValuePair<string,string> vehicle_class in vehicle_classes) {
            // For example, garden_blue maps to "Vehicles/Garden/".
            vehicle_resources [vehicle_class.Key] = "Vehicles/" + vehicle_class.Value + "/";
        }

        // Stored only once, so later launches send the first value even if the system's identifier
        // changes.
        if (!PlayerPrefs.HasKey ("device_id")) {
            PlayerPrefs.SetString ("device_id", SystemInfo.deviceUniqueIdentifier);
            PlayerPrefs.Save ();
        }

        // Subscribed on each Awake. cloud_loaded holds the latest load's result, so a failed load
        // after a good one sets it back to false.
        CloudOnce.Cloud.OnCloudLoadComplete += (bool success) => cloud_loaded = success;
    }

    // Keyed hash in lowercase hex: signs the stats and hides the device id in URLs
    public string EC (string s)
    {
        // HMAC-SHA256 over the UTF-8 bytes gives 32 bytes. BitConverter writes them as
        // dash-separated uppercase pairs, so the result is 64 lowercase hex characters.
        using (HMACSHA256 hmac = new HMACSHA256 (Encoding.UTF8.GetBytes ("pulling_usa_2"))) {
            return BitConverter.ToString (hmac.ComputeHash (Encoding.UTF8.GetBytes (s))).Replace ("-", string.Empty).ToLower ();
        }
    }

    // A stat agrees with the hash stored beside it; a stat never written agrees
    bool StatMatch (string key)
    {
        // The hash is recomputed from the stored int's decimal text. A value with no hash beside
        // it reads an empty hash and fails, as does a value changed without its hash.
        return !PlayerPrefs.HasKey (key) || PlayerPrefs.GetString (key + "_ec").Equals (EC (PlayerPrefs.GetInt (key).ToString ()));
    }

    void StatStore (string key, int value)
    {
        // Value, hash and save go together, so a stat written only through here keeps matching.
        PlayerPrefs.SetInt (key, value);
        PlayerPrefs.SetString (key + "_ec", EC (value.ToString ()));
        PlayerPrefs.Save ();
    }

    public bool FPMatch ()
    {
        return StatMatch ("feet_pulled");
    }

    public void UpdateFP (int feet)
    {
        StatStore ("feet_pulled", PlayerPrefs.GetInt ("feet_pulled") + feet);
    }

    public bool APMatch ()
    {
        return StatMatch ("avg_pull");
    }

    public void UpdateAP (int feet)
    {
        int count = PlayerPrefs.GetInt ("avg_pull_count");
        PlayerPrefs.SetInt ("avg_pull_count", count + 1);
        // Running mean from the stored, already rounded average: 100 over 3 pulls plus a pull of
        // 120 gives (300 + 120) / 4 = 105. Halves round to even, so 100 over 1 pull plus 101 gives
        // 100.5, stored as 100. The count carries no hash and is saved by StatStore's Save.
        StatStore ("avg_pull", Mathf.RoundToInt ((PlayerPrefs.GetInt ("avg_pull") * count + feet) / (float)(count + 1)));
    }

    public bool TPMatch ()
    {
        return StatMatch ("total_points");
    }

    public void UpdateTP (int points)
    {
        StatStore ("total_points", PlayerPrefs.GetInt ("total_points") + points);
    }

    public void RebuildChallenges ()
    {
        challenges.Clear ();
        // challenge_ids holds ids separated by '|', and each id's entry holds "class|level|feet".
        // Entries without exactly three parts are skipped, which covers an empty id list; a
        // non-numeric feet part makes int.Parse throw.
        foreach (string id in PlayerPrefs.GetString ("challenge_ids").Split ('|')) {
            string[] details = PlayerPrefs.GetString ("challenge_" + id).Split ('|');
            if (details.Length == 3) {
                challenges.Add (new Challenge { id = id, vehicle_class = details [0], level = details [1], feet = int.Parse (details [2]) });
            }
        }
    }

    public bool CheckChallenge (string vehicle_class, string level, int feet)
    {
        bool beaten = false;
        List<string> completed = new List<string> (PlayerPrefs.GetString ("challenge_completed_ids").Split (new char[]{ '|' }, StringSplitOptions.RemoveEmptyEntries));
        foreach (Challenge challenge in challenges) {
            // Spaces become underscores to match the stored form, so "Super Farm" matches
            // "Super_Farm". Reaching the target exactly counts, a completed id never counts again,
            // and one call can complete several challenges.
            if (challenge.vehicle_class.Equals (vehicle_class.Replace (" ", "_")) && challenge.level.Equals (level.Replace (" ", "_"))
                && feet >= challenge.feet && !completed.Contains (challenge.id)) {
                completed.Add (challenge.id);
                beaten = true;
            }
        }
        if (beaten) {
            PlayerPrefs.SetString ("challenge_completed_ids", string.Join ("|", completed));
            PlayerPrefs.Save ();
        }
        return beaten;
    }

    public IEnumerator SubmitRanking ()
    {
        // A failed hash on any of the three stats stops the submission before a request is made.
        if (!(FPMatch () && APMatch () && TPMatch ())) {
            Debug.Log ("Stats don't match! Ranking not submitted");
            yield break;
        }
        WWWForm form = new WWWForm ();
        form.AddField ("action", "SubmitRanking");
        form.AddField ("device_id", PlayerPrefs.GetString ("device_id"));
        form.AddField ("total_points", PlayerPrefs.GetInt ("total_points").ToString ());
        form.AddField ("feet_pulled", PlayerPrefs.GetInt ("feet_pulled").ToString ());
        form.AddField ("avg_pull", PlayerPrefs.GetInt ("avg_pull").ToString ());
        WWW www = new WWW ("https://www.game-studio.example/game_requests/pulling_usa_ranking.php", form.data);
        yield return www;
        if (www.error == null) {
            string[] ranks = www.text.Split ('|');
            // The reply must be four '|'-separated numbers: player count, then the points, feet
            // and average ranks. Any other count is ignored, and a non-numeric part makes
            // int.Parse throw.
            if (ranks.Length == 4) {
                PlayerPrefs.SetInt ("total_players", int.Parse (ranks [0]));
                PlayerPrefs.SetInt ("total_points_rank", int.Parse (ranks [1]));
                PlayerPrefs.SetInt ("feet_pulled_rank", int.Parse (ranks [2]));
                PlayerPrefs.SetInt ("avg_pull_rank", int.Parse (ranks [3]));
                PlayerPrefs.Save ();
            }
        } else {
            Debug.Log ("There was an error: " + www.error);
        }
    }

    // One frame passes so the loading screen shows, then the arena loads
    public IEnumerator SwitchScenePull ()
    {
        yield return null;
        Application.LoadLevel ("Arena");
    }

    public void PurchaseMoney (string product)
    {
        if (Billing.Purchase (product)) {
            // The amount is the text after the last '.', so an id ending ".50000" adds 50000 and
            // shows "$50,000 Purchased!". An id without '.' is parsed whole.
            int amount = int.Parse (product.Substring (product.LastIndexOf ('.') + 1));
            gc.player_money += amount;
            gc.SaveGame ();
            gc.gmc.ShowMessage (gc.gmc.money_purchased_label, "$" + amount.ToString ("#,##0") + " Purchased!", 3f);
        }
    }

    public void CloudSave ()
    {
        // Each class's key is its name plus "_points", and CloudRestore reads the same keys, so a
        // renamed key must change in both places.
        CloudOnce.Cloud.SetInt ("player_money", gc.player_money);
        CloudOnce.Cloud.SetInt ("Work Stock Truck_points", gc.work_stock_truck_points);
        CloudOnce.Cloud.SetInt ("Super Stock Truck_points", gc.super_stock_truck_points);
        CloudOnce.Cloud.SetInt ("TWD Truck_points", gc.twd_points);
        CloudOnce.Cloud.SetInt ("Super Modified FWD Truck_points", gc.super_modified_fwd_truck_points);
        CloudOnce.Cloud.SetInt ("Super Semi_points", gc.super_semi_points);
        CloudOnce.Cloud.SetInt ("Super Farm_points", gc.super_farm_points);
        CloudOnce.Cloud.SetInt ("Pro Stock_points", gc.pro_stock_points);
        CloudOnce.Cloud.SetInt ("Super Stock_points", gc.super_stock_points);
        CloudOnce.Cloud.SetInt ("Limited Modified_points", gc.limited_modified_points);
        CloudOnce.Cloud.SetInt ("Mini Modified_points", gc.mini_modified_points);
        CloudOnce.Cloud.SetInt ("Unlimited Modified_points", gc.unlimited_modified_points);
        CloudOnce.Cloud.SetInt ("Garden_points", gc.garden_points);
        foreach (GarageController.VehicleStats vs in gc.vehicle_stats) {
            CloudOnce.Cloud.SetInt (vs.name + ":is_owned", Convert.ToInt32 (vs.is_owned));
        }
        CloudOnce.Cloud.Save ();
    }

    public void CloudRestore ()
    {
        // Cloud values overwrite local ones outright, money included, with no merge.
        gc.player_money = CloudOnce.Cloud.GetInt ("player_money");
        gc.work_stock_truck_points = CloudOnce.Cloud.GetInt ("Work Stock Truck_points");
        gc.super_stock_truck_points = CloudOnce.Cloud.GetInt ("Super Stock Truck_points");
        gc.twd_points = CloudOnce.Cloud.GetInt ("TWD Truck_points");
        gc.super_modified_fwd_truck_points = CloudOnce.Cloud.GetInt ("Super Modified FWD Truck_points");
        gc.super_semi_points = CloudOnce.Cloud.GetInt ("Super Semi_points");
        gc.super_farm_points = CloudOnce.Cloud.GetInt ("Super Farm_points");
        gc.pro_stock_points = CloudOnce.Cloud.GetInt ("Pro Stock_points");
        gc.super_stock_points = CloudOnce.Cloud.GetInt ("Super Stock_points");
        gc.limited_modified_points = CloudOnce.Cloud.GetInt ("Limited Modified_points");
        gc.mini_modified_points = CloudOnce.Cloud.GetInt ("Mini Modified_points");
        gc.unlimited_modified_points = CloudOnce.Cloud.GetInt ("Unlimited Modified_points");
        gc.garden_points = CloudOnce.Cloud.GetInt ("Garden_points");
        foreach (GarageController.VehicleStats vs in gc.vehicle_stats) {
            // Ownership, stored as 0 or 1 per vehicle, goes through the garage one vehicle at a
            // time; SaveGame then persists everything restored.
            gc.CloudBackupVehiclePurchase (Convert.ToBoolean (CloudOnce.Cloud.GetInt (vs.name + ":is_owned")), vs.name);
        }
        gc.SaveGame ();
    }
}
