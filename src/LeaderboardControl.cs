/*
 * Fetches one level's top 15 ranks from a web endpoint and draws them as a table inside a centred,
 * framed IMGUI area. HandleGetRanking downloads the ranks, and SaveRanking splits the lines of
 * name|score|time into three parallel arrays that DisplayLeaderboard reads each GUI pass. The
 * Prev/Next buttons in EndBox change leaderboardLevel and set rankingUpdate, and MenuManager reads
 * that flag to start a new download. When a request fails, a separate unable-to-connect frame is
 * drawn instead. Each BeginBox must be closed by the matching EndBox, which ends the layout area.
 */
using UnityEngine;
using System;
using System.Collections;
 
[Serializable]
public class LeaderboardControl : MonoBehaviour
{
	public AudioClip audioClick;
	public bool rankingUpdate = true;
	public Texture2D unableToConnectFrame;
	public GUISkin leaderboardSkin;
	public Texture2D leaderboardFrame;
	public Texture2D userRankFrame;
	/// <summary>
	/// These are parallel arrays indexed by rank minus one, so slot 0 is rank 1; a null slot
	/// displays as dashes.
	/// </summary>
	private string[] rankingNames = new string[15];
	private string[] rankingScores = new string[15];
	private string[] rankingTime = new string[15];
	/// <summary>
	/// Kept between 1 and 3 by the buttons: level 1 draws Prev disabled and level 3 draws Next
	/// disabled.
	/// </summary>
	private int leaderboardLevel = 1;
	/// <summary>
	/// Starts true, so an empty table shows until the first request finishes.
	/// </summary>
	private bool rankingAvaliable = true;
	
	public virtual void  BeginBox( int width,   int height,   Texture2D frame) 
	{
		// Integer division centres the box; on a 1024x768 screen a 600x500 frame starts at x 212
		// and y 134.
		GUILayout.BeginArea (new Rect ((Screen.width - width) / 2, ((Screen.height - height) / 2), width, height), frame);
	}
	
	public virtual void  EndBox( int width,   int height) 
	{
		// Clears the arrays and hands control back to MenuManager's main page.
		if(GUI.Button(new Rect((width/2)-15, height-36, 30, 36), "Ok"))
		{
			this.GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5F);
			ResetRanking();
			GetComponent<MenuManager>().currentPage = Page.Main;
		}
		
		if(rankingAvaliable)
		{
			if(leaderboardLevel == 1)
			{
				if(GUI.Button(new Rect((width)-80, height-36, 50, 36), "Next"))
				{
					this.GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5F);
					leaderboardLevel++;
					// Setting the flag makes MenuManager start a new fetch for the new level on
					// its next OnGUI pass.
					rankingUpdate = true;
				}		
				
				// The greyed Prev keeps the button layout the same at the first level; re-enabling
				// right away keeps later controls usable.
				GUI.enabled = false;
				GUI.Button(new Rect(25, height-36, 50, 36), "Prev");
				GUI.enabled = true;
			}
			
			if(leaderboardLevel == 2)
			{
				if(GUI.Button(new Rect(25, height-36, 50, 36), "Prev"))
				{
					this.GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5F);
					leaderboardLevel--;
					rankingUpdate = true;
				}
				
				if(GUI.Button(new Rect((width)-80, height-36, 50, 36), "Next"))
				{
					this.GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5F);
					leaderboardLevel++;
					rankingUpdate = true;
				}	
			}
			
			if(leaderboardLevel == 3)
			{
				if(GUI.Button(new Rect(25, height-36, 50, 36), "Prev"))
				{
					this.GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5F);
					leaderboardLevel--;
					rankingUpdate = true;
				}		
				
				GUI.enabled = false;
				GUI.Button(new Rect((width)-80, height-36, 50, 36), "Next");
				GUI.enabled = true;
			}
		}

		// Closes the area opened by BeginBox, including in the unable-to-connect case.
		GUILayout.EndArea ();
	}
	
	public virtual IEnumerator  HandleGetRanking() 
	{
		// For level 2 this appends "?level_id=2&num_ranks=15"; 15 matches the size of the arrays.
		string getRanking_URL = GlobalControl.getRankingURL + "?level_id=" + leaderboardLevel + "&num_ranks=" + 15;
		WWW getRankingReader = new WWW (getRanking_URL);
		// Suspends the coroutine across frames until the download finishes.
		yield return getRankingReader;	
		
		Debug.Log(getRankingReader.text);
		if (getRankingReader.error == null)
		{
			// A body of exactly "error" is handled like a transport error: the table is cleared
			// and the failure frame is shown.
			if(getRankingReader.text != "error")
			{
				rankingAvaliable = true;
				SaveRanking(getRankingReader.text);
			}
			else 
			{
				ResetRanking();
				rankingAvaliable = false;
			}
		}
		else
		{
			ResetRanking();
			rankingAvaliable = false;
		}
		getRankingReader.Dispose();
	}
	
	public virtual void  SaveRanking( string text) 
	{
		ResetRanking();
		// A trailing newline produces a final empty record, and the empty check skips it.
		string[] records = text.Split('\n');
		int i = 0;
		for ( var aux = 0; aux < records.Length; aux++)
		{
			if(records[aux] != String.Empty)
			{
				Debug.Log(records[aux]);
				string[] fields = records[aux].Split('|');
				if(fields.Length > 1)
				{
					rankingNames[i] = fields[0];
					rankingScores[i] = fields[1];
					// The third field is read as a float and formatted by GlobalControl.GetTime.
					rankingTime[i] = GlobalControl.GetTime(float.Parse(fields[2]));
				}
			}
			
			// The counter advances for every record, including blank ones, so "A|5|3\n\nB|4|2"
			// puts A at rank 1, leaves rank 2 empty and puts B at rank 3.
			i++;
		}
	}
	
	public virtual void  DisplayLeaderboard() 
	{	
		GUI.skin = leaderboardSkin;
		// This is the skin's shared Label style, so fontSize and alignment changes carry over;
		// each group sets its own values before drawing.
		GUIStyle style = GUI.skin.GetStyle ("Label");
				
		if(rankingAvaliable)
		{
			// Start of the leaderboard window
			BeginBox (leaderboardFrame.width, leaderboardFrame.height, leaderboardFrame);	
			
			// Establishing width of each column
			float col1Width = leaderboardFrame.width*0.2f;
			// The columns take 20/40/20/20 percent of the frame, so a 600-pixel frame gives 120,
			// 240, 120 and 120.
			float col2Width = leaderboardFrame.width*0.4f;
			float col3Width = leaderboardFrame.width*0.2f;
			float col4Width = leaderboardFrame.width*0.2f;
			// Title of the window
			style.fontSize = 30;
			GUILayout.Label ("LEVEL " + leaderboardLevel + ": Leaderboard\n");
			
			style.fontSize = 25;
			style.alignment = TextAnchor.MiddleCenter;
					
			GUILayout.BeginHorizontal();
			DisplayRow("Rank", col1Width, "Username", col2Width, "Score", col3Width, "Time", col4Width);
			GUILayout.EndHorizontal();
			
			style.alignment = TextAnchor.UpperCenter;
			style.fontSize = 20;
			
			// Always draws 15 rows, however many records arrived.
			for(int i = 0; i < 15; i++)
			{
				// Display rectangle over the user highest score
				if(rankingNames[i] != String.Empty && rankingNames[i] == GlobalControl.globalUsername)
					GUILayout.Box(userRankFrame);
				
				GUILayout.BeginHorizontal();
				// Slots that were never filled show the rank number followed by dashes.
				if(rankingNames[i] != null)
					DisplayRow("" + (i+1), col1Width, rankingNames[i], col2Width, rankingScores[i], col3Width, rankingTime[i], col4Width);
				else
					DisplayRow("" + (i+1), col1Width, "-", col2Width, "-", col3Width, "-", col4Width);
				GUILayout.EndHorizontal();
			}
			
			EndBox (leaderboardFrame.width, leaderboardFrame.height);
		}
		else
		{
			// The failure frame is centred by its own size; EndBox shows only Ok here because
			// rankingAvaliable is false.
			BeginBox (unableToConnectFrame.width, unableToConnectFrame.height, unableToConnectFrame);
			
			style.fontSize = 30;
			GUILayout.Label ("LEADERBOARD\n");
			
			style.fontSize = 25;
			style.alignment = TextAnchor.MiddleCenter;
			
			GUILayout.Label("Unable to connect to the database.\n Try again later.");
			style.alignment = TextAnchor.UpperCenter;
			
			EndBox(unableToConnectFrame.width, unableToConnectFrame.height);
		}
	}
	
	/// <summary>
	/// Must be called between BeginHorizontal and EndHorizontal so the four fixed-width labels sit
	/// side by side.
	/// </summary>
	public virtual void  DisplayRow( string col1,   float width1,   string col2,   float width2,   string col3,   float width3,   string col4,   float width4) 
	{
		GUILayout.Label(col1, GUILayout.Width(width1));
		GUILayout.Label(col2, GUILayout.Width(width2));
		GUILayout.Label(col3, GUILayout.Width(width3));
		GUILayout.Label(col4, GUILayout.Width(width4));
	}
	
	public virtual void  ResetRanking() 
	{
		// Fresh arrays of nulls make every rank display as empty.
		rankingNames = new String [15];
		rankingScores = new String [15];
		rankingTime = new String [15];
	}
}
