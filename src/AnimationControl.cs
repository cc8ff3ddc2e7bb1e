/*
 * Drives a talking character through a level. On Start it sets every animator layer above the base
 * to full weight, loads each text asset line by line into a fixed-size array, and reads the
 * level's question count. The coroutines (Introduction, AskQuestion, Ending, Waiting,
 * CorrectAnswer, IncorrectAnswer) each put a clip on the shared AudioSource and play it, show any
 * text through MessageControl, raise the animator's "Talk" bool, and wait for the clip's length
 * before clearing it. Most of them finish by setting GameManager.currentState back to
 * LevelState.initiated. Clips and text lines are paired by index, so each text file's line order
 * must match its clip array.
 */
using UnityEngine;
using System.Collections;

public class AnimationControl : MonoBehaviour
{
	public GameObject gameController;

	public AudioClip[] audioIntroduction;
	public AudioClip[] audioQuestionList;
	public AudioClip[] audioQuestionType;
	public AudioClip[] audioCorrectAnswer;
	public AudioClip[] audioIncorrectAnswer;
	public AudioClip[] audioWaitingTime;
	public AudioClip[] audioEnding;

	public TextAsset textIntroduction;
	public TextAsset textCorrectAnswer;
	public TextAsset textIncorrectAnswer;
	public TextAsset textEnding;


	/// <summary>
	/// Array sizes cap how many lines are kept. The correct and incorrect lists are indexed with a
	/// random index drawn over their clip arrays, so those clip arrays should have no more than 10
	/// entries.
	/// </summary>
	private string [] introductionList = new string[7];
	private string [] correctAnswerList = new string[10];
	private string [] incorrectAnswerList = new string[10];
	private string [] endingList = new string[6];

	private MessageControl messageController;

	/// <summary>
	/// Taken once in Start from GameManager.levelQuestions. AskQuestion uses it to pick the first,
	/// middle or last lead-in clip.
	/// </summary>
	private int lastQuestionNum;
	private int currentLevelId;

	internal Animator animator;
	internal int layers;

	//when first initialized
	public void  Start (){
		animator = GetComponent<Animator>();
		layers = animator.layerCount;
	 	// Layer 0 keeps its own weight. Layers 1 to layerCount-1 are set to 1 so they blend at
	 	// full strength. With a single layer the loop is skipped.
	 	if( layers >=2){
			for(var i=1; i<layers; i++)         
	 			animator.SetLayerWeight(i,1);
	 	}

		currentLevelId = GlobalControl.globalLevelId;
		ProcessTextFile(textIntroduction, introductionList);
		ProcessTextFile(textCorrectAnswer, correctAnswerList);
		ProcessTextFile(textIncorrectAnswer, incorrectAnswerList);
		ProcessTextFile(textEnding, endingList);

		messageController = GetComponent<MessageControl>();

		// This is a snapshot, so later changes to levelQuestions are not seen here.
		lastQuestionNum = gameController.GetComponent<GameManager>().levelQuestions;
	}

	/// <summary>
	/// Each line of the asset fills the next slot of strArray; lines beyond the array are left out,
	/// and so are trailing newlines. With CRLF files each entry keeps its '\r'. Missing lines stay
	/// null, and StartTalking skips showing those.
	/// </summary>
	public void  ProcessTextFile (TextAsset textFile, string [] strArray){
		var strFile = textFile.text.TrimEnd().Split('\n');
		var j=0;
		foreach (var s in strFile){
			// For example, a 12-line file read into a 10-slot array fills indexes 0 to 9 and drops
			// the last two lines.
			if (j >= strArray.Length) break;
			strArray[j] = s;
			j++;
		}
	}

	/// <summary>
	/// Holds the bool true for one frame and then clears it, so the Animator sees a single pulse.
	/// Callers start it with StartCoroutine and do not wait for it.
	/// </summary>
	public IEnumerator  PlayOneShot(string paramName){
		animator.SetBool(paramName,true);
		yield return null;
		animator.SetBool(paramName,false);
	}

	/// <summary>
	/// A null or empty message leaves the current message box untouched but still starts the Talk
	/// animation. Callers pass string.Empty for lines that are audio only.
	/// </summary>
	public void  StartTalking(string message, int size){
		if(!string.IsNullOrEmpty(message)){
			messageController.SetMessage(message, size);
			messageController.ShowMessage();
		}
		animator.SetBool("Talk",true);

	}

	/// <summary>
	/// Passing false keeps the text on screen, as after a question or a waiting line.
	/// </summary>
	public void  EndTalking( bool hideMessage){

		animator.SetBool("Talk",false);
		if(hideMessage) messageController.HideMessage();
	}

	public IEnumerator  Introduction(){
		// Read once at the start, so changes to tutorialActive during the introduction have no
		// effect.
		var tutorial = gameController.GetComponent<GameManager>().tutorialActive;
		StartCoroutine (GetComponent<AjustPositionControl>().AjustPosition());
		StartCoroutine (PlayOneShot("Spin"));
		yield return new WaitForSeconds (1.6f);

		if (tutorial == true){
			GetComponent<AudioSource>().clip = audioIntroduction[0];
			GetComponent<AudioSource>().Play();
			StartTalking(introductionList[0], 0);
			StartCoroutine (PlayOneShot("Wave"));
			yield return new WaitForSeconds (GetComponent<AudioSource>().clip.length);
			EndTalking(true);
			if(currentLevelId == 1){
				GetComponent<AudioSource>().clip = audioIntroduction[1];
				GetComponent<AudioSource>().Play();
				StartTalking(introductionList[1],2);
			}else if(currentLevelId == 2){
				GetComponent<AudioSource>().clip = audioIntroduction[1];
				GetComponent<AudioSource>().Play();
				StartTalking(introductionList[6],2);
			}else if(currentLevelId == 3){
				GetComponent<AudioSource>().clip = audioIntroduction[1];
				GetComponent<AudioSource>().Play();
				StartTalking(introductionList[6],2);
			}
			// Ends half a second before the clip does. For a level id other than 1 to 3 no new
			// clip is assigned, so this waits on clip 0's length.
			yield return new WaitForSeconds (GetComponent<AudioSource>().clip.length-0.5f);
			EndTalking(true);
			StartCoroutine (PlayOneShot("Point"));
			yield return new WaitForSeconds (2);
			GetComponent<AudioSource>().clip = audioIntroduction[2];
			GetComponent<AudioSource>().Play();
			StartTalking(introductionList[2],2);
			yield return new WaitForSeconds (GetComponent<AudioSource>().clip.length);
			EndTalking(true);
			yield return new WaitForSeconds (1);
			gameController.GetComponent<HudControl>().ShowHUD();
			GetComponent<AudioSource>().clip = audioIntroduction[3];
			GetComponent<AudioSource>().Play();
			StartTalking(introductionList[3], 0);
			yield return new WaitForSeconds (GetComponent<AudioSource>().clip.length);
			EndTalking(true);
			GetComponent<AudioSource>().clip = audioIntroduction[4];
			GetComponent<AudioSource>().Play();
			StartTalking(introductionList[4],1);
			yield return new WaitForSeconds (GetComponent<AudioSource>().clip.length);
			EndTalking(true);
		} else gameController.GetComponent<HudControl>().ShowHUD();

		GetComponent<AudioSource>().clip = audioIntroduction[5];
		GetComponent<AudioSource>().Play();
		StartTalking(introductionList[5], 0);
		yield return new WaitForSeconds (GetComponent<AudioSource>().clip.length);
		EndTalking(true);
		yield return new WaitForSeconds (0.5f);


		// Setting initiated hands control back to GameManager.
		gameController.GetComponent<GameManager>().currentState = LevelState.initiated;
	}

	public IEnumerator  AskQuestion( int question){
		yield return new WaitForSeconds (0.5f);
		// The question index selects both the text from GameManager.questionList and the clip from
		// audioQuestionList.
		string questionText = gameController.GetComponent<GameManager>().questionList[question];
		var status = gameController.GetComponent<GameManager>().questionCount;

		// Lead-in choice with 10 questions: count 0 plays clip 0, count 9 plays clip 1, count 5
		// plays clip 2, and other counts play none. With 3 questions, count 1 equals 3/2 but is
		// skipped because the total is not over 3. With 1 question, count 0 matches the first
		// branch before the last-question test.
		if (status == 0) { //First question
			GetComponent<AudioSource>().clip = audioQuestionType[0];
			GetComponent<AudioSource>().Play();
			StartTalking(string.Empty, 1);
			yield return new WaitForSeconds (GetComponent<AudioSource>().clip.length);
			EndTalking(true);
		} else if(status == lastQuestionNum-1){
			GetComponent<AudioSource>().clip = audioQuestionType[1];
			GetComponent<AudioSource>().Play();
			StartTalking(string.Empty, 1);
			yield return new WaitForSeconds (GetComponent<AudioSource>().clip.length);
			EndTalking(true);
		} else if (status == lastQuestionNum/2){
			if(lastQuestionNum > 3){
				GetComponent<AudioSource>().clip = audioQuestionType[2];
				GetComponent<AudioSource>().Play();
				StartTalking(string.Empty, 1);
				yield return new WaitForSeconds (GetComponent<AudioSource>().clip.length);
				EndTalking(true);
			}

		}
		yield return new WaitForSeconds (0.5f);

		GetComponent<AudioSource>().clip = audioQuestionList[question];
		GetComponent<AudioSource>().Play();
		StartTalking(questionText, 2);
		yield return new WaitForSeconds (GetComponent<AudioSource>().clip.length);
		// The question text stays visible while the player answers.
		EndTalking(false);
		yield return new WaitForSeconds (0.5f);
		gameController.GetComponent<GameManager>().currentState = LevelState.initiated;
	}

	public IEnumerator  Ending(){
		yield return new WaitForSeconds (0.5f);
		GetComponent<AudioSource>().clip = audioEnding[0];
		GetComponent<AudioSource>().Play();
		StartTalking(endingList[0],0);
		yield return new WaitForSeconds (GetComponent<AudioSource>().clip.length-0.5f);
		EndTalking(true);
		StartCoroutine (PlayOneShot("Point"));
		yield return new WaitForSeconds (2);



		// The result line plays only when getResults is set. updateResults picks the cheer clip 1
		// or the sad clip 2.
		if(gameController.GetComponent<ResultsControl>().getResults){
			if(gameController.GetComponent<ResultsControl>().updateResults){
				StartCoroutine (PlayOneShot("Cheer"));
				GetComponent<AudioSource>().clip = audioEnding[1];
				GetComponent<AudioSource>().Play();
				StartTalking(endingList[1],0);
			}else{
				StartCoroutine (PlayOneShot("Sad"));
				GetComponent<AudioSource>().clip = audioEnding[2];
				GetComponent<AudioSource>().Play();
				StartTalking(endingList[2],0);
			}
			yield return new WaitForSeconds (GetComponent<AudioSource>().clip.length);
			EndTalking(true);
			yield return new WaitForSeconds (0.5f);
		}

		if(currentLevelId == 3){
			GetComponent<AudioSource>().clip = audioEnding[5];
			GetComponent<AudioSource>().Play();
			StartTalking(endingList[5],0);
		}else if(gameController.GetComponent<GameManager>().goalComplete){
			GetComponent<AudioSource>().clip = audioEnding[3];
			GetComponent<AudioSource>().Play();
			StartTalking(endingList[3],0);
		}else{
			GetComponent<AudioSource>().clip = audioEnding[4];
			GetComponent<AudioSource>().Play();
			StartTalking(endingList[4],0);
		}
		yield return new WaitForSeconds (GetComponent<AudioSource>().clip.length);
		EndTalking(true);
	}

	public IEnumerator  Waiting(){
		// Random.Range with int arguments excludes the maximum, so the index runs from 0 to
		// Length-1.
		var randomSentence = Random.Range(0,audioWaitingTime.Length);
		GetComponent<AudioSource>().clip = audioWaitingTime[randomSentence];
		GetComponent<AudioSource>().Play();
		StartTalking(string.Empty, 0);
		yield return new WaitForSeconds (GetComponent<AudioSource>().clip.length);
		EndTalking(false);
	}




	public IEnumerator  CorrectAnswer(){
		StartCoroutine (PlayOneShot("Cheer"));
		// One random index picks both the clip and its text line, keeping them paired.
		var randomSentence = Random.Range(0,audioCorrectAnswer.Length);
		GetComponent<AudioSource>().clip = audioCorrectAnswer[randomSentence];
		GetComponent<AudioSource>().Play();
		StartTalking(correctAnswerList[randomSentence], 0);
		yield return new WaitForSeconds(GetComponent<AudioSource>().clip.length);
		EndTalking(true);
		gameController.GetComponent<GameManager>().NextQuestion();
		// Only moves back to initiated if the state is not ended after NextQuestion, so a finished
		// level is not reopened.
		if(gameController.GetComponent<GameManager>().currentState!=LevelState.ended) gameController.GetComponent<GameManager>().currentState = LevelState.initiated;

	}

	/// <summary>
	/// Mirrors CorrectAnswer, using the Sad animation and the incorrect-answer clips and lines.
	/// </summary>
	public IEnumerator  IncorrectAnswer(){
		StartCoroutine (PlayOneShot("Sad"));
		var randomSentence = Random.Range(0,audioIncorrectAnswer.Length);
		GetComponent<AudioSource>().clip = audioIncorrectAnswer[randomSentence];
		GetComponent<AudioSource>().Play();
		StartTalking(incorrectAnswerList[randomSentence], 0);
		yield return new WaitForSeconds(GetComponent<AudioSource>().clip.length);
		EndTalking(true);
		gameController.GetComponent<GameManager>().NextQuestion();
		if(gameController.GetComponent<GameManager>().currentState!=LevelState.ended) gameController.GetComponent<GameManager>().currentState = LevelState.initiated;
	}
}
