// The host's part: builds what the engine's scene files would hold. Art is a placeholder:
// blank textures sized to fit the screen and clips of 1 s.
using System;
using System.IO;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Builds the objects of a scene when FrameLoop.Load calls Build through
    /// FrameLoop.sceneBuilder, and Load then sends Awake to each behaviour. The fields that scripts
    /// read from the editor are set here by hand.
    /// </summary>
    public static class Scenes
    {
        // The devices that GameManager names, and those shown only for type 3 questions.
        static readonly string[] devices = {"printermultifunction", "printerlaserjet", "printerinkjet", "scan", "portablescan", "speaker",
            "microphone", "usbdrive", "keyboard", "mouse", "monitor", "webCam", "ssddrive", "hdDrive", "pc_dvd", "headset", "multifunctionScan",
            "gamingPc", "lowPc", "mediumPc"};
        /// <summary>
        /// Devices in this list get a disabled Renderer, so they start out of view and out of the
        /// host's object list.
        /// </summary>
        static readonly string[] hidden = {"multifunctionScan", "gamingPc", "lowPc", "mediumPc"};
        /// <summary>
        /// Each tag here also gets a second object, tagged with the suffix "infopane", which is
        /// built hidden.
        /// </summary>
        static readonly string[] infopanes = {"printerinkjet", "printerlaserjet", "printermultifunction", "multifunctionScan", "gamingPc",
            "lowPc", "mediumPc", "portablescan", "scan"};
        /// <summary>
        /// One click clip is shared by the controls of both scenes and is made when the class is
        /// first used.
        /// </summary>
        static readonly AudioClip click = Clip("click");

        public static void Build(string name)
        {
            if (name == "MenuScene")
            {
                Menu();
            }
            else
            {
                // Any other name must have the level digit as its sixth character: "Level2" gives
                // "2". A name shorter than six characters throws, and only one character is taken.
                Level(name.Substring(5, 1));
            }
        }

        /// <summary>
        /// All four menu controls sit on one object with one AudioSource. OptionsControl finds both
        /// the AudioSource and MenuManager through GetComponent, so they must stay together here.
        /// </summary>
        static void Menu()
        {
            GameObject menu = new GameObject("Menu");
            menu.AddComponent<AudioSource>();
            MenuManager manager = menu.AddComponent<MenuManager>();
            manager.audioClick = click;
            manager.darkTexture = Art("darkTexture", Screen.width, Screen.height);
            manager.divider = Art("levelDivider", 220, 200);
            UserControl user = menu.AddComponent<UserControl>();
            user.audioClick = click;
            user.userPanelFrame = Art("userPanelFrame", 260, 190);
            user.divider = Art("userDivider", 10, 40);
            LeaderboardControl leaderboard = menu.AddComponent<LeaderboardControl>();
            leaderboard.audioClick = click;
            leaderboard.leaderboardFrame = Art("leaderboardFrame", 600, 720);
            leaderboard.unableToConnectFrame = Art("unableToConnectFrame", 500, 250);
            leaderboard.userRankFrame = Art("userRankFrame", 600, 2);
            OptionsControl options = menu.AddComponent<OptionsControl>();
            options.audioClick = click;
            options.optionsFrame = Art("optionsFrame", 400, 200);
        }

        /// <summary>
        /// Builds three linked objects that reach each other through the fields set here: the
        /// controller holding the game logic and windows, the camera, and the talking character.
        /// The devices and info panes come after them.
        /// </summary>
        static void Level(string number)
        {
            GameObject controller = new GameObject("GameController");
            // Tagged MainCamera, the tag that Unity's Camera.main looks for.
            GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
            GameObject character = new GameObject("Character");

            controller.AddComponent<AudioSource>();
            GameManager game = controller.AddComponent<GameManager>();
            // The level digit picks the question file, so "2" reads level2.txt. A missing file
            // makes File.ReadAllText throw while the scene is built.
            game.textFile = Text("level" + number + ".txt");
            game.cameraController = camera;
            game.modelController = character;
            game.audioClock = Clip("clock");
            HudControl hud = controller.AddComponent<HudControl>();
            hud.hudTexture = Art("hudTexture", 472, 91);
            hud.emptyBar = Art("emptyBar", 240, 35);
            hud.fullBar = Art("fullBar", 240, 35);
            hud.gameInstructions = Art("gameInstructions", 400, 200);
            InformationControl information = controller.AddComponent<InformationControl>();
            information.audioClick = click;
            information.infoFrame = Art("infoFrame", 760, 640);
            information.divider = Art("infoDivider", 700, 4);
            information.darkTexture = Art("darkTexture", Screen.width, Screen.height);
            information.legendImage = Art("legendImage", 300, 60);
            PauseControl pause = controller.AddComponent<PauseControl>();
            pause.audioClick = click;
            pause.pauseFrame = Art("pauseFrame", 300, 200);
            // ResultsControl reaches GameManager, HudControl, InformationControl and the
            // AudioSource through GetComponent, and PauseControl reaches the AudioSource the same
            // way, so all of these must share this object.
            ResultsControl results = controller.AddComponent<ResultsControl>();
            results.audioClick = click;
            results.resultsFrame = Art("resultsFrame", 400, 300);

            camera.AddComponent<Camera>();
            // The camera starts at (0, 2, -12), and CameraControl moves it to (0, 1, -8) over
            // moveTime seconds once InitiateMove is run.
            camera.transform.position = new Vector3(0, 2, -12);
            camera.AddComponent<CameraControl>().targetPosition = new Vector3(0, 1, -8);

            Animator animator = character.AddComponent<Animator>();
            animator.layerCount = 2;
            character.AddComponent<AudioSource>();
            AnimationControl animation = character.AddComponent<AnimationControl>();
            animation.gameController = controller;
            animation.textIntroduction = Text("introduction.txt");
            animation.textCorrectAnswer = Text("correct.txt");
            animation.textIncorrectAnswer = Text("incorrect.txt");
            animation.textEnding = Text("ending.txt");
            // Clips are named by prefix and an index from 0: level 2 gives level2question0 to
            // level2question24.
            animation.audioIntroduction = Clips("introduction", 6);
            animation.audioQuestionList = Clips("level" + number + "question", 25);
            animation.audioQuestionType = Clips("questionType", 3);
            animation.audioCorrectAnswer = Clips("correct", 10);
            animation.audioIncorrectAnswer = Clips("incorrect", 10);
            animation.audioWaitingTime = Clips("waiting", 2);
            animation.audioEnding = Clips("ending", 6);
            MessageControl message = character.AddComponent<MessageControl>();
            message.bubbleBigFrame = Art("bubbleBigFrame", 340, 260);
            message.bubbleMediumFrame = Art("bubbleMediumFrame", 340, 200);
            message.bubbleSmallFrame = Art("bubbleSmallFrame", 340, 140);
            // The spot that AjustPositionControl moves the character to, in the same way
            // CameraControl moves the camera.
            character.AddComponent<AjustPositionControl>().targetPosition = new Vector3(4, 0, 3);

            // Each device at its own screen point, five to a row.
            for (int i = 0; i < devices.Length; i++)
            {
                // The tag equals the device name, so the host's hit command finds the device by
                // that name.
                GameObject device = new GameObject(devices[i]) { tag = devices[i] };
                // Lays the devices on a grid five wide, starting at (100, 150), 120 apart across
                // and 100 apart down. Device 7 is in column 2 of row 1, so it sits at (340, 250),
                // and twenty devices fill four rows.
                device.transform.position = new Vector3(100 + 120 * (i % 5), 150 + 100 * (i / 5), 5);
                device.AddComponent<Renderer>().enabled = Array.IndexOf(hidden, devices[i]) < 0;
                device.AddComponent<Collider>();
            }
            foreach (string tag in infopanes)
            {
                GameObject infopane = new GameObject(tag + "infopane") { tag = tag + "infopane" };
                // Info panes get no position and start hidden.
                infopane.AddComponent<Renderer>().enabled = false;
            }
        }

        static Texture2D Art(string name, int width, int height)
        {
            // The textures only carry a size and a name. Windows such as OptionsControl centre
            // themselves by their frame's width and height, so these sizes decide the layout.
            return new Texture2D(width, height) { name = name };
        }

        static AudioClip Clip(string name)
        {
            // Every clip lasts 1 second.
            return new AudioClip(name, 1);
        }

        static AudioClip[] Clips(string prefix, int count)
        {
            AudioClip[] clips = new AudioClip[count];
            for (int i = 0; i < count; i++) clips[i] = Clip(prefix + i);
            return clips;
        }

        static TextAsset Text(string file)
        {
            // Read from a Resources folder beside the built program, at the moment the scene is
            // built.
            return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", file)));
        }
    }
}
