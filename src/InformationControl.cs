using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class InformationControl : MonoBehaviour
{
    public AudioClip audioClick;
    public GUIStyle infoImageStyle;
    public GUISkin infoSkin;
    public Texture2D infoFrame;
    public Texture2D divider;
    public Texture2D darkTexture;
    public Texture legendImage;
    public bool displayPage;
    private bool gameStarted = false;
    private float guiAlpha; // Desired alpha of the texture.
    private int currentLevelId; // Id of the current level.

    public InformationControl()
    {
        // The page starts open, and while gameStarted is false it offers the start buttons.
        displayPage = true;
    }

    // Initial state.
    public virtual void Start()
    {
        // The level id is read once, so later changes to globalLevelId are not shown.
        currentLevelId = GlobalControl.globalLevelId;
    }

    // Check the events with the current book flags.
    public virtual void Update()
    {
        // H only works after the level has started and while no pause page is open.
        if (Input.GetKeyDown(KeyCode.H) && gameStarted && GetComponent<PauseControl>().currentPage == Page.None)
        {
            displayPage = !displayPage;
        }
    }

    // Display the texture in the given position.
    public virtual void OnGUI()
    {
        // Depth 0 draws above the HUD, which uses depth 1.
        GUI.depth = 0;
        Color temp;

        // If the book is not displayed, a semi-transparent texture is showed.
        if (!gameStarted)
        {
            temp = GUI.color;
            temp.a = 0.5f;
            GUI.color = temp;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), darkTexture);

            temp = GUI.color;
            temp.a = 1;
            GUI.color = temp;
        }

        if (displayPage)
        {
            DisplayInfo();
        }
        // Use the guiAlpha valor to set the corresponding alpha to the button GUI.
        temp = GUI.color;
        temp.a = guiAlpha;
        GUI.color = temp;

        // Button to display the book again.
        if (GUI.Toggle(new Rect(Screen.width - 77, 13, 64, 64), displayPage, string.Empty, infoImageStyle))
        {
            displayPage = true;
        }
    }

    // Display a positioned pop-up window.
    public virtual void BeginBox(int width, int height, Texture2D frame)
    {
        // This centres the area: an 800x600 frame on a 1920x1080 screen starts at (560, 240).
        GUILayout.BeginArea(new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height), frame);
    }

    // End the GUI area.
    public virtual void EndBox(int width, int height)
    {
        // Buttons are disabled while a pause page is open, and GUI.enabled is restored before the
        // area ends.
        if (GetComponent<PauseControl>().currentPage != Page.None)
        {
            GUI.enabled = false;
        }

        if (!gameStarted)
        {
            GUILayout.BeginHorizontal();
            // Suscribe to tutorial.
            if (GUI.Button(new Rect((width / 4) - (120 / 2), height - 36, 120, 36), "Tutorial Start"))
            {
                GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5f);
                // Hide the book and start the level.
                DisplayBook();
                GetComponent<GameManager>().tutorialActive = true;
                // Setting introduction lets GameManager leave its waiting transition state, and
                // gameStarted keeps these buttons from showing again.
                GetComponent<GameManager>().currentState = LevelState.introduction;
                gameStarted = true;
                displayPage = false;
            }
            // Quick start without the tutorial.
            if (GUI.Button(new Rect(((width / 4) * 3) - (100 / 2), height - 36, 100, 36), "Quick Start"))
            {
                GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5f);
                // Hide the book and start the level.
                DisplayBook();
                GetComponent<GameManager>().tutorialActive = false;
                GetComponent<GameManager>().currentState = LevelState.introduction;
                gameStarted = true;
                displayPage = false;
            }
            GUILayout.EndHorizontal();
        }
        else
        {
            // Button to close the book.
            if (GUI.Button(new Rect((width / 2) - 35, height - 36, 70, 36), "Resume"))
            {
                GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5f);
                displayPage = false;
            }
        }

        GUI.enabled = true;
        GUILayout.EndArea();
    }

    // Displays a black screen within the set times.
    public virtual IEnumerator GUIFade(float start, float end, float length)
    {
        for (float i = 0.0f; i <= 1.0f; i += (Time.deltaTime * (1.0f / length)))
        {
            guiAlpha = Mathf.Lerp(start, end, i);
            yield return null;
        }
        guiAlpha = end;
    }

    // Calls the corresponding GUIFade method to display the book.
    public virtual void DisplayBook()
    {
        StartCoroutine(GUIFade(0, 1, 3));
    }

    // Calls the corresponding GUIFade method to hide the book.
    public virtual void HideBook()
    {
        StartCoroutine(GUIFade(1, 0, 3));
    }

    // Display the book window.
    public virtual void DisplayInfo()
    {
        GUI.skin = infoSkin;

        BeginBox(infoFrame.width, infoFrame.height, infoFrame);

        // This is the skin's shared Label style, so the size changes persist on the skin. fontSize
        // is set to 30 at the start of each call and ends at 25.
        GUIStyle style = GUI.skin.GetStyle("Label");
        style.fontSize = 30;
        GUILayout.Label("LEVEL " + currentLevelId + ": Instructions");
        style.fontSize = 25;
        style.alignment = TextAnchor.UpperLeft;
        GUILayout.Label("DESCRIPTION:");
        // Any level id other than 1 or 2, including 0, shows the third-level text.
        if (currentLevelId == 1)
        {
            GUILayout.Label("In this first level you will have to answer some questions about external components of a desktop computer.");
        }
        else if (currentLevelId == 2)
        {
            GUILayout.Label("In this second level you will have to answer some questions about internal components of a desktop computer.");
        }
        else
        {
            GUILayout.Label("In this third level you will have to answer some questions about peripherical devices of a computer.");
        }
        GUILayout.Box(divider);
        GUILayout.Label("OBJECTIVE:");
        GUILayout.Label("The goal is to get a total score equal or higher than " + GlobalControl.levelGoalScore + ". Each correct answer adds "
            + GetComponent<GameManager>().answerScore + " score points. Remember to answer as fast as possible.");
        GUILayout.Box(divider);
        GUILayout.Label("CONTROLS:");
        GUILayout.Box(legendImage);
        style.alignment = TextAnchor.UpperCenter;

        EndBox(infoFrame.width, infoFrame.height);
    }
}
