// Each test starts the game's scenes as the example joins them, on fresh saved data, and reads what the player sees.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time, as the assembly attribute sets, because the scenes, Console and
/// environment variables are shared.
/// </summary>
public abstract class Fresh : IDisposable
{
    /// <summary>
    /// A new folder per test instance, so no test reads another's saved prefs or cloud file.
    /// </summary>
    readonly string folder = Path.Combine (Path.GetTempPath (), "pulling-usa-tests", Guid.NewGuid ().ToString ("N"));
    readonly StringWriter output = new StringWriter ();

    protected Fresh ()
    {
        // Set before any scene starts so that saved data goes to this test's folder.
        Environment.SetEnvironmentVariable ("PLAYERPREFS_FILE", Path.Combine (folder, "prefs.txt"));
        Environment.SetEnvironmentVariable ("CLOUDONCE_FILE", Path.Combine (folder, "cloud.txt"));
        Billing.answer_paid = false;
        // Clears the sign-in and cloud data that an earlier test left in the static Cloud class.
        CloudOnce.Cloud.SignOut ();
        // A fixed seed keeps random outcomes repeatable across runs.
        UnityEngine.Random.InitState (7);
        Console.SetOut (output);
    }

    public void Dispose ()
    {
        if (Directory.Exists (folder))
            Directory.Delete (folder, true);
    }

    protected string Said { get { return output.ToString (); } }

    protected static T Find<T> () where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T> ().FirstOrDefault (); }
    protected static GarageController gc { get { return Find<GarageController> (); } }
    protected static GarageMenuController gmc { get { return Find<GarageMenuController> (); } }
    protected static Controller controller { get { return Find<Controller> (); } }
    protected static SceneController sc { get { return Find<SceneController> (); } }

    // A saved game with that money and those vehicles owned.
    protected static void Saved (int money, params string[] owned)
    {
        PlayerPrefs.SetInt ("player_money", money);
        foreach (string vehicle in owned)
            PlayerPrefs.SetInt (vehicle + ":is_owned", 1);
        PlayerPrefs.Save ();
    }

    protected static void Open (bool arena = false)
    {
        Scenes.Start (arena);
        Scenes.Step ();
    }

    protected static void Steps (int frames)
    {
        for (int i = 0; i < frames; i++)
            Scenes.Step ();
    }

    // The garage, with garden_blue bought and selected, sends the player to the level's arena.
    protected static void PullFromGarage (Action<GarageMenuController> select_level)
    {
        Saved (50000, "garden_blue");
        Open ();
        gmc.SelectClassGardenTractor ();
        gmc.SelectVehiclegarden_blue ();
        select_level (gmc);
        Steps (3);
    }

    // The pedals from the start of the pull until the results show, or the time runs out.
    protected static void PullUntilResults (float throttle, float clutch = 0f, float seconds = 90f)
    {
        AxisCarController acc = controller.vehicle.GetComponent<AxisCarController> ();
        acc.throttleInput = throttle;
        acc.clutchInput = clutch;
        // Time advances by Time.deltaTime per step. Text appearing in results1 marks the end of
        // the pull.
        for (float t = 0f; t < seconds && controller.results1.text.Length == 0; t += Time.deltaTime)
            Scenes.Step ();
    }
}
