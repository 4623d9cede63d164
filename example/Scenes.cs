// Unity's part: builds the Garage and Arena scenes and the prefabs as their scene files would, and runs frames.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Classes whose prefabs get a turbo drivetrain and turbo diesel exhausts. Each string must
    /// equal a value in SceneController.vehicle_classes exactly, so "TWD Truck" gives a non-turbo
    /// vehicle.
    /// </summary>
    static readonly string[] turbo_classes = { "Work Stock Truck", "Super Stock Truck", "Super Semi", "Super Farm", "Pro Stock", "Super Stock", "Garden" };
    /// <summary>
    /// Set on the first Start and never cleared, so it also marks that the assets and both scenes
    /// are registered; Garage and Arena hand this same asset to their controllers.
    /// </summary>
    static GameObject scene_controller_prefab;
    static bool arena_debug;

    // Loads Garage, or the Arena alone as a developer starts it in the editor: Controller.debug on, a garden tractor in it.
    public static void Start (bool arena)
    {
        // Registration runs only on the first Start, because Reset keeps assets and scenes; a
        // second AddScene would append a duplicate entry that LevelIndex never finds.
        if (scene_controller_prefab == null) {
            Engine.BuildAssets (Assets);
            Engine.AddScene ("Garage", Garage);
            Engine.AddScene ("Arena", Arena);
        }
        Engine.Reset ();
        arena_debug = arena;
        Engine.LoadScene (arena ? "Arena" : "Garage");
    }

    // One frame; then, as the chain would, the sled is pulled up to the vehicle.
    public static void Step ()
    {
        Engine.Frame ();
        // Only the Arena builds a Controller, so in the Garage this is null and the sled step is
        // skipped.
        Controller controller = UnityEngine.Object.FindObjectsOfType<Controller> ().FirstOrDefault ();
        if (controller != null && controller.pulling_status != Controller.Pull_Statuses.finished) {
            Vector3 sled = controller.sled.position;
            // Math.Max only moves the sled forward along z. With the sled at z 3 and the vehicle
            // at z 5, the sled goes to 5; a sled at z 7 stays put. x and y are kept.
            controller.sled.position = new Vector3 (sled.x, sled.y, Math.Max (sled.z, controller.vehicle.transform.position.z));
        }
    }

    public static void Run (float seconds)
    {
        // Each frame advances simulated time by Time.deltaTime, so with a delta of 0.02 one second
        // is about 50 frames; a quit request ends the loop early.
        for (float t = 0f; t < seconds && !Engine.quit; t += Time.deltaTime)
            Step ();
    }

    static void Assets ()
    {
        // Made inside BuildAssets, so this SceneController is an asset whose Awake never runs. Its
        // vehicle_classes is a field initializer, so it is already filled for the loop below.
        scene_controller_prefab = new GameObject ("SceneController") { tag = "SceneController" };
        SceneController sc = scene_controller_prefab.AddComponent<SceneController> ();
        // Each prefab is stored under Vehicles/<class>/<name>, e.g. Vehicles/Garden/garden_blue,
        // the path the debug Arena loads.
        foreach (var vehicle in sc.vehicle_classes)
            Engine.AddAsset ("Vehicles/" + vehicle.Value + "/" + vehicle.Key, Vehicle (vehicle.Key, vehicle.Value));
        foreach (string track in new [] { "County_1", "State_1", "National_1", "Grand_National" })
            Engine.AddAsset ("Tracks/" + track, new GameObject (track));
    }

    static GameObject Vehicle (string name, string vehicle_class)
    {
        bool turbo = turbo_classes.Contains (vehicle_class);
        GameObject v = new GameObject (name);
        v.AddComponent<Rigidbody> ();
        v.AddComponent<Drivetrain> ().has_turbo = turbo;
        v.AddComponent<AxisCarController> ();
        v.AddComponent<CarDynamics> ();
        v.AddComponent<SoundController> ();
        VehicleController vc = v.AddComponent<VehicleController> ();
        // Trucks are the four classes ending in "Truck" plus "Super Semi"; the farm, stock,
        // modified and garden classes are not.
        vc.is_truck = vehicle_class.EndsWith ("Truck") || vehicle_class == "Super Semi";
        vc.cameras = new [] { Child (v, "cameras", typeof (Camera)), Child (v, "cameras", typeof (Camera)) };
        vc.frame = Child (v, "frame", typeof (Wheelie)).transform;
        vc.exhausts = new [] { Child (v, "exhausts", typeof (ParticleSystem), typeof (Exhaust)), Child (v, "exhausts", typeof (ParticleSystem), typeof (Exhaust)) };
        foreach (GameObject exhaust in vc.exhausts)
            exhaust.GetComponent<Exhaust> ().turbo_diesel = turbo;
        Child (v, "wheel", typeof (ParticleSystem), typeof (Dirt));
        // Blanks runs after the explicit fields are set, so those fields are kept. It runs before
        // Closed because vc.flames exists only as the placeholder Blanks makes.
        Blanks (v);
        Closed (vc.flames);
        return v;
    }

    static void Garage ()
    {
        GameObject go = new GameObject ("GarageController");
        GarageController gc = go.AddComponent<GarageController> ();
        GarageMenuController gmc = go.AddComponent<GarageMenuController> ();
        gc.player_money = 50000;
        gc.is_google = true;
        gc.scene_controller = scene_controller_prefab;
        gmc.gc = gc;
        // The gmc objects used below are placeholders made here, so Blanks must come before
        // Closed, the tweens and the bindings.
        Blanks (go);
        Closed (gmc.arena_loading_screen, gmc.CloudBackupPanel, gmc.hunting_usa_button, gmc.more_fusa_button, gmc.farming_usa_button,
            gmc.more_husa_button, gmc.PurchasedContainer, gmc.NotPurchasedContainer, gmc.purchase_container_message.gameObject,
            gmc.new_challenge_label.gameObject, gmc.money_purchased_label.gameObject);
        foreach (GameObject tween in new [] { gmc.mmsa, gmc.vsmha, gmc.mmha, gmc.vsb })
            tween.AddComponent<TweenPosition> ();
        gmc.selected_vehicle_container.AddComponent<TweenAlpha> ();
        // Each Bind adds a new UIToggle whose click turns it on and calls the matching selector;
        // Trucks and Tractors both call ToggleVehicleType.
        Bind (gmc.WorkStockToggle, gmc.SelectClassWorkStockTruck);
        Bind (gmc.SuperStockTruckToggle, gmc.SelectClassSuperStockTruck);
        Bind (gmc.TWDToggle, gmc.SelectClassTWD);
        Bind (gmc.SuperFWDToggle, gmc.SelectClassSuperModifiedFWDTruck);
        Bind (gmc.SuperSemiToggle, gmc.SelectClassSuperSemi);
        Bind (gmc.SuperFarmToggle, gmc.SelectClassSuperFarm);
        Bind (gmc.ProStockToggle, gmc.SelectClassProStock);
        Bind (gmc.SuperStockToggle, gmc.SelectClassSuperStock);
        Bind (gmc.UnlimitedToggle, gmc.SelectClassUnlimitedModified);
        Bind (gmc.MiniToggle, gmc.SelectClassMiniModified);
        Bind (gmc.GardenToggle, gmc.SelectClassGardenTractor);
        Bind (gmc.TrucksToggle, gmc.ToggleVehicleType);
        Bind (gmc.TractorsToggle, gmc.ToggleVehicleType);
        // Group 1 makes the three quality toggles exclusive: turning one on turns the other two
        // off.
        foreach (UIToggle quality in new [] { gmc.quality_low, gmc.quality_medium, gmc.quality_high })
            quality.group = 1;
    }

    static void Arena ()
    {
        GameObject go = new GameObject ("Controller") { tag = "Controller" };
        Controller controller = go.AddComponent<Controller> ();
        controller.debug = arena_debug;
        controller.scene_controller_debug = scene_controller_prefab;
        GameObject sled = Child (null, "sled", typeof (SledController));
        controller.sled = sled.transform;
        GameObject bleachers = Child (null, "BleacherCamera", typeof (CarCameras), typeof (Camera));
        bleachers.tag = "BleacherCamera";
        controller.arena_camera = Child (null, "arena_camera", typeof (CarCameras), typeof (Camera)).GetComponent<CarCameras> ();
        FanPlacer fans = Child (null, "FanPlacer", typeof (FanPlacer)).GetComponent<FanPlacer> ();
        fans.placement_chance = 50f;
        fans.num_rows = 4;
        fans.num_per_row = 20;
        fans.next_row_diff = new Vector3 (0.8f, 0.5f, 0f);
        GameObject ferris_wheel = Child (null, "FerrisWheel", typeof (FerrisWheel));
        GameObject fps = Child (null, "FPS", typeof (UILabel), typeof (FPS));
        // Blanks per root hangs each script's placeholders under that script's own object. Closed
        // deactivates some of those placeholders, so it must follow.
        foreach (GameObject root in new [] { go, sled, bleachers, controller.arena_camera.gameObject, fans.gameObject, ferris_wheel, fps })
            Blanks (root);
        Closed (controller.pull_results_menu, controller.BeatChallengeLabel, controller.boost_message1, controller.boost_message2,
            controller.pulloff_button, controller.challenge_button);
        if (arena_debug) {
            // Debug start only: the garden tractor prefab is copied in, renamed without "(Clone)"
            // and tagged, as if placed in the scene file. Its Awake waits until LoadScene wakes
            // the roots after this build returns.
            GameObject vehicle = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("Vehicles/Garden/garden_blue"));
            vehicle.name = "garden_blue";
            vehicle.tag = "Vehicle";
        }
    }

    static void Bind (GameObject toggle, Action action)
    {
        toggle.AddComponent<UIToggle> ().onChange.Add (action);
    }

    // What a script opens on an event starts closed, as in the scene file.
    static void Closed (params GameObject[] objects)
    {
        foreach (GameObject go in objects)
            go.SetActive (false);
    }

    static GameObject Child (GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject (name);
        // A null parent leaves a scene root. SetParent with false keeps the child's local position
        // and rotation rather than its world placement.
        if (parent != null)
            go.transform.SetParent (parent.transform, false);
        foreach (Type component in components)
            go.AddComponent (component);
        return go;
    }

    // Every inspector reference a script leaves unset becomes a blank placeholder named after its field (arrays get 5):
    // missing art. [HideInInspector] fields stay unset, and no placeholder is a script that runs.
    static void Blanks (GameObject root)
    {
        // Only public instance fields that are still null get filled, so references already set
        // are kept. The component array is taken before any placeholder is added, so the
        // placeholders' own fields stay unfilled.
        foreach (Component c in root.GetComponentsInChildren<Component> ())
            foreach (FieldInfo field in c.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance))
                if (field.GetValue (c) == null && Art (field.FieldType) && !field.IsDefined (typeof (HideInInspector)))
                    field.SetValue (c, Blank (field.FieldType, field.Name, c.gameObject));
    }

    /// <summary>
    /// Decides which field types get a placeholder. Arrays count when their elements are value
    /// types (a float[] becomes five zeros) or art themselves; strings and lists never count.
    /// </summary>
    static bool Art (Type type)
    {
        if (type.IsArray)
            return type.GetElementType ().IsValueType || Art (type.GetElementType ());
        if (!typeof (MonoBehaviour).IsAssignableFrom (type))
            return typeof (UnityEngine.Object).IsAssignableFrom (type);
        // A script type counts only when it lies outside Controller's assembly and defines none of
        // these five methods, so no placeholder takes part in the frame loop.
        return type.Assembly != typeof (Controller).Assembly
            && new [] { "Awake", "Start", "Update", "FixedUpdate", "LateUpdate" }.All (m => type.GetMethod (m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null);
    }

    static object Blank (Type type, string name, GameObject owner)
    {
        if (type.IsArray) {
            // Every placeholder array has length 5. Value-type elements keep their defaults; each
            // reference element gets its own placeholder under the field's name.
            Array array = Array.CreateInstance (type.GetElementType (), 5);
            if (!type.GetElementType ().IsValueType)
                for (int i = 0; i < array.Length; i++)
                    array.SetValue (Blank (type.GetElementType (), name, owner), i);
            return array;
        }
        // GameObject and Transform fields get an empty child of the owner named after the field; a
        // component field gets such a child carrying that component.
        if (type == typeof (GameObject))
            return Child (owner, name);
        if (type == typeof (Transform))
            return Child (owner, name).transform;
        if (typeof (Component).IsAssignableFrom (type))
            return Child (owner, name, type).GetComponent (type);
        // Other engine assets are built through their parameterless constructor; a type lacking
        // one makes CreateInstance throw.
        UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance (type);
        asset.name = name;
        return asset;
    }
}
