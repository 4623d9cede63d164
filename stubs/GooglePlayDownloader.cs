// Stand-in for the Google Play expansion-file (OBB) downloader: there is no store here, so nothing is fetched.
using System.IO;
using System.Linq;

public static class GooglePlayDownloader
{
    // The main expansion file in that folder, else null.
    public static string GetMainOBBPath (string expansionFilePath)
    {
        if (!Directory.Exists (expansionFilePath))
            return null;
        return Directory.GetFiles (expansionFilePath, "main.*.obb").FirstOrDefault ();
    }

    public static void FetchOBB () { }
}
