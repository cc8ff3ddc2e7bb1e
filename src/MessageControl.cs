/*
 * Draws a speech bubble of one of three sizes on every GUI pass, with its opacity driven by
 * guiAlpha. SetMessage stores the text and size, ShowMessage fades the bubble in over half a
 * second, and HideMessage fades it out only if it is shown. The GUIFade coroutine moves the alpha
 * and marks the control unavailable while a fade runs.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class MessageControl : MonoBehaviour
{
	public Texture2D bubbleBigFrame;
	public Texture2D bubbleMediumFrame;
	public Texture2D bubbleSmallFrame;
	public GUISkin messageSkin;
	/// <summary>
	/// 1 selects the big bubble, 2 the medium bubble, and any other value the small one.
	/// </summary>
	public int bubbleSize;
	public String message;
	/// <summary>
	/// Starts at 0, so the bubble is invisible until ShowMessage.
	/// </summary>
	private float guiAlpha;
	private bool isActive;
	private bool available = true;
	
	public virtual void  OnGUI() 
	{
		var alpha = GUI.color;
		// The alpha applies to everything drawn after this point in the pass.
		alpha.a = guiAlpha;
		GUI.color = alpha;
		
		GUI.skin = messageSkin;
			
		BeginBox();
		GUILayout.Label (message);
		EndBox();
	}
	
	public virtual IEnumerator  GUIFade( float start,   float end,   float length) 
	{
		available = false;
		var i = 0.0f;

		// The step is deltaTime divided by length; for length 0.5 at 60 fps that is about 0.033
		// per frame, so the fade takes roughly 30 frames.
		while (i <= 1.0f)
		{
			guiAlpha = Mathf.Lerp(start, end, i);
			yield return null;
			i += Time.deltaTime * (1.0f / length);
		}
		// i overshoots 1 rather than landing on it, so the end value is set explicitly.
		guiAlpha = end;
		
		available = true;
	}
	
	public virtual void  BeginBox() 
	{
		// The bubbles sit 360 pixels from the right edge; on a 768-pixel screen they start at y
		// 307.2 (big), 341.3 (medium) or 384 (small).
		if (bubbleSize == 1)
			GUILayout.BeginArea (new Rect (Screen.width-360, Screen.height/2.5f, bubbleBigFrame.width, bubbleBigFrame.height), bubbleBigFrame);
		else 
			if (bubbleSize == 2)
				GUILayout.BeginArea (new Rect (Screen.width-360, Screen.height/2.25f, bubbleMediumFrame.width, bubbleMediumFrame.height), bubbleMediumFrame);
			else 
				GUILayout.BeginArea (new Rect (Screen.width-360, Screen.height/2, bubbleSmallFrame.width, bubbleSmallFrame.height), bubbleSmallFrame);
	}
	
	public virtual void  EndBox() 
	{
		GUILayout.EndArea ();
	}
	
	public virtual void  SetMessage( String text,   int size) 
	{
		message = text;
		bubbleSize = size;
	}
	
	public virtual void  ShowMessage() 
	{
		isActive = true;
		StartCoroutine (GUIFade (0.0f, 1.0f, 0.5f));
	}
	
	public virtual void  HideMessage() 
	{
		// The isActive guard makes repeated hides start only one fade-out.
		if(isActive)
		{
			isActive = false;
			
			StartCoroutine (GUIFade (1.0f, 0.0f, 0.5f));
		}
	}
}
