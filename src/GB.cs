/*
 * Runs the persistent handheld-style frame around the game screen. Awake finds child UI by fixed
 * paths, restores case colour, zoom, vibration and mode from PlayerPrefs and applies them.
 * findZoom has to run before changeZoom because zoomMax sets the clamp. LateUpdate vibrates on
 * button presses and when an axis first leaves zero, and it maps keyboard keys to zoom, colour and
 * mode. The change methods update the view, the settings labels and PlayerPrefs, and changeZoom
 * and changeMode rebuild the grid sprite, which depends on zoomCurrent and the mode toggle. The
 * rest wraps Play Games sign-in and leaderboards through Social.
 */
using CnControls;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

public class GB : MonoBehaviour
{
    public static GB manager = null;

    private Camera GB_Camera;
    private CanvasScaler GB_Case;
    private RectTransform GB_Controls;
    private RawImage GB_Screen;
    private Material GB_Filter;
    private Slider GB_Contrast;
    private Toggle GB_Mode;
    private GameObject GB_Settings;
    private Text GB_Color;
    private RectTransform GB_Grid;
    private Text GB_Zoom;
    private Text GB_Vibration;
    private Transform GB_Mode_Logo;
    private Sprite gridSprite;

    /// <summary>
    /// Records whether each axis was off zero last frame, so holding a direction vibrates once.
    /// </summary>
    [HideInInspector]
    public bool axis_H, axis_V;

    public Font[] fonts;
    /// <summary>
    /// Stored in tens of milliseconds: the default 3 vibrates for 30 ms.
    /// </summary>
    private int vibration = 3;
    /// <summary>
    /// One-based index into caseColor, from 1 to caseColor.Length.
    /// </summary>
    private int currentColor;
    private bool portrait;
    /// <summary>
    /// Largest whole-number scale that fits the screen, computed by findZoom.
    /// </summary>
    private int zoomMax;
    private int zoomCurrent;
    private Color32[] caseColor = new Color32[]
    {
        new Color32(191, 191, 191, 255),
        new Color32(46, 46, 46, 255),
        new Color32(55, 78, 171, 255),
        new Color32(10, 176, 116, 255),
        new Color32(254, 115, 194, 255),
        new Color32(236, 21, 1, 255),
        new Color32(252, 202, 53, 255),
        new Color32(126, 89, 173, 255)
    };
    [HideInInspector]
    public int welcome;

    private void Awake()
    {
        //SINGLETON
        if (manager == null) //If a manager doesn't exist yet
            manager = this; //Set this class to be the manager
        else if (manager != this) //If this isn't the only manager
            Destroy(gameObject); //Remove this gameObject

        DontDestroyOnLoad(gameObject); //Make this gameObject survive between scenes


        GB_Camera = transform.Find("GB_Camera").GetComponent<Camera>();
        GB_Case = transform.Find("GB_Case").GetComponent<CanvasScaler>();
        GB_Controls = transform.Find("GB_Case/GB_Controls").GetComponent<RectTransform>();
        GB_Screen = transform.Find("GB_Case/GB_Screen").GetComponent<RawImage>();
        GB_Filter = GB_Screen.material;
        GB_Contrast = transform.Find("GB_Case/GB_Controls/GB_Settings/GB_Contrast/GB_Contrast_Slider").GetComponent<Slider>();
        GB_Mode = transform.Find("GB_Case/GB_Controls/GB_Settings/GB_Mode").GetComponent<Toggle>();
        GB_Settings = transform.Find("GB_Case/GB_Controls/GB_Settings").gameObject;
        GB_Color = GB_Settings.transform.Find("GB_Color").GetComponent<Text>();
        GB_Grid = transform.Find("GB_Grid/Grid").GetComponent<RectTransform>();
        GB_Zoom = GB_Settings.transform.Find("GB_Zoom").GetComponent<Text>();
        GB_Vibration = GB_Settings.transform.Find("GB_Vibration").GetComponent<Text>();
        GB_Mode_Logo = transform.Find("GB_Case/GB_ScreenBorder").transform;

        // Point filtering keeps the pixel fonts sharp when the canvas is scaled up.
        foreach (Font font in fonts)
            font.material.mainTexture.filterMode = FilterMode.Point;

        // Orientation is read only once here, and it decides which screen side findZoom divides.
        portrait = Screen.width < Screen.height;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        currentColor = (PlayerPrefs.HasKey("GB_caseColor")) ? PlayerPrefs.GetInt("GB_caseColor") : 1;
        changeCaseColor(currentColor);
        GB_Color.transform.GetChild(0).GetComponent<Slider>().maxValue = caseColor.Length;
        GB_Color.transform.GetChild(0).GetComponent<Slider>().value = currentColor;
        GB_Color.text = "COLOR: " + currentColor + " / " + caseColor.Length;
        findZoom();
        // Defaults one step below the maximum, e.g. a 1080-wide portrait screen gives zoomMax 6
        // and zoom 5.
        zoomCurrent = (PlayerPrefs.HasKey("GB_caseZoom")) ? PlayerPrefs.GetInt("GB_caseZoom") : zoomMax - 1;
        changeZoom(zoomCurrent);
        GB_Zoom.transform.GetChild(0).GetComponent<Slider>().maxValue = zoomMax;
        GB_Zoom.transform.GetChild(0).GetComponent<Slider>().value = zoomCurrent;
        GB_Zoom.text = "ZOOM: " + zoomCurrent + "x";
        vibration = (PlayerPrefs.HasKey("GB_vibration")) ? PlayerPrefs.GetInt("GB_vibration") : 3;
        GB_Vibration.transform.GetChild(0).GetComponent<Slider>().value = vibration;
        GB_Vibration.text = "VIBRATION: " + (vibration * 10) + "ms";
		
        // With no saved mode, changeMode is not called and the scene's own setup is kept.
        if (PlayerPrefs.HasKey("GB_mode"))
        {
            if (PlayerPrefs.GetInt("GB_mode") == 1)
            {
                changeMode(true);
                GB_Mode.isOn = true;
            }
            else
            {
                changeMode(false);
                GB_Mode.isOn = false;
            }
        }
    }

    private void Start()
    {
        PlayGamesPlatform.Activate();
    }

    private void LateUpdate()
    {
        if (CnInputManager.GetButtonDown("A") || CnInputManager.GetButtonDown("B") || CnInputManager.GetButtonDown("Start") || CnInputManager.GetButtonDown("Select"))
            Vibration.Vibrate(vibration * 10);
        // Vibrates only on the frame the axis becomes non-zero, and resets once it returns to
        // zero.
        if (CnInputManager.GetAxis("Horizontal") != 0)
        {
            if (!axis_H)
            {
                Vibration.Vibrate(vibration * 10);
                axis_H = true;
            }
        }
        else
            axis_H = false;

        if (CnInputManager.GetAxis("Vertical") != 0)
        {
            if (!axis_V)
            {
                Vibration.Vibrate(vibration * 10);
                axis_V = true;
            }
        }
        else
            axis_V = false;

        if (Input.GetKeyDown(KeyCode.UpArrow))
            changeZoom(zoomCurrent + 1);
        if (Input.GetKeyDown(KeyCode.DownArrow))
            changeZoom(zoomCurrent - 1);

        // Any value below 1 advances to the next colour and wraps after the last one.
        if (Input.GetKeyDown(KeyCode.X))
            changeCaseColor(-1);

        if (Input.GetKeyDown(KeyCode.C))
        {
            // The contrast slider's interactable state serves as the current mode. The assignment
            // sets the toggle and passes the new value on.
            if (GB_Contrast.IsInteractable())
                changeMode(GB_Mode.isOn = false);
            else
                changeMode(GB_Mode.isOn = true);
        }
    }

    /// <summary>
    /// Values below 1 step forward by one, and others round to an index, e.g. 2.6 selects 3. An
    /// index past the end wraps to 1, e.g. 8 plus one step becomes 1.
    /// </summary>
    public void changeCaseColor(float value)
    {
        if (value < 1)
            currentColor++;
        else
            currentColor = Mathf.RoundToInt(value);

        if (currentColor > caseColor.Length)
            currentColor = 1;

        GB_Camera.backgroundColor = caseColor[currentColor - 1];
        PlayerPrefs.SetInt("GB_caseColor", currentColor);
        GB_Color.text = "COLOR: " + currentColor + " / " + caseColor.Length;
    }

    /// <summary>
    /// Integer division, e.g. a 1920x1080 landscape screen gives 1080 / 179 = 6. A side shorter
    /// than the divisor gives 0, which changeZoom raises to 1.
    /// </summary>
    private void findZoom()
    {
        if (portrait)
            zoomMax = (Screen.width) / 162;
        else
            zoomMax = (Screen.height) / 179;
    }

    public void changeZoom(float zoom)
    {
        if (zoom > zoomMax)
            zoom = zoomMax;
        if (zoom < 1)
            zoom = 1;

        zoomCurrent = Mathf.RoundToInt(zoom);
        GB_Case.scaleFactor = zoomCurrent;
        PlayerPrefs.SetInt("GB_caseZoom", zoomCurrent);
        // Enlarges the controls as the case shrinks, e.g. zoomMax 6 at zoom 2 gives 1 + 0.5 * 4 =
        // 3, and at maximum zoom it is 1.
        float orthoScale = 1f + ((1f / zoomCurrent) * (zoomMax - zoomCurrent));
		GB_Controls.localScale = new Vector3(orthoScale, orthoScale, 1);
        // Fills the height left below the 179-unit case in controls units, e.g. height 1920 at
        // zoom 2 with scale 3 gives (1920 - 358) / 2 = 781, then 781 / 3 ≈ 260.
        int GB_ControlsHeight = Mathf.RoundToInt((Screen.height - 179 * zoomCurrent) / zoomCurrent / orthoScale);
        GB_Controls.sizeDelta = new Vector2(GB_Controls.sizeDelta.x, GB_ControlsHeight);
        // Matches the 160x144 screen times the zoom, moved down 17 units per zoom step.
        GB_Grid.sizeDelta = new Vector2(160 * zoomCurrent, 144 * zoomCurrent);
        GB_Grid.anchoredPosition = new Vector2(0, -17 * zoomCurrent);
        createGrid(zoomCurrent);
        GB_Zoom.transform.GetChild(0).GetComponent<Slider>().value = zoomCurrent;
        GB_Zoom.text = "ZOOM: " + zoomCurrent + "x";
    }

    private void createGrid(int scale)
    {
        // Builds one cell per screen pixel, with the bottom row and left column coloured and the
        // rest clear. At scale 3, five of the nine texels are coloured. At scale 1 the only texel
        // is clear, so no lines show.
        Texture2D texture = new Texture2D(scale, scale, TextureFormat.RGBA32, false);
        // The colour follows the mode toggle, so the grid must be rebuilt after the toggle
        // changes, which changeMode does at its end.
        Color pixelColor = GB_Mode.isOn ? new Color(0.84f, 0.91f, 0.58f) : Color.black;
        if (scale < 2)
            texture.SetPixel(0, 0, Color.clear);
        else
        {
            for (int x = 0; x < scale; x++)
                texture.SetPixel(x, 0, pixelColor);
            for (int y = 1; y < scale; y++)
            {
                texture.SetPixel(0, y, pixelColor);
                for (int x = 1; x < scale; x++)
                    texture.SetPixel(x, y, Color.clear);
            }
        }
        texture.Apply();
        // Each call makes a new sprite and texture, so the last grid's are freed.
        if (gridSprite != null)
        {
            Destroy(gridSprite.texture);
            Destroy(gridSprite);
        }
        gridSprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0f, 0f), 1f);
        GB_Grid.GetComponent<Image>().sprite = gridSprite;
    }

    /// <summary>
    /// True applies the filter material saved in Awake and enables contrast. False removes the
    /// material and resets contrast to the neutral 50. Both show a different set of border children
    /// and save the mode.
    /// </summary>
    public void changeMode(bool value)
    {
        GB_Grid.parent.gameObject.SetActive(true);
        if (value)
        {
            GB_Screen.material = GB_Filter;
            GB_Contrast.interactable = true;
            GB_Mode_Logo.GetChild(0).gameObject.SetActive(false);
            GB_Mode_Logo.GetChild(1).gameObject.SetActive(true);
			GB_Mode_Logo.GetChild(2).gameObject.SetActive(false);
            PlayerPrefs.SetInt("GB_mode", 1);
        }
        else
        {
            GB_Screen.material = null;
            GB_Contrast.interactable = false;
            GB_Contrast.value = 50;
            changeContrast(50);
            GB_Mode_Logo.GetChild(0).gameObject.SetActive(true);
            GB_Mode_Logo.GetChild(1).gameObject.SetActive(false);
			GB_Mode_Logo.GetChild(2).gameObject.SetActive(true);
            PlayerPrefs.SetInt("GB_mode", 0);
        }
        createGrid(zoomCurrent);
    }

    /// <summary>
    /// Below 50 the light overlay fades in, e.g. 0 gives alpha 1 and 49 gives about 0.0004. Above
    /// 50 the dark overlay does, e.g. 51 gives 0 and 100 gives about 1. At exactly 50 both are
    /// hidden.
    /// </summary>
    public void changeContrast(float value)
    {
        GB_Contrast.transform.parent.GetComponent<Text>().text = "CONTRAST: " + Mathf.RoundToInt(value);
        Color GB_ContrastLight = GB_Screen.transform.GetChild(0).GetComponent<Image>().color;
        Color GB_ContrastDark = GB_Screen.transform.GetChild(1).GetComponent<Image>().color;
        if (value <= 49)
        {
            GB_ContrastLight.a = -0.0204f * value + 1;
            GB_ContrastDark.a = 0;
        }
        else if (value >= 51)
        {
            GB_ContrastLight.a = 0;
            GB_ContrastDark.a = 0.0204f * value - 1.0408f;
        }
        else
        {
            GB_ContrastLight.a = 0;
            GB_ContrastDark.a = 0;
        }
        GB_Screen.transform.GetChild(0).GetComponent<Image>().color = GB_ContrastLight;
        GB_Screen.transform.GetChild(1).GetComponent<Image>().color = GB_ContrastDark;
    }

    /// <summary>
    /// The slider value is rounded to tens of ms, e.g. 4.6 saves 5 and shows 50ms.
    /// </summary>
    public void changeVibration(float value)
    {
        vibration = Mathf.RoundToInt(value);
        GB_Vibration.text = "VIBRATION: " + (vibration * 10) + "ms";
        PlayerPrefs.SetInt("GB_vibration", vibration);
    }

    public void settingsWindow(bool value)
    {
        GB_Settings.SetActive(value);
    }

    public void logIn()
    {
        // Sign-in completes asynchronously, and the callback only logs the outcome.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Login Sucess");
            }
            else
            {
                Debug.Log("Login failed");
            }
        });
    }

    public void addScore(long score, string leaderboardID)
    {
        // When no user is signed in, the score is dropped without a log.
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(score, leaderboardID, (bool success) =>
            {
                if (success)
                {
                    Debug.Log("Update Score Success");
                }
                else
                {
                    Debug.Log("Update Score Fail");
                }
            });
        }
    }

    /// <summary>
    /// When not signed in, this only starts sign-in, so the leaderboard needs a second call.
    /// </summary>
    public void showLeaderBoard()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            logIn();
        }
    }

    /// <summary>
    /// The cast needs Social.Active to be the Play Games platform, which Start sets by calling
    /// Activate.
    /// </summary>
    public void logOut()
    {
        ((PlayGamesPlatform)Social.Active).SignOut();
    }

    public void quitApp()
    {
        Application.Quit();
    }
}
