/*
 * Shows a centred options window in which the server address can be edited. DisplayOptions must be
 * called during an OnGUI pass. Ok applies a non-blank address through GlobalControl and sets
 * MenuManager's page back to Main.
 */
using System;
using UnityEngine;

[System.Serializable]
public class OptionsControl : MonoBehaviour
{
    public AudioClip audioClick;
    public GUISkin optionsSkin;
    public Texture2D optionsFrame;
    private string inputServerIp;

    public virtual void Start()
    {
        inputServerIp = GlobalControl.globalServerIp;
    }

    // Display the options window.
    public virtual void DisplayOptions()
    {
        GUI.skin = optionsSkin;
        GUILayout.BeginArea(new Rect((Screen.width - optionsFrame.width) / 2, (Screen.height - optionsFrame.height) / 2, optionsFrame.width, optionsFrame.height), optionsFrame);
        GUILayout.Label("OPTIONS");
        GUI.Label(new Rect(20, 60, 100, 30), "Server IP:");
        inputServerIp = GUI.TextField(new Rect(120, 65, 200, 25), inputServerIp, 30);
        if (GUI.Button(new Rect((optionsFrame.width / 2) - 15, optionsFrame.height - 36, 30, 36), "Ok"))
        {
            GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5f);
            // A blank field keeps the old address.
            if (inputServerIp.Trim() != string.Empty)
            {
                GlobalControl.AjustServerIp(inputServerIp.Trim());
            }
            // Reloads the field from GlobalControl, so after Ok it shows the address as stored
            // there, or the old one when the field was blank.
            inputServerIp = GlobalControl.globalServerIp;
            GetComponent<MenuManager>().currentPage = Page.Main;
        }
        GUILayout.EndArea();
    }
}
