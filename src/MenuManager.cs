/*
 * Draws the main menu and, depending on currentPage, the options, leaderboard or level-selection
 * panel over a dimmed screen. On start, a logged-in user's scores for levels 1 and 2 are fetched
 * in a chain. Each score unlocks the following level once it reaches GlobalControl.levelGoalScore.
 * Escape returns to the main page from any panel. The menu depends on LeaderboardControl,
 * OptionsControl, UserControl and an AudioSource on the same GameObject.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class MenuManager : MonoBehaviour
{
	public Page currentPage;
	public AudioClip audioClick;
	public GUISkin menuSkin;
	public int scoreLevel1;
	public int scoreLevel2;
	public int scoreLevel3;
	public Texture2D darkTexture;
	public Texture2D divider;
	private float savedTimeScale;
	
	public virtual void  Start() 
	{	
		Time.timeScale = 1f;
		currentPage = Page.Main;
		// A user id of -1 means no user, so no scores are requested.
		if((GlobalControl.globalUserId != -1))
			StartCoroutine(HandleGetUserResults(GlobalControl.globalUserId, 1));
	}
	
	public virtual void  Update() 
	{
		if (Input.GetKeyDown ("escape")){
			// Clears the leaderboard in the same way as its Ok button.
			GetComponent<LeaderboardControl>().ResetRanking();
			currentPage = Page.Main;
		}
	}
	
	public virtual void  OnGUI() 
	{
		GUI.depth = 1;
		
		// Screen semi-transparency
		var alpha = GUI.color;
		// GUI.color is global, so alpha is set to 0.1 only for the overlay and then put back to 1
		// so the menu draws opaque.
		alpha.a = 0.1F;
		GUI.color = alpha;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), this.darkTexture);
		alpha.a = 1;
		GUI.color = alpha;
		
		GUI.skin = menuSkin;
		
		DisplayTitle();
		DisplayMenu();

		if (currentPage == Page.Options)
			GetComponent<OptionsControl>().DisplayOptions();
		else 
			if (currentPage == Page.Leaderboard)
			{
				if(GetComponent<LeaderboardControl>().rankingUpdate)
				{
					// OnGUI runs several times per frame, so clearing the flag before starting the
					// coroutine starts one request per flag set.
					GetComponent<LeaderboardControl>().rankingUpdate = false;
					StartCoroutine(GetComponent<LeaderboardControl>().HandleGetRanking());
				}	
				GetComponent<LeaderboardControl>().DisplayLeaderboard();
			}
			else 
				if (currentPage == Page.LevelSelection)
				{	
					DisplayLevelSelection();
				}
	}
	
	public virtual void  DisplayTitle() 
	{
		GUI.Label (new Rect (30, 80, 775, 115), "VIRTUAL PC");
	}
	
	public virtual void  DisplayMenu() 
	{
		// The menu buttons are disabled while Options or Leaderboard is open, or while UserControl
		// is not available; GUI.enabled is restored at the end.
		if((currentPage != Page.Main && currentPage != Page.LevelSelection) || !GetComponent<UserControl>().avaliable)
			GUI.enabled = false;
		
		if (GUI.Button (new Rect (30, Screen.height-360, 185, 70), "New Game"))
		{
			this.GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5F);
			// New Game toggles the level panel for users; without a user id it loads level 1
			// directly.
			if(currentPage == Page.LevelSelection)
				currentPage = Page.Main;
			else
			{
				if(GlobalControl.globalUserId != -1)
					currentPage = Page.LevelSelection;
				else
				{
					GlobalControl.globalLevelId = 1;
					Application.LoadLevel("Level1Scene");
				}
			}
		}
		
		if (GUI.Button (new Rect (30, Screen.height-290, 225, 70), "Leaderboard"))
		{
			this.GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5F);
			// Forces a fresh fetch for the level LeaderboardControl currently holds.
			GetComponent<LeaderboardControl>().rankingUpdate = true;
			currentPage = Page.Leaderboard;
		}
		
		if (GUI.Button (new Rect (30, Screen.height-220, 140, 70), "Options"))
		{
			this.GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5F);
			currentPage = Page.Options;
		}
		
		if (GUI.Button (new Rect (30, Screen.height-150, 75, 70), "Quit"))
		{
			this.GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5F);
			Application.Quit();
		}
		
		GUI.enabled = true;
	}
	
	public virtual void  DisplayLevelSelection() 
	{
		if(GetComponent<UserControl>().avaliable == false) GUI.enabled = false;
		
		GUIStyle style = GUI.skin.GetStyle ("Button");	
		int originalFontSize = style.fontSize;
		// The shared Button style is shrunk by 15 for this panel and restored at the end;
		// otherwise the main menu buttons would draw small on the next pass.
		style.fontSize = originalFontSize-15;
		GUI.Box(new Rect(310, Screen.height-390, (divider.width+10), divider.height),divider);
		if (GUI.Button(new Rect(330, Screen.height-375, 140, 45), "First level"))
		{
			GlobalControl.globalLevelId = 1;
			this.GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5F);
			Application.LoadLevel("Level1Scene");
		}
		
		// GUI.enabled stays false for every later button, so locks cascade: with scoreLevel1 at 50
		// and a goal of 100, both the second and third levels are disabled.
		if(scoreLevel1 < GlobalControl.levelGoalScore) GUI.enabled = false;
		if (GUI.Button (new Rect (330, Screen.height-315, 175, 45), "Second level"))
		{
			GlobalControl.globalLevelId = 2;
			this.GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5F);
			Application.LoadLevel("Level2Scene");
		}
		
		if(scoreLevel2 < GlobalControl.levelGoalScore) GUI.enabled = false;
		if (GUI.Button (new Rect (330, Screen.height-255, 175, 45), "Third level"))
		{
			GlobalControl.globalLevelId = 3;
			this.GetComponent<AudioSource>().PlayOneShot(audioClick, 0.5F);
			Application.LoadLevel("Level3Scene");
		}
		style.fontSize = originalFontSize;
		GUI.enabled = true;
	}
	
	public virtual IEnumerator  HandleGetUserResults( int userId,   int levelId) 
	{
		// For user 7 and level 1 this appends "?user_id=7&level_id=1".
		string getPersonalResults_URL = GlobalControl.getUserResultsURL + "?user_id=" + userId + "&level_id=" + levelId;
		WWW getPersonalResultsReader = new WWW (getPersonalResults_URL);
		yield return getPersonalResultsReader;	
			
		if (getPersonalResultsReader.error == null)
		{
			if(getPersonalResultsReader.text != "error")
			{
				// Only the first pipe field is used as the score.
				var userResults = getPersonalResultsReader.text.Split('|');
				int value;
				if(levelId == 1)
				{
					// TryParse yields 0 for text that does not parse, so the stored score becomes
					// 0.
					int.TryParse( userResults[0], out value);
					scoreLevel1 = value;
					// The level 1 result chains a request for level 2, so callers start at level 1.
					StartCoroutine(HandleGetUserResults(userId, (levelId+1)));
				}
				else if(levelId == 2)
				{
					// Level 2 ends the chain and no level 3 score is requested; on an error the
					// scores keep their earlier values.
					int.TryParse( userResults[0], out value);
					scoreLevel2 = value;
				}
			}
		}
	}
}
