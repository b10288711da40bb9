// Stand-ins for three outside pieces the scripts call: FacebookBinding (a sign-in service, not
// rebuilt: nobody is ever logged in here), GoogleAnalyticsHelper (an analytics service: records
// nothing, sends nothing) and WireFrameLineRenderer (a renderer: keeps its colour, draws nothing).
using System;
using UnityEngine;

public static class FacebookBinding
{
    public static bool isLoggedIn() { return false; }
    public static void login() { Console.WriteLine("Facebook sign-in is not available here."); }
    public static void showPostMessageDialogWithMessage(string message) { Console.WriteLine("Facebook sign-in is not available here; nothing was posted."); }
}

public static class GoogleAnalyticsHelper
{
    public static void Settings(string account, string domain) { }
    public static void LogPage(string page) { }
}

public class WireFrameLineRenderer : MonoBehaviour
{
    public Color LineColor;
    public bool Off;
}
