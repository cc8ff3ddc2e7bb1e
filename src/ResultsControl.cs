/*
 * Fetches the player's previous best for the level, sends the new result and, after a delay, shows
 * a results window. HandleGetUserResults has to finish before HandleSetResults, since the server
 * may replace the best with this attempt. ShowResults hides the HUD and the book, waits
 * resultsDelay seconds, then sets displayResults, which OnGUI checks every frame.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

[System.Serializable]
public class ResultsControl : MonoBehaviour
{
    public AudioClip audioClick;
    public GUISkin resultsSkin;
    public Texture2D resultsFrame;
    public float resultsDelay = 8; // Seconds before the window shows.
    public bool getResults; // If the previous best was got.
    public bool updateResults; // If this attempt is the new best.
    private bool displayResults;
    private int previousScore;
    private float previousTime;

    // Get the user's best result of the level before this one is sent.
    public virtual IEnumerator HandleGetUserResults(int userId, int levelId)
    {
        string getUserResults_URL = GlobalControl.getUserResultsURL + "?user_id=" + userId + "&level_id=" + levelId;
        WWW getUserResultsReader = new WWW(getUserResults_URL);
        yield return getUserResultsReader;

        // The server answers "score|time" or "error". On any failure getResults stays false and no
        // previous best is shown.
        if ((getUserResultsReader.error == null) && (getUserResultsReader.text != "error"))
        {
            string[] userResults = getUserResultsReader.text.Split('|');
            // A part that does not parse leaves 0. An answer without "|" throws at userResults[1],
            // which ends the coroutine.
            int.TryParse(userResults[0], out previousScore);
            float.TryParse(userResults[1], NumberStyles.Float, CultureInfo.InvariantCulture, out previousTime);
            getResults = true;
        }
    }

    // Send the result; the server keeps it when it beats the best.
    public virtual IEnumerator HandleSetResults(int userId, int score, float time, int levelId)
    {
        string setResults_URL = GlobalControl.setResultsURL + "?user_id=" + userId + "&score=" + score + "&time="
            + time.ToString(CultureInfo.InvariantCulture) + "&level_id=" + levelId;
        WWW setResultsReader = new WWW(setResults_URL);
        yield return setResultsReader;

        // Only the exact answer "updated" sets updateResults; "not updated" or an error leaves it
        // false.
        if ((setResultsReader.error == null) && (setResultsReader.text == "updated"))
        {
            updateResults = true;
        }
    }

    // Fade out the HUD and the book, then show the results window.
    public virtual IEnumerator ShowResults()
    {
        GetComponent<HudControl>().HideHUD();
        GetComponent<InformationControl>().HideBook();
        // WaitForSeconds counts scaled time, so the delay does not run out while the game is
        // paused.
        yield return new WaitForSeconds(resultsDelay);
        displayResults = true;
    }

    public virtual void OnGUI()
    {
        if (displayResults)
        {
            GameManager gameManager = GetComponent<GameManager>();
            GUI.skin = resultsSkin;
            GUILayout.BeginArea(new Rect((Screen.width - resultsFrame.width) / 2, (Screen.height - resultsFrame.height) / 2, resultsFrame.width, resultsFrame.height), resultsFrame);
            GUILayout.Label("LEVEL " + GlobalControl.globalLevelId + ": Results");
            GUILayout.Label("Score: " + gameManager.score);
            GUILayout.Label("Time: " + GlobalControl.GetTime(gameManager.time));
            if (gameManager.goalComplete)
            {
                GUILayout.Label("Goal of " + GlobalControl.levelGoalScore + " reached!");
            }
            else
            {
                GUILayout.Label("Goal of " + GlobalControl.levelGoalScore + " not reached.");
            }
            if (getResults)
            {
                GUILayout.Label("Previous best: " + previousScore + " in " + GlobalControl.GetTime(previousTime));
            }
            if (GUI.Button(new Rect((resultsFrame.width / 2) - 60, resultsFrame.height - 50, 120, 36), "Main Menu"))
            {
                GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5f);
                Application.LoadLevel("MenuScene");
            }
            GUILayout.EndArea();
        }
    }
}
