using System;
using UnityEngine;

[System.Serializable]
public class GlobalControl : MonoBehaviour
{
    [System.NonSerialized]
    public static int globalLevelId = 0;
    [System.NonSerialized]
    public static string globalServerIp = "127.0.0.1"; // IP address where the game server runs.
    [System.NonSerialized]
    public static string loginURL = "http://" + globalServerIp + "/login.php"; // URL to login in.
    [System.NonSerialized]
    public static string registerURL = "http://" + globalServerIp + "/register.php"; // URL to register a new account.
    [System.NonSerialized]
    public static string setResultsURL = "http://" + globalServerIp + "/setResults.php"; // URL to send the result.
    [System.NonSerialized]
    public static string getUserResultsURL = "http://" + globalServerIp + "/getUserResults.php"; // URL to retrieve user results.
    [System.NonSerialized]
    public static string getRankingURL = "http://" + globalServerIp + "/getRanking.php"; // URL to retrieve the ranking.
    [System.NonSerialized]
    public static string lrsAddress = "https://cloud.scorm.com/tc/YOUR_APP_ID/sandbox/"; // Remote address.
    [System.NonSerialized]
    public static string lrsUser = "YOUR_LRS_KEY"; // User key.
    [System.NonSerialized]
    public static string lrsPass = "YOUR_LRS_SECRET"; // Password key.
    [System.NonSerialized]
    public static int globalUserId = -1; // Logged user Id.
    [System.NonSerialized]
    public static string globalUsername = string.Empty; // Logged user's name.
    [System.NonSerialized]
    public static int levelGoalScore = 70; // Level goal to surprass.

    // Returns a string from a float value.
    public static string GetTime(float timer)
    {
        // Seconds are truncated, not rounded, so 125.7 gives "02:05". Minutes above 99 print in
        // full, so 6000 gives "100:00".
        int second = ((int)(timer % 60));
        int minute = ((int)(timer / 60));
        return string.Format("{0:00}:{1:00}", minute, second);
    }

    // Change the ip where the game server runs.
    public static void AjustServerIp(string newIp)
    {
        globalServerIp = newIp;
        loginURL = "http://" + newIp + "/login.php";
        registerURL = "http://" + newIp + "/register.php";
        setResultsURL = "http://" + newIp + "/setResults.php";
        getUserResultsURL = "http://" + newIp + "/getUserResults.php";
        getRankingURL = "http://" + newIp + "/getRanking.php";
    }
}
