// Stand-in of the in-app web view plug-in: no page is drawn; it keeps and prints the page it loads and shows.
using UnityEngine;

public class WebView
{
    public string url { get; private set; }
    public bool visible { get; private set; }

    public void Load(string url)
    {
        this.url = url;
        Debug.Log("WebView loaded " + url);
    }

    public void SetVisibility(bool visible)
    {
        this.visible = visible;
        Debug.Log("WebView " + (visible ? "shown: " : "hidden: ") + url);
    }
}
