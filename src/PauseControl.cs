/*
 * Pauses a level on Escape. Update toggles between playing (Page.None) and the pause window
 * (Page.Main), and pausing sets Time.timeScale to 0, so scaled time stops while OnGUI still draws
 * the window. Main Menu resumes before loading the menu, so the next scene starts at normal speed.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PauseControl : MonoBehaviour
{
    public AudioClip audioClick;
    public GUISkin pauseSkin;
    public Texture2D pauseFrame;
    public Page currentPage = Page.None; // Page.None while playing.

    // Escape pauses or resumes the game.
    public virtual void Update()
    {
        // Update still runs while timeScale is 0, so Escape also resumes.
        if (Input.GetKeyDown("escape"))
        {
            if (currentPage == Page.None)
            {
                PauseGame();
            }
            else
            {
                ResumeGame();
            }
        }
    }

    public virtual void OnGUI()
    {
        if (currentPage == Page.Main)
        {
            GUI.skin = pauseSkin;
            GUILayout.BeginArea(new Rect((Screen.width - pauseFrame.width) / 2, (Screen.height - pauseFrame.height) / 2, pauseFrame.width, pauseFrame.height), pauseFrame);
            GUILayout.Label("PAUSE");
            if (GUI.Button(new Rect((pauseFrame.width / 2) - 60, pauseFrame.height - 100, 120, 36), "Resume"))
            {
                GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5f);
                ResumeGame();
            }
            if (GUI.Button(new Rect((pauseFrame.width / 2) - 60, pauseFrame.height - 50, 120, 36), "Main Menu"))
            {
                GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5f);
                // Time.timeScale is global and outlives the scene, so it is reset before leaving.
                ResumeGame();
                Application.LoadLevel("MenuScene");
            }
            GUILayout.EndArea();
        }
    }

    // Stop the time and show the pause window.
    public virtual void PauseGame()
    {
        currentPage = Page.Main;
        Time.timeScale = 0;
    }

    // Back to the game at normal speed.
    public virtual void ResumeGame()
    {
        currentPage = Page.None;
        Time.timeScale = 1;
    }
}
