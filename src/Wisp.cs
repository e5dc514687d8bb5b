/*
 * Runs a ball-splitting arcade game as a state machine on gameState. The states are: 0 waits on
 * the title for any button, -1 ignores input while a coroutine runs, 1 boots a round, 2 plays it,
 * 3 waits on the game-over screen, and 4 shows the leaderboard. Balls are pooled at startup under
 * ballDepot and moved under ballLayer while in play; Wisp_ball moves them back when they split,
 * and cleanScene does so at the end of a round. ballCount is indexed large, medium, small, while
 * ballDepot is indexed small, medium, large. During play, wispManager spawns balls, wallPusher
 * closes the walls in, and freeze holds every ball still after a freezer ball pops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CnControls;

public class Wisp : MonoBehaviour {
	public GameObject[] ballsOrig;
	[HideInInspector]
	public int gameState = 0;
	[HideInInspector]
	public int[] ballCount = new int[3];
	[HideInInspector]
	public int lives = 3;
	[HideInInspector]
	public int score = 0;
	public GameObject[] ballDepot;
	public GameObject ballLayer;
	public GameObject dusk;

	public BoxCollider2D[] walls;
	private float startTime;
	private float totalTime;
	public Text timerText;
	public Text levelText;
	public Text scoreText;
	public GameObject title;
	public GameObject intro;
	public GameObject scoreScreen;
	public GameObject gameOver;
	public GameObject pause;
	public Text pressButton;

	public AudioClip[] sfx;
	private AudioSource camAudio;
	private AudioSource audioManager;

	[HideInInspector]
	public bool freezerActive;
	[HideInInspector]
	public bool arrowerActive;
	[HideInInspector]
	public bool frozen;
	[HideInInspector]
	public bool stickyChain;
	private bool isLoading;
	private int showingLeaderboard;
	private ScoreScreen scoreScript;

	// Boots program
	void Start () {
		title.SetActive (true);
		camAudio = GetComponent<AudioSource> ();
		audioManager = transform.GetChild (0).GetComponent<AudioSource>();
		scoreScript = scoreScreen.GetComponent<ScoreScreen> ();

		// Fills the pools with 16 clones under ballDepot[0], 8 under ballDepot[1] and 4 under
		// ballDepot[2]. Each clone gets the depots, the layer and this controller, because balls
		// reparent themselves and update score and counts when they split.
		for (int i = 0; i < 16; i++) {
			GameObject wispBall = Instantiate (ballsOrig [0]);
			wispBall.GetComponent<Wisp_ball> ().ballDepot = ballDepot;
			wispBall.GetComponent<Wisp_ball> ().ballLayer = ballLayer;
			wispBall.GetComponent<Wisp_ball> ().wisp = this;
			wispBall.transform.parent = ballDepot [0].transform;
		}
		for (int i = 0; i < 8; i++) {
			GameObject wispBall = Instantiate (ballsOrig [1]);
			wispBall.GetComponent<Wisp_ball> ().ballDepot = ballDepot;
			wispBall.GetComponent<Wisp_ball> ().ballLayer = ballLayer;
			wispBall.GetComponent<Wisp_ball> ().wisp = this;
			wispBall.transform.parent = ballDepot [1].transform;
		}
		for (int i = 0; i < 4; i++) {
			GameObject wispBall = Instantiate (ballsOrig [2]);
			wispBall.GetComponent<Wisp_ball> ().ballDepot = ballDepot;
			wispBall.GetComponent<Wisp_ball> ().ballLayer = ballLayer;
			wispBall.GetComponent<Wisp_ball> ().wisp = this;
			wispBall.transform.parent = ballDepot [2].transform;
		}
	}

	void Update () {
		switch (gameState) {
		case 0:
			// BlinkStart sets gameState to -1 at once, so a held button starts only one blink
			// sequence.
			if (CnInputManager.GetButtonDown ("A") || CnInputManager.GetButtonDown ("B") || CnInputManager.GetButtonDown ("Start") || CnInputManager.GetButtonDown ("Select")) {
				StartCoroutine (BlinkStart ());
			}
			break;
		case 1:
			boot ();
			break;
		case 2:
			totalTime = Time.time - startTime;
			// Minutes and seconds since boot; for example, 125 seconds gives "2:05". Time.time
			// stops advancing while pauseGame holds timeScale at 0, so the clock halts as well.
			timerText.text = Mathf.Floor (totalTime / 60).ToString ("0") + ":" + Mathf.Floor (totalTime % 60).ToString ("00");
			// The fully transparent dot in the rich text acts as an invisible spacer; the score is
			// zero-padded to five digits.
			scoreText.text = "SCORE:<color=\"#00000000\">.</color>" + score.ToString ("00000");
			levelText.text = "LIVES:<color=\"#00000000\">.</color>" + lives;
			if (CnInputManager.GetButtonDown ("Start") || CnInputManager.GetButtonDown ("Select")) {
				pauseGame ();
			}
			break;
		case 3:
			if (CnInputManager.GetButtonDown ("A") || CnInputManager.GetButtonDown ("B") || CnInputManager.GetButtonDown ("Start") || CnInputManager.GetButtonDown ("Select")) {
				cleanScene ();
			}
			break;
		case 4:
			if (CnInputManager.GetButtonDown ("A")) {
				scoreScreen.SetActive(false);
				resetScene ();
			}
			if (CnInputManager.GetButtonDown ("B")) {
				scoreScreen.SetActive(false);
				title.SetActive(true);
				gameState = 0;
			}
			// Horizontal input steps through leaderboards 0 to 11, wrapping from 0 to 11 and from
			// 11 to 0, and loads the chosen one.
			if(CnInputManager.GetAxis("Horizontal") < 0 && !GB.manager.axis_H && !isLoading) {
				showingLeaderboard--;
				if(showingLeaderboard < 0) {
					showingLeaderboard = 11;
				}
				scoreScript.getLeaderboard(showingLeaderboard);
			}
			if(CnInputManager.GetAxis("Horizontal") > 0 && !GB.manager.axis_H && !isLoading) {
				showingLeaderboard++;
				if(showingLeaderboard > 11) {
					showingLeaderboard = 0;
				}
				scoreScript.getLeaderboard(showingLeaderboard);
			}
			break;
		}
	}

	void boot () {
		// Two large balls enter at fixed x positions of -40 and 40, and each genWisp call adds one
		// to ballCount[0]. startTime is set here, so the timer counts from this frame.
		StartCoroutine (genWisp (-40));
		StartCoroutine (genWisp (40));
		startTime = Time.time;
		gameState = 2;
		StartCoroutine (wallPusher ());
		StartCoroutine (wispManager ());
	}

	// Animation on title
	IEnumerator BlinkStart () {
		// Setting -1 stops Update from reading title input while the start sound plays and the
		// prompt blinks three times, about 0.9 seconds in all.
		gameState = -1;
		camAudio.clip = sfx[1];
		camAudio.loop = false;
		camAudio.Play ();
		for (int i = 0; i < 3; i++) {
			pressButton.color = new Color32(192, 192, 192, 255);
			yield return new WaitForSeconds (.15f);
			pressButton.color = Color.black;
			yield return new WaitForSeconds (.15f);
		}
		pressButton.color = new Color32(192, 192, 192, 255);
		resetScene ();
	}

	// Cleans the scene to reset game
	void cleanScene () {
		// deFreezeOver runs before pooling, so returned balls carry only the rotation constraint
		// and their restored velocity rather than a frozen state.
		gameState = 4;
		scoreScreen.SetActive (true);
		scoreScript.getLeaderboard (showingLeaderboard);
		gameOver.SetActive (false);
		camAudio.Stop ();
		deFreezeOver ();
		// Each pass deactivates child 0 and reparents it to the depot matching its clone name,
		// which shrinks ballLayer by one; every child must carry one of these three names for the
		// loop to finish.
		while(ballLayer.transform.childCount > 0) {
			ballLayer.transform.GetChild (0).gameObject.SetActive (false);
			switch(ballLayer.transform.GetChild (0).gameObject.name) {
			case("Ball_L(Clone)"):
				ballLayer.transform.GetChild (0).transform.parent = ballDepot[2].transform;
				break;
			case("Ball_M(Clone)"):
				ballLayer.transform.GetChild (0).transform.parent = ballDepot[1].transform;
				break;
			case("Ball_S(Clone)"):
				ballLayer.transform.GetChild (0).transform.parent = ballDepot[0].transform;
				break;
			}
		}
	}

	// Resets game for new play
	void resetScene () {
		// Resets variables
		timerText.text = "00:00";
		scoreText.text = "SCORE:<color=\"#00000000\">.</color>00000";
		levelText.text = "LIVES:<color=\"#00000000\">.</color>3";
		lives = 3;
		score = 0;
		startTime = 0;
		showingLeaderboard = 0;
		// Counts restart at zero; boot adds the first two large balls once state 1 is reached.
		ballCount = new int[3];
		freezerActive = false;
		arrowerActive = false;
		frozen = false;
		stickyChain = false;
		dusk.GetComponent<Wisp_controller> ().chain.SetActive (false);
		// Must be cleared, because wispManager will not spawn while it is set and screenShake
		// loops on it; gameOverWait can stop wallPusher mid-push with the flag still true.
		wallMoving = false;
		// Moves wall to starting position
		walls[0].transform.position = new Vector2(-114, 64);
		walls[1].transform.position = new Vector2(114, 64);
		walls[2].transform.position = new Vector2(0, 163);
		dusk.transform.position = Vector2.zero;
		// Turn on dusk
		dusk.GetComponent<BoxCollider2D>().enabled = true;

		title.SetActive (false);
		// Restart music
		camAudio.clip = sfx[0];
		camAudio.loop = true;
		camAudio.Play ();
		// Start the game
		gameState = 1;
	}

	// Game has finished and it pushes back wall then goes to reset options
	public IEnumerator gameOverWait () {
		// Stops every coroutine on this controller, including wallPusher, wispManager, freeze and
		// the shakes, then pauses every live ball so the field stays still.
		StopAllCoroutines ();
		audioManager.Stop ();
		freezeOver ();
		scoreScript.loadScores (score);
		gameOver.SetActive (true);
		// Input is ignored for one second; state 3 then lets any button open the score screen.
		gameState = -1;
		yield return new WaitForSeconds (1f);
		gameState = 3;
	}

	public void teleFreeze() {
		StartCoroutine (freeze ());
	}

	// Freezer's ability handled
	IEnumerator freeze () {
		// Pauses all balls and holds them for 2.5 seconds, then flashes them three times at 0.25
		// seconds and five times at 0.1 seconds, about 5 seconds in all before they resume. Each
		// stage ends early once no balls remain.
		float freezeTimer = Time.time;
		freezeOver ();

		// Wait until duration is over, will expire early if there are no wisps active
		while (Time.time - freezeTimer < 2.5f) {
			if (ballCount[0] + ballCount[1] + ballCount[2] == 0) {
				break;
			}
			yield return null;
		}
		// Flashing animation of the wisp balls
		for (int i = 0; i < 3; i++) {
			if (ballCount[0] + ballCount[1] + ballCount[2] == 0) {
				break;
			}
			foreach (Transform w in ballLayer.transform) {
				w.GetComponent<SpriteRenderer> ().color = new Color32 (255, 255, 255, 49);
			}
			if (ballCount[0] + ballCount[1] + ballCount[2] == 0) {
				break;
			}
			yield return new WaitForSeconds(.25f);
			foreach (Transform w in ballLayer.transform) {
				w.GetComponent<SpriteRenderer> ().color = new Color32 (255, 255, 255, 255);
			}
			yield return new WaitForSeconds (.25f);
		}
		// Rapid flashing to end ability
		for (int i = 0; i < 5; i++) {
			if (ballCount[0] + ballCount[1] + ballCount[2] == 0) {
				break;
			}
			foreach (Transform w in ballLayer.transform) {
				w.GetComponent<SpriteRenderer> ().color = new Color32 (255, 255, 255, 49);
			}
			yield return new WaitForSeconds (.1f);
			if (ballCount[0] + ballCount[1] + ballCount[2] == 0) {
				break;
			}
			foreach (Transform w in ballLayer.transform) {
				w.GetComponent<SpriteRenderer> ().color = new Color32 (255, 255, 255, 255);
			}
			yield return new WaitForSeconds (.1f);
		}
		deFreezeOver ();
	}

	void freezeOver () {
		frozen = true;
		foreach(Transform w in ballLayer.transform) {
			w.GetComponent<Wisp_ball> ().pause (true);
		}
	}

	void deFreezeOver () {
		foreach (Transform w in ballLayer.transform) {
			w.GetComponent<Wisp_ball> ().pause (false);
		}
		frozen = false;
	}

	// Handles generation of wisp balls every 5 seconds
	IEnumerator wispManager () {
		// Waits up to 5 seconds, cutting the wait short when the field is empty, then spawns one
		// large ball at a random x. It spawns only if no wall is moving, the balls are not frozen
		// and the caps hold: under 6 balls in all, no large ball, under 2 medium and under 4
		// small.
		float wait = 0f;

		// Ends once game is over
		while(gameState == 2) {
			wait = Time.time;
			while (Time.time - wait < 5f) {
				if (ballCount[0] + ballCount[1] + ballCount[2] == 0) {
					break;
				}
				yield return null;
			}
			// For example, while one large ball remains ballCount[0] is 1, so nothing spawns until
			// that ball has split.
			if (!wallMoving && !frozen && ballCount[0] + ballCount[1] + ballCount[2] < 6 && ballCount[0] < 1 && ballCount[1] < 2 && ballCount[2] < 4) {
				StartCoroutine (genWisp (100));
			}
			yield return null;
		}
	}

	// Generates a wisp ball
	IEnumerator genWisp(int origX) {
		// The ball always comes from ballDepot[2], the large pool, so it is counted as large at
		// once, before its entry animation.
		ballCount[0]++;
		int origXmin = origX;
		int origXmax = origX;
		// An origX above 80 means a random spawn between a point 8 units inside the left wall's
		// inner face and one 8 units inside the right wall's. Random.Range with an int maximum
		// excludes that maximum, hence the +1, and spawns follow the walls as they close in.
		if (origX > 80) {
			origXmin = Mathf.FloorToInt (walls [0].transform.position.x + walls [0].size.x / 2 + 8);
			origXmax = Mathf.FloorToInt (walls [1].transform.position.x - walls [1].size.x / 2 - 8);
		}
		// The ball starts 4 units below the top wall's lower face, with physics off and fully
		// transparent.
		int origY = Mathf.FloorToInt (walls[2].transform.position.y - walls[2].size.y / 2 + 4);
		GameObject tmpBall = ballDepot [2].transform.GetChild (0).gameObject;
		tmpBall.transform.position = new Vector2 (Random.Range (origXmin, origXmax + 1), origY);
		tmpBall.transform.parent = ballLayer.transform;
		tmpBall.SetActive (true);
		tmpBall.GetComponent<Rigidbody2D> ().simulated = false;
		tmpBall.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 0);
		// Drifts down 13 units at 12 units per second, about 1.1 seconds, with alpha equal to the
		// distance moved over 16. Alpha reaches about 0.81 before the ball is set fully opaque
		// with physics on.
		while (tmpBall.transform.position.y > origY - 13) {
			tmpBall.transform.position -= new Vector3 (0, Time.deltaTime * 12, 0);
			float alpha = Mathf.Abs (tmpBall.transform.position.y - origY) / 16;
			tmpBall.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, Mathf.Clamp01 (alpha));
			yield return null;
		}
		tmpBall.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 1);
		tmpBall.GetComponent<Rigidbody2D> ().simulated = true;
		yield return null;
	}

	/// <summary>
	/// Set by wallPusher for the length of a push; screenShake, wispManager and resetScene read it.
	/// </summary>
	bool wallMoving;
	// Handles screen shake when called upon
	IEnumerator screenShake() {
		// Moves this object between y 54 and 55 every 0.05 seconds; the flag is checked only after
		// a full cycle, so the shake always ends at 55.
		while (wallMoving) {
			transform.position = new Vector3 (0, 54, -10);
			yield return new WaitForSeconds (.05f);
			transform.position = new Vector3 (0, 55, -10);
			yield return new WaitForSeconds (.05f);
		}
	}

	public void shotMiniScreenShake () {
		StartCoroutine (miniScreenShake ());
	}

	IEnumerator miniScreenShake() {
		transform.position = new Vector3 (0, 54, -10);
		yield return new WaitForSeconds (.05f);
		transform.position = new Vector3 (0, 55, -10);
	}

	// Handles wall pushing every 10 seconds with a 2 second delay when starting
	IEnumerator wallPusher () {
		// After the first 2 seconds, a push starts every 8 seconds plus the length of the previous
		// push.
		yield return new WaitForSeconds (2f);

		while (gameState == 2) {
			yield return new WaitForSeconds (8f);
			Vector3 dest = Vector3.zero;
			// Gets targets for wall push
			int upRange = Mathf.FloorToInt ((walls[2].transform.position.y - 103) / 5) * 2;
			int leftRange = Mathf.FloorToInt (Mathf.Abs (walls[0].transform.position.x + 74) / 5);
			int rightRange = Mathf.FloorToInt (Mathf.Abs (walls[1].transform.position.x - 74) / 5);

			if (upRange + leftRange + rightRange > 0) {
				int randomResult = Random.Range (0, upRange + leftRange + rightRange);
				int side = -1;
				if (randomResult < upRange) {
					side = 2;
				} else if (randomResult < upRange + leftRange) {
					side = 0;
				} else if (randomResult < upRange + leftRange + rightRange) {
					side = 1;
				}
				wallMoving = true;
				StartCoroutine (screenShake ());
				// Gets target to move to
				BoxCollider2D wall = walls [side];
				Vector3 orig = walls [side].transform.position;
				switch (side) {
				case(0):
					dest = new Vector3 (walls [0].transform.position.x + 5, 64, 0);
					break;
				case(1):
					dest = new Vector3 (walls [1].transform.position.x - 5, 64, 0);
					break;
				case(2):
					dest = new Vector3 (0, walls [2].transform.position.y - 5, 0);
					break;
				}
				// Moves wall by 5 until it is hit
				float step = 0.2f;
				// Plays sound
				audioManager.loop = true;
				audioManager.clip = sfx [2];
				audioManager.Play ();
				while (wall.transform.position != dest) {
					wall.transform.position = Vector3.Lerp (orig, dest, step);
					step += 0.2f;
					yield return new WaitForSeconds (.4f);
				}
				audioManager.Stop ();
				wallMoving = false;
			}
		}
		yield return null;
	}

	void pauseGame() {
		// Toggles between stopped and normal time. Update still runs at timeScale 0, so Start or
		// Select can unpause, while the WaitForSeconds delays in coroutines hold.
		if (Time.timeScale == 0) {
			Time.timeScale = 1;
			pause.SetActive (false);
		} else {
			Time.timeScale = 0;
			pause.SetActive (true);
		}
	}
}
