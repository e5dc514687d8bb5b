/*
 * Runs a handheld-style menu whose current screen is stored in GB.manager.welcome: 0 welcome, 1
 * manual, 2 game list, 3 game info. Start shows the stored screen and clones the gameItem label
 * once per extra game. Update reads CnControls input each frame to move the pointer, swap screens
 * or load a game. switchScreen sets the header, button hints and visible panel.
 */
using UnityEngine;
using UnityEngine.UI;
using CnControls;
using UnityEngine.SceneManagement;

public class GB_Menu : MonoBehaviour {

	public RectTransform pointerImg;
	public Text header, A_Function, B_Function;
	public GameObject welcomeMSG, gameSelector, manual, info;

	int pointer;

	public Text gameItem;
	[Header("GAME LIST")]
	public Games[] games;

	// Use this for initialization
	void Start () {
		switchScreen(GB.manager.welcome);
		// The template label itself becomes entry 0, so games must not be empty.
		gameItem.text = games [0].name.ToUpper();
		for(int i = 1; i < games.Length; i++){
			var t = Instantiate(gameItem, gameItem.transform.parent.transform);
			// Labels sit 9 units apart, matching the pointer step in pointerMove.
			t.GetComponent<RectTransform>().anchoredPosition = new Vector3 (0f, -9 * i, 0f);
			t.GetComponent<Text> ().text = games [i].name.ToUpper ();
		}
	}
	
	// Update is called once per frame
	void Update () {

		// Up moves the pointer toward index 0, and only on the list screen while GB.manager.axis_V
		// is false.
		if(CnInputManager.GetAxis("Vertical") > 0 && !GB.manager.axis_V && GB.manager.welcome == 2){
			pointerMove (-1);
		}
		if(CnInputManager.GetAxis("Vertical") < 0 && !GB.manager.axis_V && GB.manager.welcome == 2){			
			pointerMove (1);
		}
		if(CnInputManager.GetButtonDown("A")){
			if (GB.manager.welcome >= 2) {
				// Scene build index is list index plus one, so games[0] loads scene 1; A also
				// loads from the info screen, since 3 >= 2.
				SceneManager.LoadScene(pointer+1);
			} else {
				switchScreen (2);
			}
		}
		if(CnInputManager.GetButtonDown("B")){
			switch (GB.manager.welcome) {
			case 0:
				switchScreen (1);
				break;
			case 1:
				switchScreen (0);
				break;
			case 2:
				switchScreen (3);
				break;
			case 3:
				switchScreen (2);
				break;
			}
		}
	}

	void pointerMove(int direction){
		pointer += direction;
		// Wraps at both ends: with 3 games, -1 becomes 2 and 3 becomes 0.
		if (pointer < 0) {
			pointer = games.Length - 1;
		}
		if (pointer >= games.Length) {
			pointer = 0;
		}
		pointerImg.anchoredPosition = new Vector2 (4f, -4 + -9 * pointer);

	}

	void switchScreen(int screen){
		GB.manager.welcome = screen;
		switch (screen) {
		case 0:
			header.text = "JUSTICEBEAR NEWS:";
			B_Function.text = "B: MANUAL";
			A_Function.text = "A: NEXT";
			welcomeMSG.SetActive (true);
			gameSelector.SetActive (false);
			manual.SetActive (false);
			info.SetActive (false);
			break;
		case 1:
			header.text = "MANUAL:";
			B_Function.text = "B: BACK";
			A_Function.text = "A: NEXT";
			welcomeMSG.SetActive (false);
			gameSelector.SetActive (false);
			manual.SetActive (true);
			info.SetActive (false);
			break;
		// Handles screen 2 and any unlisted value; case 3 still matches even though it comes after
		// default.
		default:
			header.text = "CHOOSE GAME:";
			B_Function.text = "B: INFO";
			A_Function.text = "A: PLAY";
			welcomeMSG.SetActive (false);
			gameSelector.SetActive (true);
			manual.SetActive (false);
			info.SetActive (false);
			break;
		case 3:
			header.text = games [pointer].name.ToUpper();
			B_Function.text = "B: BACK";
			A_Function.text = "A: PLAY";
			info.GetComponent<Text> ().text = games [pointer].description;
			welcomeMSG.SetActive (false);
			gameSelector.SetActive (false);
			manual.SetActive (false);
			info.SetActive (true);
			break;
		}
	}

}
