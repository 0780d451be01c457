/*
 * Each list-entry button stores its own track number, while static fields hold player state shared
 * with the scene controller. Clicking a button loads that track's audio and first score page from
 * Resources and starts playback.
 */
using UnityEngine;
using UnityEngine.UI;

public class Option : MonoBehaviour
{
    /// <summary>
    /// Both properties search the child objects on every access and are not cached.
    /// </summary>
    public Text nameText { get { return transform.Find("name").GetComponent<Text>(); } }
    public Text numberText { get { return transform.Find("number").GetComponent<Text>(); } }
    [System.NonSerialized]
    public static AudioSource audio;
    [System.NonSerialized]
    public static RawImage image;
    [System.NonSerialized]
    public static int playNumber;
    [System.NonSerialized]
    public static bool playMusic;
    [System.NonSerialized]
    public static GameObject musicScore;
    [System.NonSerialized]
    public static string musicClass;
    [System.NonSerialized]
    public int number;
    [System.NonSerialized]
    public static Text totalTime;
    [System.NonSerialized]
    public static int second;
    [System.NonSerialized]
    public static string accompanyClass;

    public void OnClick(string accompanyClass)
    {
        Option.accompanyClass = accompanyClass;
        // The path is musicClass, which already ends in a slash, then the track number, then the
        // accompaniment name.
        audio.clip = Resources.Load(musicClass + number + "/" + accompanyClass) as AudioClip;
        second = (int)audio.clip.length;
        totalTime.text = CountTime(second);
        audio.Play();
        image.texture = Resources.Load(musicClass + number + "/1") as Texture;
        playNumber = number;
        image.gameObject.SetActive(true);
    }

    //计算时间
    public static string CountTime(int second)
    {
        int min = second / 60;
        // Seconds are zero-padded to two digits, so 125 gives "2:05".
        return min + ":" + (second % 60).ToString().PadLeft(2, '0');
    }
}
