// Stand-in of the share-sheet plug-in: nothing is posted; it keeps and prints what it was asked to share.
using System.Collections.Generic;
using UnityEngine;

public static class ShareSheet
{
    public static readonly List<string> posts = new List<string>();

    public static void Post(string service, string text, string imagePath)
    {
        posts.Add(service + ": " + text + " [" + imagePath + "]");
        Debug.Log("Shared to " + posts[posts.Count - 1]);
    }
}
