// Stand-in of the interstitial ad network: no ad is drawn; it keeps and prints what it loaded and showed.
using UnityEngine;

public static class AdInterstitial
{
    public static string loaded;
    public static int shownCount;

    public static void Load(string network)
    {
        loaded = network;
        Debug.Log("Interstitial loaded from network " + network);
    }

    public static void Show()
    {
        if (loaded == null) return;
        shownCount++;
        Debug.Log("Interstitial shown from network " + loaded);
        loaded = null;
    }
}
