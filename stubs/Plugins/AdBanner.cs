// Stand-in of the banner ad networks: no ad is drawn; it keeps and prints the banner of each placement.
using System.Collections.Generic;
using UnityEngine;

public static class AdBanner
{
    public static readonly Dictionary<string, string> shown = new Dictionary<string, string>();

    public static void Show(string placement, string network)
    {
        shown[placement] = network;
        Debug.Log("Banner " + placement + " shown from network " + network);
    }

    public static void HideAll()
    {
        shown.Clear();
        Debug.Log("Banners hidden");
    }
}
