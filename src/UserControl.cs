/*
 * Draws a Unity OnGUI user panel near the top-right corner that offers login or register forms, or
 * a logout button and the name once logged in. Update and OnGUI move currentPanel between states.
 * Confirm or the return key starts coroutines that check field lengths, POST the form with WWW
 * and, on success, store the user id and name in GlobalControl statics and send a statement
 * through TinCanInterface. While a coroutine runs, avaliable is false, which greys out the GUI and
 * ignores Escape, Return and outside clicks.
 */
using System.Collections;

using UnityEngine;

using System.Text.RegularExpressions;

[System.Serializable()]
public class UserControl : MonoBehaviour {
	
	public AudioClip audioClick;
	public GUISkin userPanelSkin;
	public Texture2D userPanelFrame;
	public GUIStyle messageStyle;
	public Texture2D divider;
	/// <summary>
	/// Cleared while a login, register or logout coroutine is running, and set again when it
	/// finishes.
	/// </summary>
	public bool avaliable;

	private string inputUsername;
	private string inputPassword;
	private string message;
	private TinCanInterface lrsConnection;
	/// <summary>
	/// Selects which form OnGUI draws; with None the frame texture is not drawn behind the buttons.
	/// </summary>
	private userPanel currentPanel;
	
	/// <summary>
	/// Strings start empty rather than null, so the Length checks in HandleLogin and HandleRegister
	/// can run before anything is typed.
	/// </summary>
	public UserControl() {
		avaliable = true;
		inputUsername = string.Empty;
		inputPassword = string.Empty;
		message = string.Empty;
		currentPanel = userPanel.None;
	}
	
	public virtual void Update() {
		if ((UnityEngine.Input.GetKeyDown("escape") && this.avaliable)) {
			currentPanel = userPanel.None;
		}
		if ((UnityEngine.Input.GetKeyDown("return") && this.avaliable)) {
			// From the None panel the return key does nothing.
			switch (currentPanel) {
				case userPanel.Login:
					StartCoroutine(HandleLogin(this.inputUsername, this.inputPassword));
					break;
				case userPanel.Register:
					GetComponent<AudioSource>().PlayOneShot(this.audioClick, 0.5f);
					StartCoroutine(HandleRegister(inputUsername, inputPassword));
					break;
			}
		}
	}
	
	public virtual void OnGUI() {
		GUI.depth = 0;
		GUI.skin = userPanelSkin;
		BeginBox(userPanelFrame.width, userPanelFrame.height);
		// An id of -1 means no one is logged in; any other value shows Logout and the stored name.
		if ((GlobalControl.globalUserId == -1)) {
			// Every control drawn after this stays disabled until GUI.enabled is set again.
			if (!avaliable) {
				GUI.enabled = false;
			}
			switch (currentPanel) {
				case userPanel.None:
					if (GUI.Button(new Rect(20, 5, 45, 40), "Login")) {
						GetComponent<AudioSource>().PlayOneShot(this.audioClick, 0.5f);
						ResetInputData();
						currentPanel = userPanel.Login;
					}
					GUILayout.Box(this.divider);
					// Placed from the frame width, so a 300-pixel frame puts the button at x =
					// 180.
					if (GUI.Button(new Rect((userPanelFrame.width - 120), 5, 70, 40), "Register")) {
						GetComponent<AudioSource>().PlayOneShot(this.audioClick, 0.5f);
						ResetInputData();
						currentPanel = userPanel.Register;
					}
					break;
				case userPanel.Login:
					DisplayLogin();
					break;
				case userPanel.Register:
					DisplayRegister();
					break;
			}
		}
		else {
			if (GUI.Button(new Rect(7, 5, 70, 40), "Logout")) {
				GetComponent<AudioSource>().PlayOneShot(this.audioClick, 0.5f);
				GetComponent<MenuManager>().currentPage = Page.Main;
				StartCoroutine(UserLogout());
			}
			GUILayout.Box(this.divider);
			// GetStyle returns the skin's own Label style, so the size is set back to 25 after
			// drawing the name, or later labels would stay at 30.
			GUIStyle labelStyle = GUI.skin.GetStyle("Label");
			labelStyle.fontSize = 30;
			GUI.Label(new Rect((userPanelFrame.width - 120), 5, 150, 40), GlobalControl.globalUsername);
			labelStyle.fontSize = 25;
		}
		EndBox();
		// A click outside the panel's screen rectangle closes the open form. With a 1024-wide
		// screen and a 300x200 frame, clicks outside x 694..994 or y 30..230 close it.
		if (((currentPanel != userPanel.None) && (Event.current.type == EventType.MouseDown) && this.avaliable)) {
			Vector2 mousePosition = Event.current.mousePosition;
			if (!(((mousePosition[0] >= (Screen.width - userPanelFrame.width - 30)) && (mousePosition[0] <= (Screen.width - 30)) && (mousePosition[1] >= 30)) && (mousePosition[1] <= (30 + userPanelFrame.height)))) {
				currentPanel = userPanel.None;
			}
		}
	}
	
	public virtual void ResetInputData() {
		message = string.Empty;
		inputUsername = string.Empty;
		inputPassword = string.Empty;
	}
	
	/// <summary>
	/// Anchors the area 30 pixels from the right and top edges of the screen.
	/// </summary>
	public virtual void BeginBox(int width, int height) {
		if (currentPanel == userPanel.None) {
			GUILayout.BeginArea(new Rect(Screen.width - userPanelFrame.width - 30, 30, width, height));
		}
		else {
			GUILayout.BeginArea(new Rect(Screen.width - userPanelFrame.width - 30, 30, width, height), userPanelFrame);
		}
	}
	
	public virtual void EndBox() {
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Clears the stored identity and the level-1 score, then keeps input blocked for half a
	/// second.
	/// </summary>
	public virtual IEnumerator UserLogout() {
		avaliable = false;
		GlobalControl.globalUserId = -1;
		GlobalControl.globalUsername = string.Empty;
		GetComponent<MenuManager>().scoreLevel1 = 0;
		yield return new WaitForSeconds(0.5f);
		avaliable = true;
	}
	
	public virtual void DisplayLogin() {
		GUIStyle labelStyle = GUI.skin.GetStyle("Label");
		labelStyle.fontSize = 30;
		GUI.Label(new Rect(20, 5, 70, 40), "Login");
		labelStyle.fontSize = 25;
		GUI.Label(new Rect(20, 50, 100, 30), "Username:");
		// The login name field allows 30 characters; the register name field allows 15.
		inputUsername = GUI.TextField(new Rect(100, 55, 100, 25), inputUsername, 30);
		GUI.Label(new Rect(20, 90, 100, 30), "Password:");
		inputPassword = GUI.PasswordField(new Rect(100, 95, 100, 25), inputPassword, '*', 15);
		if (GUI.Button(new Rect(135, 130, 65, 40), "Confirm")) {
			// Every run of spaces is removed before sending, so "jo hn" is sent as "john".
			inputUsername = Regex.Replace(inputUsername, "( )+", string.Empty);
			inputPassword = Regex.Replace(inputPassword, "( )+", string.Empty);
			GetComponent<AudioSource>().PlayOneShot(this.audioClick, 0.5f);
			StartCoroutine(HandleLogin(inputUsername, inputPassword));
		}
		// Enabled just to draw the status message normally, then disabled again if a request is
		// still running.
		GUI.enabled = true;
		GUI.Label(new Rect(20, 142, 125, 40), message, messageStyle);
		if (!avaliable) {
			GUI.enabled = false;
		}
	}
	
	public virtual void DisplayRegister() {
		GUIStyle labelStyle = GUI.skin.GetStyle("Label");
		labelStyle.fontSize = 30;
		GUI.Label(new Rect(20, 5, 70, 40), "Register");
		labelStyle.fontSize = 25;
		GUI.Label(new Rect(20, 50, 100, 30), "Username:");
		inputUsername = GUI.TextField(new Rect(100, 55, 100, 25), inputUsername, 15);
		GUI.Label(new Rect(20, 90, 100, 30), "Password:");
		inputPassword = GUI.PasswordField(new Rect(100, 95, 100, 25), inputPassword, '*', 15);
		if (GUI.Button(new Rect(135, 130, 70, 40), "Confirm")) {
			GetComponent<AudioSource>().PlayOneShot(this.audioClick, 0.5f);
			StartCoroutine(HandleRegister(this.inputUsername, this.inputPassword));
		}
		GUI.enabled = true;
		GUI.Label(new Rect(20, 142, 125, 40), message, messageStyle);
		if (!avaliable) {
			GUI.enabled = false;
		}
	}
	
	/// <summary>
	/// Both fields need at least 4 characters. Each outcome sets a status message and waits so it
	/// can be read, then clears the fields and input block. Finally it asks MenuManager for the
	/// user's results, passing the current id, which is still -1 after a failed attempt.
	/// </summary>
	public virtual IEnumerator HandleLogin(string userName, string passWord) {
		avaliable = false;
		if (userName.Length >= 4) {
			if (passWord.Length >= 4) {
				message = "Trying to login...";
				yield return new WaitForSeconds(0.5f);
				// The name and password go in the body of a POST, not in the address.
				WWWForm loginForm = new WWWForm();
				loginForm.AddField("username", userName);
				loginForm.AddField("password", passWord);
				WWW loginReader = new WWW(GlobalControl.loginURL, loginForm);
				yield return loginReader;
				// A non-null error means the request itself failed; the reply text "error" means
				// the server rejected the name or password.
				if (loginReader.error != null) {
					message = "Network issue";
					yield return new WaitForSeconds(1);
				}
				else {
					if (loginReader.text == "error") {
						message = "Wrong data";
						yield return new WaitForSeconds(1);
					}
					else {
						message = "Logged in";
						yield return new WaitForSeconds(1);
						// A successful reply is split on '|' as id then name, so "42|player" gives
						// id 42 and name "player". If the first part is not an integer, TryParse
						// sets the id to 0.
						string[] tempUserData = loginReader.text.Split('|');
						int userId;
						int.TryParse(tempUserData[0], out userId);
						GlobalControl.globalUserId = userId;
						GlobalControl.globalUsername = tempUserData[1];
						currentPanel = userPanel.None;
						// Runs after the globals are set, because the statement uses
						// globalUsername.
						RegisterLoginToLRS();
					}
				}
			}
			else {
				message = "Pass is too short";
				yield return new WaitForSeconds(1);
			}
		}
		else {
			message = "Name is too short";
			yield return new WaitForSeconds(1);
		}
		ResetInputData();
		avaliable = true;
		StartCoroutine(GetComponent<MenuManager>().HandleGetUserResults(GlobalControl.globalUserId, 1));
	}
	
	/// <summary>
	/// Uses the same length rules as HandleLogin; only the exact reply "registered" counts as
	/// success.
	/// </summary>
	public virtual IEnumerator HandleRegister(string userName, string passWord) {
		avaliable = false;
		if (userName.Length >= 4) {
			if (passWord.Length >= 4) {
				message = "Trying to register...";
				yield return new WaitForSeconds(0.5f);
				// The name and password go in the body of a POST, not in the address.
				WWWForm registerForm = new WWWForm();
				registerForm.AddField("username", userName);
				registerForm.AddField("password", passWord);
				WWW registerReader = new WWW(GlobalControl.registerURL, registerForm);
				yield return registerReader;
				if (registerReader.error != null) {
					message = "Network issue";
					yield return new WaitForSeconds(1);
				}
				else {
					if (registerReader.text == "registered") {
						message = "Registered";
						yield return new WaitForSeconds(1);
						// Takes the name as an argument, because globalUsername is not set until
						// the login below succeeds.
						RegisterRegistryToLRS(userName);
						// The fields still hold what was typed, because ResetInputData runs only
						// at the end of this coroutine.
						StartCoroutine(HandleLogin(this.inputUsername, this.inputPassword));
						yield return new WaitForSeconds(1);
						currentPanel = userPanel.None;
					}
					else {
						message = "Did not register";
						yield return new WaitForSeconds(1);
					}
				}
			}
			else {
				message = "Pass is too short";
				yield return new WaitForSeconds(1);
			}
		}
		else {
			message = "Name is too short";
			yield return new WaitForSeconds(1);
		}
		ResetInputData();
		avaliable = true;
	}
	
	/// <summary>
	/// Builds a new connection from the GlobalControl settings on every call, sets it up, and sends
	/// a "loggedin" statement for the stored username.
	/// </summary>
	public virtual void RegisterLoginToLRS() {
		lrsConnection = new TinCanInterface(GlobalControl.lrsAddress, GlobalControl.lrsUser, GlobalControl.lrsPass);
		lrsConnection.SetupLRS();
		lrsConnection.SendStatement(GlobalControl.globalUsername, "loggedin", "en-US", "http://activitystrea.ms/schema/1.0/game", false, false, -1f, -1);
	}
	
	/// <summary>
	/// Same as RegisterLoginToLRS, but with the verb "registered" and the name passed in.
	/// </summary>
	public virtual void RegisterRegistryToLRS(string userName) {
		lrsConnection = new TinCanInterface(GlobalControl.lrsAddress, GlobalControl.lrsUser, GlobalControl.lrsPass);
		lrsConnection.SetupLRS();
		lrsConnection.SendStatement(userName, "registered", "en-US", "http://activitystrea.ms/schema/1.0/game", false, false, -1f, -1);
	}
}
