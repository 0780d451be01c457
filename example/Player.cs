// Does the engine's part: builds the scene, runs a frame a line and prints what the screen shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    public static ResourcesMusic music;

    public static void Main(string[] args)
    {
        bool quit = false;
        // A call to Application.Quit during a frame sets quit, so the loop stops before it reads
        // another line.
        Application.quitting += () => quit = true;
        // args[0] is the folder that Resources.Load resolves every asset path against.
        Load(args[0]);
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Frame(line));
        }
    }

    public static void Load(string folder)
    {
        // The scene is emptied first because GameObject.Find returns the first active object with
        // a matching name in this list, and objects left from an earlier load would win.
        GameObject.scene.Clear();
        Resources.root = folder;
        // These names are what GameObject.Find matches, so changing one changes what a lookup
        // returns.
        Make<AudioSource>("Main Camera");
        Make<RawImage>("MusicScore");
        Make<Text>("totalTime");
        music = Make<ResourcesMusic>("ResourcesMusic");
        music.locatingPoint = new GameObject("locatingPoint").transform;
        music.button = Make<Option>("button").gameObject;
        Make<Text>("name").transform.SetParent(music.button.transform);
        Make<Text>("number").transform.SetParent(music.button.transform);
        music.layout = new GameObject("layout").transform;
        music.classBG = new GameObject("classBG");
        // Frame prints the piece list only while scrollView is active, so both start hidden.
        music.classBG.SetActive(false);
        music.scrollView = new GameObject("scrollView");
        music.scrollView.SetActive(false);
        music.className = Make<Text>("className");
        music.scrollRect = Make<ScrollRect>("scrollRect");
        music.scrollRect.content = music.layout;
        music.progress = Make<Scrollbar>("progress");
        music.playTimeText = Make<Text>("playTime");
        music.menuAnimator = Make<Animator>("menu");
        music.menu = music.menuAnimator.gameObject;
        // Open, as the swipe's first tap (which closes it) expects.
        music.menuAnimator.SetBool("open", true);
        music.open = new GameObject("open");
        music.open.SetActive(false);
        music.playButton = new GameObject("playButton");
        music.pauseButton = new GameObject("pauseButton");
        // Sent only after every reference above is assigned, with Awake before Start as in Unity.
        music.gameObject.SendMessage("Awake");
        music.gameObject.SendMessage("Start");
    }

    public static string Frame(string line)
    {
        string[] words = line.Split(' ');
        // Every input field is rewritten each frame, so a key or click lasts one frame: "press 300
        // 500" sets mouseButtonDown to 0, and the next line sets it back to -1.
        Input.keyDown = words[0] == "back" ? KeyCode.Escape : null;
        Input.mouseButtonDown = words[0] == "press" ? 0 : -1;
        Input.mouseButtonUp = words[0] == "release" ? 0 : -1;
        if (int.TryParse(words[0], out int number))
        {
            // A leading number picks a list entry counting from 1: "2 OnClick piano" sends OnClick
            // with "piano" to the second child of layout.
            music.layout.Cast<Transform>().ElementAt(number - 1).gameObject.SendMessage(words[1], words[2]);
        }
        else if (words.Length == 3)
        {
            // Three words with no leading number are a pointer event, so "press 300 500" moves the
            // pointer and sends no message.
            Input.mousePosition = new Vector2 { x = float.Parse(words[1]), y = float.Parse(words[2]) };
        }
        else
        {
            // Also "back" and "", which no script answers.
            music.gameObject.SendMessage(words[0], words.ElementAtOrDefault(1));
        }
        // Update is sent after the input and any message, so the scripts see this frame's input in
        // the same call.
        music.gameObject.SendMessage("Update");

        string screen = "";
        if (music.scrollView.activeSelf)
        {
            var pieces = music.layout.Cast<Transform>().Select(t => t.GetComponent<Option>());
            // Names are trimmed because their files end with a newline, giving "className: 1 One,
            // 2 Two".
            screen += music.className.text + ": " + string.Join(", ", pieces.Select(o => o.numberText.text + " " + o.nameText.text.Trim())) + "\n";
        }
        if (Option.musicScore.activeSelf)
        {
            // Prints the page texture's name, played and total time, the progress bar's size to
            // two places and whether the audio runs: "score 1 31:02/62:05 0.50 playing".
            screen += $"score {Option.image.texture.name} {music.playTimeText.text}/{Option.totalTime.text} {music.progress.size:0.00} {(Option.audio.isPlaying ? "playing" : "stopped")}\n";
        }
        // The menu line always ends the text, so a frame with nothing else open prints only "menu
        // open" or "menu closed".
        return screen + "menu " + (music.menuAnimator.GetBool("open") ? "open" : "closed");
    }

    private static T Make<T>(string name) where T : Component, new()
    {
        // The new object adds itself to the scene, so it can be found by name.
        return new GameObject(name).AddComponent<T>();
    }
}
