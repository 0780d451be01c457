/*
 * Runs the example player against a resources folder built in a fresh temporary directory for
 * every test: two pieces under minzu and one under shanghai, each with a name file, a WAV header
 * and three empty page images. xUnit creates a new instance for each test, so every test starts
 * from a newly loaded scene. The tests feed input lines to Player.Frame and check the returned
 * screen text, the scene's objects or the audio clock.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    public PlayerTests()
    {
        string root = Directory.CreateTempSubdirectory().FullName;
        // 3725 seconds gives the 62:05 total that the playing test expects, and 10 seconds gives
        // 0:10.
        foreach (var (piece, name, seconds) in new[] { ("minzu/1", "One", 3725), ("minzu/2", "Two", 10), ("shanghai/1", "Three", 10) })
        {
            string folder = Directory.CreateDirectory(Path.Combine(root, piece)).FullName;
            File.WriteAllText(folder + "/name.txt", name + "\n");
            // A WAV header alone: RIFF, WAVE, fmt (PCM, mono, 8000 bytes a second), data and its size.
            int[] wav = { 0x46464952, 0, 0x45564157, 0x20746d66, 16, 0x10001, 8000, 8000, 0x80001, 0x61746164, 8000 * seconds };
            File.WriteAllBytes(folder + "/piano.wav", wav.SelectMany(BitConverter.GetBytes).ToArray());
            for (int page = 1; page <= 3; page++)
            {
                // Empty files are enough, because the stub's Resources.Load only needs the
                // extension to make a Texture named after the file, so page 1 prints as "score 1".
                File.WriteAllText(folder + "/" + page + ".png", "");
            }
        }
        // Cleared so that the check after Load shows that loading set it to NeverSleep.
        Screen.sleepTimeout = 0;
        Player.Load(root);
    }

    private static string Frames(params string[] lines)
    {
        // ToArray makes every line run, in order, before Last picks the screen of the final one.
        return lines.Select(Player.Frame).ToArray().Last();
    }

    private static string Open(int piece)
    {
        // Shows the minzu list, then clicks entry number piece, passing "piano".
        return Frames("OnClickMusicClass minzu", piece + " OnClick piano");
    }

    [Fact]
    public void StartBindsTheSceneAndKeepsTheScreenOn()
    {
        Assert.Same(GameObject.Find("Main Camera").GetComponent<AudioSource>(), Option.audio);
        Assert.Same(GameObject.Find("totalTime").GetComponent<Text>(), Option.totalTime);
        Assert.Same(Option.musicScore, Option.image.gameObject);
        Assert.False(Option.musicScore.activeSelf);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
    }

    [Fact]
    public void MusicClassListsItsPiecesUnderItsTitle()
    {
        Assert.Equal("民族音乐: 1 One, 2 Two\nmenu open", Player.Frame("OnClickMusicClass minzu"));
        Assert.True(Player.music.classBG.activeSelf);
        Assert.Equal("民谣: \nmenu open", Frames("OnReturn", "OnClickMusicClass soul"));
    }

    [Fact]
    public void PiecePlaysWithProgressAndPauses()
    {
        Assert.Contains("score 1 0:00/62:05 0.00 playing", Open(1));
        // 1862.5 of 3725 seconds is half, giving a progress of 0.50 and a played time of 31:02.
        Option.audio.time = 1862.5f;
        Assert.Contains("score 1 31:02/62:05 0.50 playing", Player.Frame(""));
        Player.Frame("OnPause");
        // While paused, the time must not move even as real time passes.
        float held = Option.audio.time;
        Thread.Sleep(50);
        Assert.Equal(held, Option.audio.time);
        Player.Frame("OnPlay");
        Thread.Sleep(50);
        Assert.True(Option.audio.time > held);
    }

    [Fact]
    public void TrackStepsToTheNeighbourFromPageOne()
    {
        Open(1);
        // The total falls from 62:05 to 0:10 at page 1 and time 0:00, so OnTrack 1 from page 3
        // moved to the second piece.
        Assert.Contains("score 1 0:00/0:10", Frames("OnClickPage 1", "OnClickPage 1", "OnTrack 1"));
        Assert.False(Player.music.playButton.activeSelf);
        Assert.Contains("score 2 0:00/0:10", Player.Frame("OnClickPage 1"));
        // The screen is the same before and after OnTrack 1 on minzu's second and last piece.
        Assert.Contains("score 2 0:00/0:10", Player.Frame("OnTrack 1"));
    }

    [Fact]
    public void PagesTurnByButtonAndSwipeWithinTheScore()
    {
        Open(1);
        // Turning back from page 1 stays on page 1, and turning forward from page 3 stays on page
        // 3.
        Assert.Contains("score 1 ", Player.Frame("OnClickPage -1"));
        Assert.Contains("score 3 ", Frames("OnClickPage 1", "OnClickPage 1", "OnClickPage 1"));
        // A drag of 100 to the right turns back a page, a drag of 100 to the left turns forward,
        // and a drag of 20 turns nothing.
        Assert.Contains("score 2 ", Frames("press 300 500", "release 400 480"));
        Assert.Contains("score 3 ", Frames("press 300 500", "release 200 520"));
        Assert.Contains("score 3 ", Frames("press 300 500", "release 320 500"));
    }

    [Fact]
    public void MenuOpensByButtonAndTogglesByTap()
    {
        Assert.Equal("menu closed", Player.Frame("OnClose"));
        Assert.True(Player.music.open.activeSelf);
        Assert.Equal("menu open", Player.Frame("OnOpen"));
        Assert.False(Player.music.open.activeSelf);
        Open(1);
        // A tap at y 100 leaves the menu open, taps at y 500 toggle it even with a 5 pixel drift,
        // and after the score closes a tap toggles nothing.
        Assert.EndsWith("menu open", Frames("press 300 100", "release 300 100"));
        Assert.EndsWith("menu closed", Frames("press 300 500", "release 305 500"));
        Assert.EndsWith("menu open", Frames("press 300 500", "release 300 500"));
        Assert.EndsWith("menu open", Frames("OnReturnClass", "press 300 500", "release 300 500"));
    }

    [Fact]
    public void ReturnsCloseTheScoreThenTheList()
    {
        Open(1);
        // OnReturnClass leaves the score for the list and stops the audio.
        Assert.Equal("民族音乐: 1 One, 2 Two\nmenu open", Frames("OnClickPage 1", "OnReturnClass"));
        Assert.False(Option.audio.isPlaying);
        Assert.Contains("score 2 ", Frames("2 OnClick piano", "OnClickPage 1"));
        Assert.Equal("menu open", Player.Frame("OnReturn"));
        Assert.False(Player.music.classBG.activeSelf);
        Assert.Equal("爱侬上海: 1 Three\nmenu open", Player.Frame("OnClickMusicClass shanghai"));
        // A newly opened piece starts at page 1, so one turn shows page 2.
        Assert.Contains("score 2 ", Frames("1 OnClick piano", "OnClickPage 1"));
    }

    [Fact]
    public void BackKeyReturnsFromTheListThenQuits()
    {
        bool quit = false;
        // The quitting event is static, so this handler stays attached after the test ends.
        Application.quitting += () => quit = true;
        // The first back closes the list and leaves only the menu line, and the second quits.
        Assert.Equal("menu open", Frames("OnClickMusicClass minzu", "back"));
        Assert.False(quit);
        Player.Frame("back");
        Assert.True(quit);
    }
}
