/*
 * Drives a sheet-music player. Awake fills Option's static references before any Option button is
 * clicked. Choosing a category builds one Option button per numbered folder found in Resources.
 * Track and page navigation probe Resources for the next folder or image and undo the index change
 * when none exists. Update refreshes the time display, handles the Android back key, and turns
 * swipes and taps on the shown score into page turns or menu toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourcesMusic : MonoBehaviour
{
    public Transform locatingPoint;
    public GameObject button;
    public Transform layout;

    public GameObject classBG;

    public GameObject scrollView;

    public Text className;

    public ScrollRect scrollRect;

    public Scrollbar progress;
    public Text playTimeText;

    public GameObject menu;
    public Animator menuAnimator;
    public GameObject open;

    public GameObject playButton;
    public GameObject pauseButton;

    [System.NonSerialized]
    public int playTime;

    private int page = 1;

    private float time = 1f;
    private bool menuOpen = true;

    private Vector2 mouseDown;
    private Vector2 mouseUp;
    private bool onPlayDown;

    void Awake()
    {
        // GameObject.Find skips inactive objects, so the score is found here before Start hides
        // it.
        Option.musicScore = GameObject.Find("MusicScore");
        Option.audio = GameObject.Find("Main Camera").GetComponent<AudioSource>();
        Option.image = Option.musicScore.GetComponent<RawImage>();
        Option.totalTime = GameObject.Find("totalTime").GetComponent<Text>();

    }

    // Use this for initialization
    void Start()
    {
        Option.musicScore.SetActive(false);
        // Keeps the screen awake while scores are being read.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    // Update is called once per frame
    void Update()
    {
        if (Option.audio.isPlaying)
        {
            playTimeText.text = Option.CountTime((int)Option.audio.time);
            // The fraction uses the whole-second length stored in Option.second, so 30 seconds
            // into a 120-second clip gives 0.25.
            progress.size = Option.audio.time / Option.second;
        }

        //返回
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            // Back closes an open track list and quits only from the category screen.
            if (classBG.activeSelf)
            {
                OnReturn();
            }
            else
            {
                Application.Quit();
            }
        }

        Slide();

    }

    //播放切换
    public void OnTrack(int i)
    {
        // The step is applied first and reverted if the new folder has no page "1", so at the last
        // track a +1 leaves playNumber unchanged.
        Option.playNumber += i;
        if (Resources.Load(Option.musicClass + Option.playNumber + "/1") != null)
        {
            playButton.SetActive(false);
            pauseButton.SetActive(true);
            Option.audio.clip = Resources.Load(Option.musicClass + Option.playNumber + "/" + Option.accompanyClass) as AudioClip;
            Option.second = (int)Option.audio.clip.length;
            Option.totalTime.text = Option.CountTime(Option.second);
            Option.audio.Play();
            Option.image.texture = Resources.Load(Option.musicClass + Option.playNumber + "/1") as Texture;
            // A new track always opens at its first page.
            page = 1;
            Option.image.gameObject.SetActive(true);
        }
        else
        {
            Option.playNumber -= i;
        }

    }

    //开始播放
    public void OnPlay()
    {
        Option.audio.UnPause();
    }

    //暂停播放
    public void OnPause()
    {
        Option.audio.Pause();
    }

    //点击进入曲目名称目录
    public void OnClickMusicClass(string musicClass)
    {
        // Scrolls the list back to the locating point each time a category opens.
        scrollRect.content.localPosition = locatingPoint.localPosition;
        classBG.SetActive(true);
        scrollView.SetActive(true);
        int number = 1;
        // Loading stops at the first missing number, so tracks must be numbered contiguously from
        // 1; anything after a gap is not listed.
        while (Resources.Load(musicClass + "/" + number + "/name") != null)
        {
            GameObject option = Instantiate(button, layout);
            Option JsOption = option.GetComponent<Option>();
            JsOption.number = number;
            // The trailing slash lets later paths append the track number directly.
            Option.musicClass = musicClass + "/";
            JsOption.nameText.text = Resources.Load(musicClass + "/" + number + "/name").ToString();
            JsOption.numberText.text = number.ToString();
            number++;
        }

        // An unrecognised category leaves the previous title in place.
        switch (musicClass)
        {
            case "minzu":
                className.text = "民族音乐";
                break;
            case "shanghai":
                className.text = "爱侬上海";
                break;
            case "rhyme":
                className.text = "民乐";
                break;
            case "soul":
                className.text = "民谣";
                break;
        }
    }

    //返回
    public void OnReturn()
    {
        Option.musicScore.SetActive(false);
        Option.audio.Stop();
        classBG.SetActive(false);
        page = 1;

        // Clears the generated buttons so the next category does not add to the old list.
        foreach (Transform child in layout)
        {
            Destroy(child.gameObject);
        }
        scrollView.SetActive(false);

    }

    /// <summary>
    /// Stops playback and hides the score but keeps the track list open.
    /// </summary>
    public void OnReturnClass()
    {
        Option.musicScore.SetActive(false);
        Option.audio.Stop();
        page = 1;
    }

    //点击翻页
    public void OnClickPage(int i)
    {
        page += i;
        // Uses the same probe-and-revert rule as OnTrack, so paging stops at the first and last
        // existing images.
        if (Resources.Load(Option.musicClass + Option.playNumber + "/" + page) != null)
        {

            Option.image.texture = Resources.Load(Option.musicClass + Option.playNumber + "/" + page) as Texture;
        }
        else
        {
            page -= i;
        }


    }

    //打开
    public void OnOpen()
    {
        menuAnimator.SetBool("open", true);
        open.SetActive(false);
    }

    //关闭
    public void OnClose()
    {
        menuAnimator.SetBool("open", false);
        open.SetActive(true);
    }

    //滑动翻页
    private void Slide()
    {
        if (Option.musicScore.activeSelf)
        {
            if (Input.GetMouseButtonDown(0))
            {
                mouseDown = Input.mousePosition;
                // A release counts only if the press also happened while the score was shown.
                onPlayDown = true;
            }
            if (Input.GetMouseButtonUp(0) && onPlayDown)
            {
                onPlayDown = false;
                mouseUp = Input.mousePosition;
                float moveLength = Vector2.Distance(mouseDown, mouseUp);
                Vector2 moveDir = mouseUp - mouseDown;
                // Drags over 30 pixels are swipes. A mainly rightward drag (x greater than |y|),
                // such as (100, 20), goes back a page. A mainly leftward drag goes forward. Mostly
                // vertical drags do nothing.
                if (moveLength > 30)
                {
                    if (moveDir.y < moveDir.x && moveDir.y > -moveDir.x)
                    {
                        OnClickPage(-1);
                    }
                    else if (moveDir.y > moveDir.x && moveDir.y < -moveDir.x)
                    {
                        OnClickPage(1);
                    }
                }
                else if (moveLength < 10 && mouseDown.y > 256)
                {
                    // menuOpen starts true, so the first tap closes the menu; this flag is not synced
                    // with OnOpen or OnClose called elsewhere.
                    menuOpen = !menuOpen;
                    if (menuOpen)
                    {
                        OnOpen();
                    }
                    else
                    {
                        OnClose();
                    }
                }
            }
        }

    }
}
