using System;
using UnityEngine;

[System.Serializable]
public class GameManager : MonoBehaviour
{
    public GameObject cameraController;
    public GameObject modelController;
    public AudioClip audioClock;
    public TextAsset textFile;
    public int totalQuestions = 25; // Total number of questions.
    public int[] questionTypeList; // Counters for states.
    public string[] questionList; // List of questions in the game.
    public UnityScript.Lang.Array[] answerList; // List of answers for the questions.
    public int[] randomOrder; // Random order of questions.
    public int questionCount; // Current question at the moment.
    public int score; // Current user score.
    public float time; // Clock that controls the time for each question.
    public float progress; // Progression bar.
    public int answerScore = 10; // The score obtained for each correct answer.
    public int levelQuestions = 10; // Number of questions for each level.
    public bool newQuestion = true; // New question flag.
    public bool tutorialActive = true; // Active tutorial.
    public bool answerActive; // If an answer is being given.
    public bool goalComplete; // If the goal score for the level is surpass.
    public bool hidedObjects = false; // If some of the objects are hided for question type 3.
    private UnityScript.Lang.Array userAnswerList; // User answers.
    private float timeControl; // Time control to avoid errors.
    private TinCanInterface lrsConnection; // Connection with the TinCan interface.
    public LevelState currentState; // Current state.

    public GameManager()
    {
        // All four arrays are sized from totalQuestions as it is when the constructor runs.
        // ProcessTextFile, GenerateOrder and ShuffleArray rely on that length.
        questionTypeList = new int[totalQuestions];
        questionList = new string[totalQuestions];
        answerList = new UnityScript.Lang.Array[totalQuestions];
        randomOrder = new int[totalQuestions];
        userAnswerList = new UnityScript.Lang.Array();
    }

    public virtual void Awake()
    {
        // Time.timeScale is global and outlives scene loads. At 0, Time.deltaTime stays 0, and
        // neither the answer clock nor the GUI fades would advance.
        Time.timeScale = 1;
        ProcessTextFile();
        GenerateOrder();
        // The level waits in transition until the information page's start buttons set
        // introduction.
        currentState = LevelState.transition;
    }

    public virtual void Update()
    {
        // Counter to see how much time to answer a question.
        if (answerActive)
        {
            // time is never reset between questions, so it holds the level's total answer time
            // that is sent with the results. It keeps counting while a pause page is open, because
            // answerActive stays set.
            time += Time.deltaTime;
        }

        // Idle animation.
        if ((time > timeControl + 15))
        {
            StartCoroutine(modelController.GetComponent<AnimationControl>().Waiting());
            timeControl = time;
        }

        // Each case except transition moves to transition in the same frame, so its coroutines
        // start only once. Nothing in this file sets initiated.
        switch (currentState)
        {
            // Character presentation.
            case LevelState.introduction:
                StartCoroutine(cameraController.GetComponent<CameraControl>().InitiateMove());
                StartCoroutine(modelController.GetComponent<AnimationControl>().Introduction());
                currentState = LevelState.transition;
                // The attempt is recorded once per level, when the introduction starts.
                RegisterLevelAttemptToLRS();
                break;
            // Game routine.
            case LevelState.initiated:
                if (newQuestion)
                {
                    // Next question.
                    newQuestion = false;
                    StartCoroutine(modelController.GetComponent<AnimationControl>().AskQuestion(randomOrder[questionCount]));
                    currentState = LevelState.transition;
                }
                else
                {
                    // Hide scene objects that the user must identify.
                    if ((questionTypeList[randomOrder[questionCount]] == 3) && (!hidedObjects))
                    {
                        hideSceneObjects();
                    }

                    // Check if game is paused.
                    if ((GetComponent<PauseControl>().currentPage == Page.None) 
                        && (!GetComponent<InformationControl>().displayPage))
                    {
                        if (!answerActive)
                        {
                            StartClock();
                        }

                        // If the user selects an object.
                        if (Input.GetMouseButtonDown(0))
                        {
                            // Depend of the kind of question.
                            switch (questionTypeList[randomOrder[questionCount]])
                            {
                                case 1:
                                    CheckAnswerT1();
                                    break;
                                case 2:
                                    CheckAnswerT2();
                                    break;
                                case 3:
                                    CheckAnswerT3();
                                    // This runs on every click, even one that hit nothing. It
                                    // clears hidedObjects, so on the next initiated frame the
                                    // objects are hidden again for the same question.
                                    showSceneObjects();
                                    break;
                                default: break;
                            }
                        }
                    }
                }
                break;

            case LevelState.ended:
                StartCoroutine(modelController.GetComponent<AnimationControl>().Ending());
                // -1 is the not-logged-in value. Both requests start in the same frame, and
                // neither waits for the other.
                if (GlobalControl.globalUserId != -1) // User is logged in.
                {
                    StartCoroutine(GetComponent<ResultsControl>().HandleGetUserResults(GlobalControl.globalUserId,GlobalControl.globalLevelId));
                    StartCoroutine(GetComponent<ResultsControl>().HandleSetResults(GlobalControl.globalUserId, score, time,GlobalControl.globalLevelId));
                }
                StartCoroutine(GetComponent<ResultsControl>().ShowResults());
                currentState = LevelState.transition;
                break;

            case LevelState.transition: break;
            default: break;
        }
    }

    // Increase the score by the score points.
    public virtual void IncressScore()
    {
        score += answerScore;
    }

    // Increase the progressive bar.
    public virtual void IncressProgress()
    {
        // With levelQuestions at 10, each answered question adds 0.1, so the bar reaches 1 after
        // the last one. Float addition may leave it slightly off 1, which the HUD's rounding
        // hides.
        progress += 1.0f / levelQuestions;
    }

    // Start the clock sound.
    public virtual void StartClock()
    {
        answerActive = true;
        GetComponent<AudioSource>().clip = audioClock;
        GetComponent<AudioSource>().Play();
    }

    // Stop the clock sound.
    public virtual void StopClock()
    {
        answerActive = false;
        GetComponent<AudioSource>().Stop();
    }

    public virtual void CheckAnswerT1()
    {
        string objectSelected;

        // User object selecction
        objectSelected = CheckCollider();
        // Null object check.
        if (!string.IsNullOrEmpty(objectSelected) && (objectSelected != "Untagged"))
        {
            // Resetting timeControl restarts the 15 s idle countdown after each accepted pick.
            timeControl = time;
            StopClock();
            // Correct or incorrect answer.
            if (CheckTag(objectSelected))
            {
                StartCoroutine(modelController.GetComponent<AnimationControl>().CorrectAnswer());
                currentState = LevelState.transition;
                IncressScore();
            }
            else
            {
                StartCoroutine(modelController.GetComponent<AnimationControl>().IncorrectAnswer());
                currentState = LevelState.transition;
            }
            IncressProgress();
        }
    }

    public virtual void CheckAnswerT2()
    {
        string objectSelected;

        // User object selecction
        objectSelected = CheckCollider();
        // Null or repeat object check.
        if ((!string.IsNullOrEmpty(objectSelected)) && (objectSelected != "Untagged") && (!CheckRepeat(objectSelected)))
        {
            timeControl = time;
            // Correct or incorrect answer.
            if (CheckTag(objectSelected))
            {
                userAnswerList.Push(objectSelected);
                // Enough answers to complete the question.
                if (userAnswerList.length == answerList[randomOrder[questionCount]].length)
                {
                    StopClock();
                    StartCoroutine(modelController.GetComponent<AnimationControl>().CorrectAnswer());
                    currentState = LevelState.transition;
                    IncressScore();
                    userAnswerList = new UnityScript.Lang.Array();
                    IncressProgress();
                }
            }
            else
            {
                // A single wrong pick ends the question at once and discards the correct picks
                // collected so far.
                StopClock();
                StartCoroutine(modelController.GetComponent<AnimationControl>().IncorrectAnswer());
                currentState = LevelState.transition;
                userAnswerList = new UnityScript.Lang.Array();
                IncressProgress();
            }
        }
    }

    public virtual void CheckAnswerT3()
    {
        string[] splited;
        string answer;

        string objectSelected;

        answer = answerList[randomOrder[questionCount]].toString();
        // Segment 0 holds the expected pick passed to CheckTagType3, and segments 1 to 3 hold the
        // tags hideSceneObjects keeps visible.
        splited = answer.Split('%');
        // User object selecction
        objectSelected = CheckCollider();
        // Null object check.
        if (!string.IsNullOrEmpty(objectSelected) && (objectSelected != "Untagged"))
        {
            timeControl = time;
            StopClock();
            // Depend the kind of question.
            if (questionTypeList[randomOrder[questionCount]] == 3)
            {
                // Correct or incorrect answer.
                if (CheckTagType3(objectSelected, splited[0]))
                {
                    StartCoroutine(modelController.GetComponent<AnimationControl>().CorrectAnswer());
                    currentState = LevelState.transition;
                    IncressScore();
                }
                else
                {
                    StartCoroutine(modelController.GetComponent<AnimationControl>().IncorrectAnswer());
                    currentState = LevelState.transition;
                }
            }
            else
            {
                // Correct or incorrect answer.
                if (CheckTag(objectSelected))
                {
                    StartCoroutine(modelController.GetComponent<AnimationControl>().CorrectAnswer());
                    currentState = LevelState.transition;
                    IncressScore();
                }
                else
                {
                    StartCoroutine(modelController.GetComponent<AnimationControl>().IncorrectAnswer());
                    currentState = LevelState.transition;
                }
            }
            IncressProgress();
        }
    }

    public virtual void NextQuestion()
    {
        questionCount++;
        // Last question.
        if (questionCount >= levelQuestions)
        {
            // If goal is surpass.
            if (score >= GlobalControl.levelGoalScore)
            {
                goalComplete = true;
            }
            else
            {
                goalComplete = false;
            }
            // End level.
            currentState = LevelState.ended;
        }
        newQuestion = true;
    }

    public virtual string CheckCollider()
    {
        // Cast the ray from the camera.
        RaycastHit hit;
        string objectSelected = null;
        float range = 20;
        // This needs a camera tagged MainCamera, and only colliders within 20 units of it can be
        // picked.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // Check if the ray has been hit a collider.		
        if (Physics.Raycast(ray, out hit, range))
        {
            objectSelected = hit.transform.tag;
        }

        return objectSelected;
    }

    // Read the question file and build the Question array.
    public virtual void ProcessTextFile()
    {
        string[] textLines = textFile.text.Trim().Split('\n');
        int i = 0;
        foreach (string line in textLines)
        {
            // Lines beyond the array size are ignored. If the file is shorter, the remaining
            // entries keep type 0, which no click branch handles.
            if (i >= questionTypeList.Length) break;
            // Each line reads "type|question&answer1#answer2...". For example, "2|Pick the input
            // devices&keyboard#mouse" gives type 2 and the answers keyboard and mouse. A line
            // without '|' or '&' throws IndexOutOfRangeException, and a non-numeric type throws
            // FormatException. Trimming the line also drops a trailing '\r'.
            string[] questions = line.Trim().Split('|');
            questionTypeList[i] = int.Parse(questions[0]);
            string[] typeResults = questions[1].Split('&');
            questionList[i] = typeResults[0];
            string[] controlArray = typeResults[1].Split('#');
            answerList[i] = controlArray;
            i++;
        }
    }

    // Generates a list of random numbers.
    public virtual void GenerateOrder()
    {
        // Create an array with numbers from 0 to 24.
        for (int i = 0; i < totalQuestions; i++)
        {
            randomOrder[i] = i;
        }
        // Shuffle the array to get a random order of questions.
        ShuffleArray();
    }

    // Shuffled the array to get a random order of questions.
    public virtual void ShuffleArray()
    {
        int index;
        int swap;

        for (int i = 0; i < totalQuestions; i++)
        {
            // Random.Range with int arguments excludes the maximum, so index falls in [i,
            // totalQuestions - 1]. Including i lets an element stay put, which keeps every order
            // equally likely. Values are only swapped, never copied over, so no question repeats
            // within a level.
            index = UnityEngine.Random.Range(i, totalQuestions);
            swap = randomOrder[i];
            randomOrder[i] = randomOrder[index];
            randomOrder[index] = swap;
        }
    }

    // Check if the correct answer is list.
    public virtual bool CheckTag(string userAnswer)
    {
        foreach (object answer in answerList[randomOrder[questionCount]])
        {
            // The static Equals falls through to string equality, so the comparison is by value
            // and case-sensitive.
            if (Equals(answer, userAnswer))
            {
                return true;
            }
        }
        return false;
    }

    // Check if the user answer it already clicked.
    public virtual bool CheckRepeat(string userAnswer)
    {
        foreach (object answer in userAnswerList)
        {
            if (Equals(answer, userAnswer))
            {
                return true;
            }
        }
        return false;
    }

    // Check the answer for the type 3 question.
    public virtual bool CheckTagType3(string userAnswer, string correctAnswer)
    {
        string[] splited;

        // Only the element after the first comma is compared, so "x,mouse" accepts the tag
        // "mouse". A segment without a comma throws IndexOutOfRangeException.
        splited = correctAnswer.Split(',');
        if (splited[1] == userAnswer)
        {
            return true;
        }
        return false;
    }

    // Hide the scene objects for the user to begin to identify.
    public virtual void hideSceneObjects()
    {
        string answer;
        string[] splited;
        string part1;
        string part2;
        string part3;
        string[] objects = new string[] {"printermultifunction", "printerlaserjet", "printerinkjet", "scan", "portablescan", "speaker",
        "microphone","usbdrive","keyboard","mouse","monitor","webCam","ssddrive","hdDrive","pc_dvd","headset","multifunctionScan","gamingPc",
        "lowPc","mediumPc"};

        if (!hidedObjects)
        {
            answer = answerList[randomOrder[questionCount]].toString();
            splited = answer.Split('%');
            // The answer must split into at least four '%' segments, or this throws.
            part1 = splited[1];
            part2 = splited[2];
            part3 = splited[3];

            GameObject sceneObj;
            GameObject infopane;

            foreach (string objectTag in objects)
            {
                // Every listed tag must exist and tag an object in the scene that has a Renderer,
                // or the next line throws. Only renderers are switched, so hidden objects keep
                // their colliders and can still be hit by the raycast.
                sceneObj = GameObject.FindGameObjectWithTag(objectTag);
                if ((sceneObj.tag == part1) || (sceneObj.tag == part2) || (sceneObj.tag == part3))
                {
                    sceneObj.GetComponent<Renderer>().enabled = true;
                    // Each kept object also needs an object tagged with its own tag plus
                    // "infopane".
                    infopane = GameObject.FindGameObjectWithTag(sceneObj.tag+"infopane");
                    infopane.GetComponent<Renderer>().enabled = true;
                }
                else
                {
                    sceneObj.GetComponent<Renderer>().enabled = false;
                }
            }
            hidedObjects = true;
        }
    }

    // Show the scene objects to tell the user to click in the right order objects.
    public virtual void showSceneObjects()
    {
        string[] objects = new string[] {"printermultifunction", "printerlaserjet", "printerinkjet", "scan", "portablescan", "speaker",
        "microphone","usbdrive","keyboard","mouse","monitor","webCam","ssddrive","hdDrive","pc_dvd","headset","multifunctionScan","gamingPc",
        "lowPc","mediumPc"};

        // Unhide all the object
        if (hidedObjects)
        {
            GameObject sceneObj;
            foreach (string objectTag in objects)
            {
                sceneObj = GameObject.FindGameObjectWithTag(objectTag);
                sceneObj.GetComponent<Renderer>().enabled = true;
                // This fixed set ends hidden whatever the list above switched on.
                sceneObj = GameObject.FindGameObjectWithTag("printerinkjetinfopane");
                sceneObj.GetComponent<Renderer>().enabled = false;
                sceneObj = GameObject.FindGameObjectWithTag("printerlaserjetinfopane");
                sceneObj.GetComponent<Renderer>().enabled = false;
                sceneObj = GameObject.FindGameObjectWithTag("printermultifunctioninfopane");
                sceneObj.GetComponent<Renderer>().enabled = false;
                sceneObj = GameObject.FindGameObjectWithTag("multifunctionScaninfopane");
                sceneObj.GetComponent<Renderer>().enabled = false;
                sceneObj = GameObject.FindGameObjectWithTag("multifunctionScan");
                sceneObj.GetComponent<Renderer>().enabled = false;
                sceneObj = GameObject.FindGameObjectWithTag("gamingPcinfopane");
                sceneObj.GetComponent<Renderer>().enabled = false;
                sceneObj = GameObject.FindGameObjectWithTag("lowPcinfopane");
                sceneObj.GetComponent<Renderer>().enabled = false;
                sceneObj = GameObject.FindGameObjectWithTag("mediumPcinfopane");
                sceneObj.GetComponent<Renderer>().enabled = false;
                sceneObj = GameObject.FindGameObjectWithTag("portablescaninfopane");
                sceneObj.GetComponent<Renderer>().enabled = false;
                sceneObj = GameObject.FindGameObjectWithTag("gamingPc");
                sceneObj.GetComponent<Renderer>().enabled = false;
                sceneObj = GameObject.FindGameObjectWithTag("lowPc");
                sceneObj.GetComponent<Renderer>().enabled = false;
                sceneObj = GameObject.FindGameObjectWithTag("mediumPc");
                sceneObj.GetComponent<Renderer>().enabled = false;
                sceneObj = GameObject.FindGameObjectWithTag("scaninfopane");
                sceneObj.GetComponent<Renderer>().enabled = false;
            }
            hidedObjects = false;
        }
    }

    // Register the attempt of the user in the level using TinCan.
    public virtual void RegisterLevelAttemptToLRS()
    {
        string lrsAddress; // Remote address.
        string lrsUser; // User key.
        string lrsPass; // Password key.

        // Check if the user is logged in.
        if (GlobalControl.globalUsername != string.Empty)
        {
            // Remote data configuration.
            lrsAddress = GlobalControl.lrsAddress;
            lrsUser = GlobalControl.lrsUser;
            lrsPass = GlobalControl.lrsPass;

            // Create a new instance.
            lrsConnection = new TinCanInterface(lrsAddress, lrsUser, lrsPass);
            lrsConnection.SetupLRS();
            // Use the SendStatement to send the text.
            lrsConnection.SendStatement(GlobalControl.globalUsername, "attempted", "en-US", "https://curatr3.com/define/type/level"
                + GlobalControl.globalLevelId, false, false, -1.0f, -1);
        }
    }
}
