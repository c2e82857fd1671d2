// Stands in for the game's patch CDN: the files the title downloads before it signs in. The client
// config (TKConfig-Android.html, JSON switches), the patch list (PatchList-Taiwan.html: a header
// line, then "version<TAB>bundle<TAB>size KB<TAB>crc" lines), the newest client version
// (Client-Patch-Taiwan.html: "version<TAB>store link") and the dominion PVP hot-time state
// (DominionPVP_State.html: "state<TAB>tick"), under patch_aws/ (and patch_idc/ for QA builds),
// and the bundles the patch list names, under Bundles_AWS/Taiwan/.
using System;
using System.Text;

public class Cdn
{
    // the bundles the game opens by name from the device's bundle folder (DataManager's loaders:
    // tables, effects, images, sounds, triggers, cutscenes, the first chapters' scenes and mobs),
    // whose assets the engine stand-in reads from its resources folder, at patch version 0, the
    // version of a device that was never patched
    static readonly string[] Bundles = { "Table", "FX", "Images", "LoadingImagesTW", "Sound_TW", "BGM", "Triggers", "Cutscene",
        "Scenes", "ETCScene", "Mob", "MobPC", "LocalMob", "NamedMob", "Guardian", "MobWeapon", "MobMount", "ETCMob" };
    const string ClientVersion = "1.00.002";   // the version the game's code names as its own

    readonly string root;

    public Cdn(string root) { this.root = root; }

    public byte[] File(string path)
    {
        string[] parts = path.Trim('/').Split('/');
        string name = parts[parts.Length - 1];
        if (parts.Length == 2 && (parts[0] == "patch_aws" || parts[0] == "patch_idc"))
        {
            switch (name)
            {
                // the switches the config may turn on, all off; no version is on the QA, review,
                // web shop or coupon lists
                case "TKConfig-Android.html":
                    return Text("{\"OneStoreDevMode\":0,\"IPhoneIAPTest\":0,\"HTTPAsync\":0,\"CheckCRC\":0,\"ObsanorOnTest\":0,"
                        + "\"ShowWebShop\":[],\"ShowCoupon\":[],\"ShowReview\":[],\"QAServer\":[],\"ObsanorOnTestVersion\":[],\"TaiwanEventURLs\":[]}");
                case "PatchList-Taiwan.html":
                    var list = new StringBuilder("PatchList");
                    foreach (string bundle in Bundles) list.Append("\n0\t" + bundle + "\t1\t");
                    return Text(list.ToString());
                case "Client-Patch-Taiwan.html":
                    return Text(ClientVersion + "\t" + root);
                case "DominionPVP_State.html":
                    return Text("0\t0");   // no hot time
            }
        }
        if (parts.Length == 3 && parts[0] == "Bundles_AWS" && parts[1] == "Taiwan"
            && Array.Exists(Bundles, b => name == b + ".android.bundle"))
            return Text(name);   // a bundle with no assets of its own: the engine stand-in reads them from its resources folder
        return null;
    }

    static byte[] Text(string s) { return Encoding.UTF8.GetBytes(s); }
}
