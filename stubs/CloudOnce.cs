// Stand-in for CloudOnce, the sign-in and cloud-save service: sign-in always succeeds here,
// and the cloud store is a key-value file (CLOUDONCE_FILE, else one in the user's data folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CloudOnce
{
    public static class Cloud
    {
        static Dictionary<string, int> store;

        public static bool IsSignedIn { get; private set; }
        public static event Action<bool> OnCloudLoadComplete;

        static string FilePath {
            get {
                return Environment.GetEnvironmentVariable ("CLOUDONCE_FILE")
                    ?? Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "PullingUSA", "cloud.txt");
            }
        }

        public static void SignIn (bool autoCloudLoad)
        {
            IsSignedIn = true;
            if (autoCloudLoad) {
                store = File.Exists (FilePath)
                    ? File.ReadAllLines (FilePath).Select (l => l.Split ('\t')).ToDictionary (f => Uri.UnescapeDataString (f [0]), f => int.Parse (f [1]))
                    : new Dictionary<string, int> ();
                if (OnCloudLoadComplete != null)
                    OnCloudLoadComplete (true);
            }
        }

        public static void SignOut ()
        {
            IsSignedIn = false;
            store = null;
        }

        static Dictionary<string, int> Store {
            get {
                if (store == null)
                    throw new InvalidOperationException ("the cloud data is not loaded: sign in first");
                return store;
            }
        }

        public static void SetInt (string key, int value) { Store [key] = value; }

        // A key that was never saved is an error, as is a store that is not loaded.
        public static int GetInt (string key) { return Store [key]; }

        public static void Save ()
        {
            Directory.CreateDirectory (Path.GetDirectoryName (Path.GetFullPath (FilePath)));
            File.WriteAllLines (FilePath, Store.Select (p => Uri.EscapeDataString (p.Key) + "\t" + p.Value));
        }
    }
}
