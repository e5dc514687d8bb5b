/*
 * Runs the train-ride game loop from one shared instance, `UL.manager`, which holds the game
 * state, the current sequence, the station number and the `locker` flag dictionary. `Update`
 * switches on `gameState`: the menu, the station-stop check that saves progress when a sequence
 * ends, free play, dialogue, and a pause state that either resumes or quits to the menu. While
 * `trainMoving` is true, the lights object scrolls past and each wrap-around jolts the camera. An
 * arrival runs as a coroutine chain: `requestStop` slides the station in, then either
 * `checkPassengers` leads to `inStop` and `leavingStop`, or the next chapter's memory is
 * requested. `play` chooses sound clips by index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using CnControls;
using UnityEngine.UI;

public class UL : MonoBehaviour {
	//Dependencies
	public Dictionary<string, int> locker;
	[HideInInspector]public int gameState;
	[HideInInspector]public int sequence;
	[HideInInspector]public bool talkLeft;
	[HideInInspector]public bool trainMoving;
	[HideInInspector]public bool approaching;
	/// <summary>
	/// This is formatted as a two-digit text key, so station 3 reads "Stop_03". `leavingStop`
	/// increments it.
	/// </summary>
	[HideInInspector]public int station;
	/// <summary>
	/// `inStop` keeps the train at the platform for as long as this is true.
	/// </summary>
	[HideInInspector]public bool organizingPassengers;
	private UL_LockerMemory lockerMemory;
	private AudioSource audioPlayer;

	//Objects
	public GameObject UL_Dialogue;
	public UL_Menu menu;
	public GameObject lights;
	public GameObject boreasCam;
	public RectTransform pic;
	public GameObject infoScreen;
	public GameObject stationModel;

	//Arrays
	public AudioClip[] wave;

	//Singleton
	public static UL manager = null;
	/// <summary>
	/// The first instance claims the singleton and later duplicates destroy themselves. `Destroy`
	/// is deferred, so a duplicate still runs the rest of `Awake`.
	/// </summary>
	void Awake () {
		if (manager == null) {
			manager = this;
		}
		else if (manager != this) {
			Destroy (gameObject);
		}
		//---
		lockerMemory = GetComponent<UL_LockerMemory> ();
		audioPlayer = GetComponent<AudioSource> ();
	}
	// Use this for initialization
	void Start () {
		gameState = 0;
		menu.gameObject.SetActive (true);
		menu.showMenu (0);
	}
	//--------------------------
	//UPDATE
	void Update () {
		//Gamestate
		switch (gameState) {
		case 0: //Gamestate: Menu
			break;
		case GameState.Exploring: //Station Stop
			switch (sequence) {
			case 1:
				// When a sequence ends, the player value is saved and the unlock level is raised
				// only if the key already exists with a lower value. State 99 matches no case, so
				// `Update` does nothing while the stop coroutine runs.
				if (locker["Seq1End"] == 1) {
					PlayerPrefs.SetInt ("UL_Player", locker ["Player"]);
					if (PlayerPrefs.HasKey ("UL_SeqUnlock") && PlayerPrefs.GetInt ("UL_SeqUnlock") < 2) {
						PlayerPrefs.SetInt ("UL_SeqUnlock", 2);	
					}
					gameState = 99;
					StartCoroutine (requestStop (false));
				} else {
					gameState = 10;
				}
				break;
			case 2:
				if (locker["Seq2End"] == 1) {
					PlayerPrefs.SetInt ("UL_Player", locker ["Player"]);
					if (PlayerPrefs.HasKey ("UL_SeqUnlock") && PlayerPrefs.GetInt ("UL_SeqUnlock") < 3) {
						PlayerPrefs.SetInt ("UL_SeqUnlock", 3);	
					}
					gameState = 99;
					StartCoroutine (requestStop(false));
				} else {
					gameState = 10;
				}
				break;
			case 3:
				// Sequence 3 ends without writing anything to `PlayerPrefs`.
				if (locker["Seq3End"] == 1) {
					gameState = 99;
					StartCoroutine (requestStop (false));
				} else {
					Debug.Log ("Gamestate: 10");
					gameState = 10;
				}
				break;
			}
			break;
		// Free play and dialogue share the pause check.
		case 10: //Default
		case GameState.Dialogue: //Dialogue
			if (CnInputManager.GetButtonDown("Select") || CnInputManager.GetButtonDown("Start")) {
				manager.play (2, false);
				menu.gameObject.SetActive (true);
				menu.showMenu (5); //Has help menu
				gameState = 30;
			}
			break;
		case 30: //Paused
			if (CnInputManager.GetButtonDown("A") || CnInputManager.GetButtonDown("Select") || CnInputManager.GetButtonDown("Start")) {
				manager.play (3, false);
				menu.showMenu (10); //No help
				menu.gameObject.SetActive (false);
				// Resuming returns to dialogue while the dialogue panel is still open, so the
				// input does not pass to movement.
				if (UL_Dialogue.activeSelf) {
					gameState = GameState.Dialogue;
				} else {
					gameState = 10;
				}
			} else if (CnInputManager.GetButtonDown ("B")) {
				// Quitting stops the scrolling and loads chapter 0 memory.
				manager.play (3, false);
				trainMoving = false;
				gameState = 0;
				requestMemory (0);
				menu.showMenu (2); //Go to menu
			}
			break;
		}
		if (trainMoving) {
			// The lights move at 40 units per second toward -z and `x` and `y` are forced to 0.
			// Going from 50 to below -50 takes about 2.5 s, so a shake fires each time it wraps.
			lights.transform.position = new Vector3 (0, 0, lights.transform.position.z - 40 * Time.deltaTime);
			if (lights.transform.position.z < -50) {
				lights.transform.position = new Vector3 (0, 0, 50);
				StartCoroutine (shakeCam());
			}
		}
	}
	//--------------------------
	IEnumerator shakeCam() {
		// The camera is restored by subtracting the same offset, while the picture is set back to
		// an absolute 51.
		boreasCam.transform.localPosition += Vector3.up * 0.01f;
		pic.anchoredPosition = new Vector2 (pic.anchoredPosition.x, 50);
		yield return new WaitForSeconds (0.1f);
		boreasCam.transform.localPosition -= Vector3.up * 0.01f;
		pic.anchoredPosition = new Vector2 (pic.anchoredPosition.x, 51);
		yield return null;
	}
	//--------------------------
	public void requestMemory(int chapter) {
		lockerMemory.fillMemory (chapter);
	}
	public void requestStopAlt(bool full) {
		StartCoroutine (requestStop (full));
	}
	public IEnumerator requestStop(bool full) {
		manager.play (6, false);
		approaching = true;
		infoScreen.transform.GetChild (1).GetComponent<Text> ().text = Book.read ("Arriving") + " " + Book.read ("Stop_" + station.ToString ("00"));
		stationModel.transform.position = new Vector3 (0, 0, 32);
		stationModel.SetActive (true);
		lights.SetActive (false);
		float timer = Time.time;
		float t = 0;
		// Clearing this stops the lights from scrolling during the stop.
		trainMoving = false;
		while (Time.time - timer < 2) {
			// This is an ease-out over 2 s. At 1 s, t = sin(π/4) ≈ 0.707, so the model sits at z ≈
			// 9.4. The loop can end just short of 0, and `inStop` snaps it to 0.
			t = (Time.time - timer) / 2f;
			t = Mathf.Sin (t * Mathf.PI * 0.5f);
			Debug.Log (t);
			stationModel.transform.position = new Vector3 (0, 0, Mathf.Lerp (32, 0, t));
			yield return null;
		}
		Debug.Log ("Brake");
		// Only a full stop goes on to `checkPassengers` and `inStop`. Otherwise this chain ends
		// once the next chapter's memory is requested.
		if (full) {
			checkPassengers ();
		} else {
			requestMemory (sequence + 1);
		}
		yield return null;
	}
	public IEnumerator inStop() {
		approaching = false;
		// The progress bar width is 8 + 6 × station, so station 2 gives 20.
		infoScreen.transform.GetChild (0).GetComponent<RectTransform> ().sizeDelta = new Vector2 (8 + 6 * station, 5);
		infoScreen.transform.GetChild (1).GetComponent<Text> ().text = Book.read ("Current") + " " + Book.read ("Stop_" + station.ToString ("00"));
		stationModel.transform.position = new Vector3 (0, 0, 0);
		stationModel.SetActive (true);
		lights.SetActive (false);
		trainMoving = false;
		if (organizingPassengers) {
			while (organizingPassengers) {
				yield return null;
			}
		} else {
			yield return new WaitForSeconds (1f);
		}
		StartCoroutine (leavingStop ());
	}
	public IEnumerator leavingStop() {
		// The station is incremented first, so the text names the coming stop.
		station++;
		infoScreen.transform.GetChild (1).GetComponent<Text> ().text = Book.read ("Next") + " " + Book.read ("Stop_" + station.ToString ("00"));
		stationModel.transform.position = new Vector3 (0, 0, 0);
		stationModel.SetActive (true);
		float timer = Time.time;
		float t = 0;
		while (Time.time - timer < 2) {
			t = (Time.time - timer) / 2f;
			// This is an ease-in (1 − cos): at 1 s the model is at z ≈ −9.4. After the loop the
			// station hides and the scrolling resumes.
			t = 1 - Mathf.Cos (t * Mathf.PI * 0.5f);
			stationModel.transform.position = new Vector3 (0, 0, Mathf.Lerp (0, -32, t));
			yield return null;
		}
		stationModel.SetActive (false);
		lights.SetActive (true);
		trainMoving = true;
	}
	private void checkPassengers() {
		Debug.Log ("Checking passengers");
		bool lastEvent = false;
		// Only sequence 3 has checks. Both can fire and start two `stopTheTrain` coroutines, and
		// either one suppresses `inStop`.
		switch (sequence) {
		case 3:
			if (!lockerMemory.npcs[6].isActiveAndEnabled && locker["O59_Active"] == 1) {
				StartCoroutine (lockerMemory.stopTheTrain (7));
				lastEvent = true;
			}
			if (lockerMemory.npcs[5].isActiveAndEnabled && locker["S2_Active"] == 0) {
				StartCoroutine (lockerMemory.stopTheTrain (8));
				lastEvent = true;
			}
			break;
		}
		if (!lastEvent) {
			StartCoroutine (inStop ());
		}
	}
	//--SOUNDZ--
	public void play(int clip, bool pitch) {
		// Clips above index 7 interrupt anything currently playing and keep the current pitch.
		// Lower indices play only when the current clip is under 0.3 s long or has stopped, with
		// an optional random pitch between 0.9 and 1.1.
		if (clip > 7) {
			audioPlayer.clip = wave[clip];
			audioPlayer.Play ();
		} else {
			if ((audioPlayer.clip.length < 0.3f) || !(audioPlayer.isPlaying)) {
				audioPlayer.clip = wave [clip];
				audioPlayer.pitch = pitch ? UnityEngine.Random.Range (0.9f, 1.1f) : 1;
				audioPlayer.Play ();
			}
		}
	}
	public void audioStop() {
		audioPlayer.Stop ();
	}
}
