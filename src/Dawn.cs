/*
 * Runs the game as a state machine in Update: title, a blinking start, an intro with the plane
 * flying over, the running game, a game-over pause and a score screen with twelve leaderboards.
 * While the game runs, this object moves right at gameSpeed, the parallax layers and the plane
 * follow it, and the HUD shows distance and time. Ground comes from a pool: Start fills collected
 * with 25 tile copies, setTile moves the first pooled tile to the right end of groundLayer, and
 * tiles that fall 88 units behind go back to the pool. spawnTile alternates runs of ground and
 * gaps, changeHeight sets each run's height, and setTile may also place the POW or send the plane
 * on a bombing run. Dawn_controller starts the game-over sequence through gameOverWait.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using CnControls;

public class Dawn : MonoBehaviour {

	public GameObject ground;
	public GameObject groundLayer;
	public GameObject collected;
	public GameObject bkgLayer;
	public GameObject starsLayer;
	public GameObject moon;
	public GameObject gameLayer;
	public GameObject sky;
	public GameObject fire;
	public GameObject pow;
	public Dawn_controller bear;
	public GameObject plane;
	public Dawn_bomb bomb;
	public GameObject title;
	public GameObject intro;
	public GameObject scoreScreen;
	public GameObject gameOver;
	public GameObject pause;
	/// <summary>
	/// Index 0 is the double-jump POW sprite and index 1 the health POW sprite; setTile picks
	/// between them.
	/// </summary>
	public Sprite[] pows;
	/// <summary>
	/// Index 0 loops as music from resetScene, and index 1 plays once in BlinkStart.
	/// </summary>
	public AudioClip[] sfx;
	public Text hud;
	public Text pressButton;

	private AudioSource camAudio;
	private ScoreScreen scoreScript;
	public int gameState;
	private float totalTime;
	private float startTime;
	public float gameSpeed = 5f;
	/// <summary>
	/// X below which ground, POW and Fire are recycled; Update sets it to camera x minus 88 each
	/// frame.
	/// </summary>
	private float outOfBounds = -100f;
	private float distance;
	/// <summary>
	/// Height step of the current ground run, 0 to 3; a tile's local y is -24 + 8 × heightLvl, so
	/// it ranges from -24 to 0.
	/// </summary>
	private int heightLvl = 3;
	/// <summary>
	/// Local x of the newest tile; each new tile goes 16 to the right, so the first one after a
	/// reset lands at -56.
	/// </summary>
	private int lastTileX = -72;
	/// <summary>
	/// 1 if the newest tile was ground and 0 if it was a gap; the plane is only launched after
	/// ground.
	/// </summary>
	private int lastTileType = 1;
	private bool isLoading;
	private int showingLeaderboard;
	/// <summary>
	/// Tiles left in the current gap run and ground run; spawnTile spends one of them and refills
	/// the other when it reaches zero.
	/// </summary>
	private int countBlank;
	private int countGround;
	/// <summary>
	/// Local x given to the next background segment moved ahead; it starts at the third segment's
	/// 320.
	/// </summary>
	private int bkgPos;
	private int starPos;


	// Use this for initialization
	void Start () {

		//Show title.
		title.SetActive (true);
		scoreScript = scoreScreen.GetComponent<ScoreScreen>();

		//Pick Ground and fill the collected list.
		for (int i = 0; i < 25; i++) {
			GameObject newTile = Instantiate(ground);
			newTile.transform.parent = collected.transform;
		}
		// The pool is parked at y 300, off screen. The tiles were parented first, so they move
		// with it, and returned tiles are later put at this same spot.
		collected.transform.position = new Vector2(0f, 300f);
		camAudio = GetComponent<AudioSource>();
	}

	// Update is called once per frame
	void Update () {
		/*
		gameState:	-1 = BlinkStart or GameOver
					 0 = Title
					 1 = Intro
					 2 = Game on
					 3 = Busy (cleanScene)
					 4 = ScoreScreen
		*/
		switch (gameState) {
			case 0:
				// BlinkStart sets gameState to -1 before its first yield, so this case can't start
				// it twice.
				if (CnInputManager.GetButtonDown("A") || CnInputManager.GetButtonDown("B") || CnInputManager.GetButtonDown("Start") || CnInputManager.GetButtonDown("Select")) {
					StartCoroutine (BlinkStart ());
				}
			break;
			case 1:
				//Intro, waiting for the player to stat the game.
				if (CnInputManager.GetButtonDown("A") || CnInputManager.GetButtonDown("B")) {
					intro.SetActive (false);
					bear.GetComponent<Animator>().SetBool ("Running", true);
					gameState = 2;
					startTime = Time.time;
				}
				// The plane drifts right at 50 units per second and bobs 5 units around y 36.
				plane.transform.localPosition = new Vector3(plane.transform.localPosition.x + 50f * Time.deltaTime, 36f + Mathf.Sin(Time.time * 2f) * 5f, 100f);
			break;
			case 2:
				//Pause game.
				if (CnInputManager.GetButtonDown("Start")  || CnInputManager.GetButtonDown("Select")) {
					// A timeScale of 0 also freezes Time.time and Time.deltaTime, so the clock and
					// all movement below stop while paused.
					if (Time.timeScale == 0f) {
						Time.timeScale = 1f;
						pause.SetActive (false);
					} else {
						Time.timeScale = 0f;
						pause.SetActive (true);
					}
				}
				//Game on.
				totalTime = (Time.time - startTime);
				// Camera x × 0.0143, floored, is shown in hundredths of a kilometre. For example,
				// x 10000 gives 143, shown as 1.43 KM, and totalTime 75 shows as 1:15.
				distance = Mathf.Floor(transform.position.x * 0.0143f);
				hud.text = Mathf.FloorToInt(distance/100f) + "." + Mathf.Floor(distance % 100f).ToString("00") + " KM\n" + Mathf.Floor(totalTime/60f).ToString("0") + ":" + Mathf.Floor(totalTime%60f).ToString("00") + "   <color=#00000000>.</color>";
				//Move sky up
				sky.transform.localPosition = new Vector3(-81f, Mathf.Clamp(0.725f * totalTime - 110f, -110f, -23f), 150f);
				//Move camera
				transform.position = new Vector3(transform.position.x + gameSpeed * Time.deltaTime, 0, 0);
				//Move background layers
				bkgLayer.transform.position = new Vector3 (bkgLayer.transform.position.x + (gameSpeed / 2) * Time.deltaTime, -72f, 100f);
				// Stars move at gameSpeed/1.01, almost with the camera, and the background at half
				// speed, while the moon creeps left and down. This gives parallax.
				starsLayer.transform.position = new Vector3 (starsLayer.transform.position.x + (gameSpeed / 1.01f) * Time.deltaTime, -15f, 140f);
				moon.transform.localPosition = new Vector3 (moon.transform.localPosition.x - gameSpeed * 0.02f * Time.deltaTime, moon.transform.localPosition.y - gameSpeed * 0.005f * Time.deltaTime, 125f);
				//Move plane
				plane.transform.localPosition = new Vector3(plane.transform.localPosition.x + 50f * Time.deltaTime, 36f + Mathf.Sin(Time.time * 2f) * 5f, 100f);
				//If plane is out of screen, disable it.
				if (plane.transform.localPosition.x > 272) {
					// Clearing the target makes a still-falling bomb switch itself off and lets
					// setTile launch the plane again.
					bomb.target = null;
					plane.SetActive(false);
				}
				//If the plane has a target and is close enough to it, drop the bomb.
				if (bomb.target != null && !bomb.gameObject.activeSelf) {
					// A lower target tile is bombed earlier: level 0 (y -24) once the plane passes
					// x 55, level 1 at 58, level 2 at 61 and level 3 (y 0) at 64.
					if ((bomb.target.localPosition.y <= -24f && plane.transform.localPosition.x > 55f) || (bomb.target.localPosition.y <= -16f && plane.transform.localPosition.x > 58f) || (bomb.target.localPosition.y <= -8f && plane.transform.localPosition.x > 61f) || (bomb.target.localPosition.y <= 0f && plane.transform.localPosition.x > 64f)) {
						bomb.transform.localPosition = new Vector3 (plane.transform.localPosition.x, 36f, 100f);
						bomb.gameObject.SetActive (true);
					}
				}

				//Cleaning ground and game stuff when they are far away.
				outOfBounds = (transform.position.x - 88f);
				// Gap tiles are inactive copies of ground, so they are returned to the pool by the
				// same name check.
				foreach(Transform child in groundLayer.transform) {
					if(child.position.x < outOfBounds){
						switch(child.gameObject.name){
							case "Ground(Clone)":
								child.gameObject.transform.position = collected.transform.position;
								child.gameObject.transform.parent = collected.transform;
							break;
						}
					}
				}
				foreach(Transform child in gameLayer.transform) {
					if(child.position.x < outOfBounds){
						switch(child.gameObject.name){
							case "POW":
							case "Fire":
								// POW and Fire are single reused objects, so they are pushed 1000
								// units ahead rather than removed.
								child.transform.position = new Vector3(child.transform.position.x+1000f, 100f, 100f);
							break;
						}
					}
				}
				//Call for a new ground.
				if (groundLayer.transform.childCount < 24) {
					// With 25 pooled tiles, the 24-tile cap leaves at least one in the pool for
					// setTile.
					spawnTile();
				}
				//Background loop
				foreach(Transform child in bkgLayer.transform) {
					// Segments spaced 160 apart jump to bkgPos once 240 behind the camera, so they
					// leapfrog endlessly; the stars do the same with a 161 step and a 237
					// threshold.
					if(child.position.x < (transform.position.x - 240f)){
						bkgPos += 160;
						child.localPosition =  new Vector3(bkgPos, 0f, 100f);
					}
				}
				foreach(Transform child in starsLayer.transform) {
					if(child.position.x < (transform.position.x - 237f)){
						starPos += 161;
						child.localPosition = new Vector3(starPos, 0f, 0f);
					}
				}
			break;
			case 3:
				//Waiting for input to go to the score screen.
				if (CnInputManager.GetButtonDown("A") || CnInputManager.GetButtonDown("B") || CnInputManager.GetButtonDown("Start") || CnInputManager.GetButtonDown("Select")) {
					cleanScene();
				}		
			break;
			case 4:
				//Score screen.
				if (CnInputManager.GetButtonDown("A")) {
					scoreScreen.SetActive (false);
					resetScene();
				}
				if (CnInputManager.GetButtonDown("B")) {
					scoreScreen.SetActive (false);
					title.SetActive (true);
					gameState = 0;

				}
				//Changing leaderboard (around the world)
				if (CnInputManager.GetAxis("Horizontal") < 0f  && GB.manager.axis_H == false && !isLoading) {
					showingLeaderboard--;
					if(showingLeaderboard < 0) showingLeaderboard = 11;
					scoreScript.getLeaderboard(showingLeaderboard);
				}
				if (CnInputManager.GetAxis("Horizontal")>0f  && GB.manager.axis_H == false && !isLoading) {
					showingLeaderboard++;
					if(showingLeaderboard > 11) showingLeaderboard = 0;
					scoreScript.getLeaderboard(showingLeaderboard);
				}
			break;		
		}
		
	}

	/// <summary>
	/// Plays the start sound and flashes the prompt three times, 0.3 s per cycle, while state -1
	/// ignores input. It then builds the scene.
	/// </summary>
	IEnumerator BlinkStart(){
		gameState = -1;
		camAudio.clip = sfx [1];
		camAudio.loop = false;
		camAudio.Play ();
		for (int i=0; i<3; i++) {
			pressButton.color = new Color32(192, 192, 192, 255);
			yield return new WaitForSeconds(0.15f);
			pressButton.color = Color.black;
			yield return new WaitForSeconds(0.15f);
		}
		resetScene ();
	}

	/// <summary>
	/// Moves to the score screen (state 4), hiding the player and plane. Every tile in groundLayer,
	/// gap or not, returns to the pool; child 0 is taken each time because reparenting removes it.
	/// </summary>
	void cleanScene(){
		gameState = 4;
		scoreScript.getLeaderboard (showingLeaderboard);
		scoreScreen.SetActive (true);
		gameOver.SetActive (false);
		plane.SetActive (false);
		bear.gameObject.SetActive (false);
		camAudio.Stop ();
		while (groundLayer.transform.childCount > 0) {
			groundLayer.transform.GetChild (0).transform.position = collected.transform.position;
			groundLayer.transform.GetChild (0).transform.parent = collected.transform;
		}
	}

	/// <summary>
	/// Returns every piece to its start for a new run and ends in the intro (state 1), both on
	/// first start and on retry.
	/// </summary>
	void resetScene(){
		//Resseting vars.
		transform.position = Vector3.zero;
		hud.text = "0.00 KM\n0:00   <color=#00000000>.</color>";
		// point[0] is the double-jump icon, and points 1 to 3 are the health bars.
		bear.point[0].enabled = false;
		bear.point[1].enabled = true;
		bear.point[2].enabled = true;
		bear.point[3].enabled = true;
		outOfBounds = -100f;
		totalTime = 0;
		startTime = 0;
		distance = 0;
		heightLvl = 3;
		lastTileX = -72;
		countBlank = 0;
		countGround = 0;
		lastTileType = 1;
		// Segments start at 0, 160 and 320 (stars at 0, 161 and 322), so the next one moved goes
		// after the third.
		bkgPos = 320;
		starPos = 322;
		bear.health = 3;
		bear.doubleJump = false;
		showingLeaderboard = 0;

		//Montando cenário.
		sky.transform.localPosition = new Vector3(-81f, -110f, 150f);


		moon.transform.localPosition = new Vector3(60f, 44f, 125f);
		starsLayer.transform.position = new Vector3 (-78f, -15f, 140f);
		starsLayer.transform.GetChild (0).transform.localPosition = Vector3.zero;
		starsLayer.transform.GetChild (1).transform.localPosition = new Vector3 (161f, 0f, 0f);
		starsLayer.transform.GetChild (2).transform.localPosition = new Vector3 (322f, 0f, 0f);


		bkgLayer.transform.position = new Vector3(-80f, -72f, 100f);
		bkgLayer.transform.GetChild (0).transform.localPosition = Vector3.zero;
		bkgLayer.transform.GetChild (1).transform.localPosition = new Vector3 (160f, 0f, 0f);
		bkgLayer.transform.GetChild (2).transform.localPosition = new Vector3 (320f, 0f, 0f);

		//Plano inicial.
		for (int i=0; i<7; i++) {
			setTile (1);
		}
		setTile (0);
		//Even Ground.
		heightLvl = 0;
		for (int i=0; i<4; i++) {
			setTile (1);
		}
		// After this closing gap, countGround of 5 makes spawnTile continue with five ground tiles
		// at height 0.
		setTile (0);
		//Configurando inicialização de novos chãos.
		countGround = 5;

		//Configurando plane.
		plane.transform.localPosition = new Vector3(-86f, 36f, 100f);
		plane.SetActive (true);

		//Configurando personagem.
		bear.transform.localPosition = new Vector3 (-56f, -40f, 100f);
		// This undoes a previous death, where the collider was turned off so the bear fell
		// through.
		bear.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		bear.GetComponent<BoxCollider2D> ().enabled = true;
		bear.gameObject.SetActive (true);

		//Configurando bomba.
		bomb.target = null;
		bomb.gameObject.SetActive (false);

		//Configurando Fire e Pow.
		fire.transform.position = new Vector3(60f, 80f, 100f);
		// Fire and POW start off-screen ahead; a POW further than 88 units ahead of the camera
		// and past the newest tile counts as free for setTile to reuse.
		pow.transform.position = fire.transform.position;
		
		//Configurando Tela.
		title.SetActive (false);
		intro.SetActive (true);
		camAudio.clip = sfx [0];
		camAudio.loop = true;
		camAudio.Play ();
		gameState = 1;
	}

	/// <summary>
	/// Places the first pooled tile 16 units right of the last one, at the current height. Type 1
	/// makes it visible ground; any other type leaves it inactive as a gap that still holds its
	/// slot.
	/// </summary>
	public void setTile(int type){

		GameObject newTile;

		switch (type) {
			case 1:
				//Ground
				newTile = collected.transform.GetChild (0).gameObject;
				newTile.transform.parent = groundLayer.transform;
				newTile.transform.localPosition = new Vector2 (lastTileX + 16f, -24 + (heightLvl * 8));
				lastTileX = Mathf.RoundToInt (newTile.transform.localPosition.x);
				newTile.SetActive (true);

				//Sorteando pow ou plane.
				if (UnityEngine.Random.Range (0, 200) > (Mathf.Clamp(totalTime, 10f, 150f))) {
					// The single POW is only moved when it is not already in view or on a tile ahead.
					if (pow.transform.position.x > transform.position.x + 88f && pow.transform.position.x > newTile.transform.position.x) {
						//POW neste chão.
						if (!bear.doubleJump) {
							// The POW branch wins when Range(0, 200) beats totalTime clamped to
							// 10..150: 189 of 200 draws early on, and 49 of 200 after 150 s. The
							// POW grants double jump (sprite 0, z 100), or, with double jump
							// already held and health below 3, heals (sprite 1, z 101).
							pow.GetComponent<SpriteRenderer>().sprite = pows[0];
							pow.transform.position = new Vector3 (newTile.transform.position.x, newTile.transform.position.y + 42f, 100f);
						} else {
							if(bear.health<3){
								pow.GetComponent<SpriteRenderer>().sprite = pows[1];
								pow.transform.position = new Vector3 (newTile.transform.position.x, newTile.transform.position.y + 42f, 101f);	
							}
						}
					}
				} else {
					//Plane on.
					if (lastTileType!=0 && countGround>1 && !plane.activeSelf && !bomb.gameObject.activeSelf && bomb.target == null) {
						// A bombing run needs ground before this tile and at least one more ground
						// tile after it, with no plane or bomb already busy.
						bomb.target = newTile.transform;
						plane.SetActive (true);
						plane.transform.localPosition = new Vector3 (-80f, 36f, 100f);
					}
				}
				lastTileType = 1;
				break;
			default:
				//Blank space.
				newTile = collected.transform.GetChild (0).gameObject;
				newTile.transform.parent = groundLayer.transform;
				newTile.transform.localPosition = new Vector2 (lastTileX + 16f, -24 + (heightLvl * 8));
				lastTileX = Mathf.RoundToInt (newTile.transform.localPosition.x);
				newTile.SetActive (false);
				lastTileType = 0;
				break;
		}

	}

	/// <summary>
	/// Adds one tile per call, spending the gap run before the ground run. When a gap run ends, the
	/// ground length is drawn with an exclusive upper bound: Range(6, 10) at 0 s, and Range(3, 8)
	/// at 120 s. When a ground run ends, the gap is 1 tile below 10 s, 1 or 2 below 30 s, 2 below
	/// 120 s, and 2 or 3 after that.
	/// </summary>
	private void spawnTile(){
		//Blanks
		if (countBlank > 0) {
			//Atualiza elevação do próximo chão.
			setTile (0);
			countBlank--;
			if (countBlank == 0) {
				int more = Mathf.RoundToInt((-0.0208f*totalTime) + 10f);
				int less = Mathf.RoundToInt((-0.025f*totalTime) + 6f);
				countGround = UnityEngine.Random.Range (Mathf.Clamp(less, 3, 6), Mathf.Clamp(more, 4, 10));
				changeHeight ();
			}
			return;
		}

		//Chãos
		if (countGround > 0) {

			//Atualiza elevação do próximo chão.
			setTile (1);
			countGround--;
			if (countGround == 0) {
				//Configuração de buracos.
				if(totalTime<10){
					countBlank = UnityEngine.Random.Range (1, 2);
				}else if(totalTime<30){
					countBlank = UnityEngine.Random.Range (1, 3);
				}else if(totalTime<120){
					countBlank = UnityEngine.Random.Range (2, 3);
				}else{
					countBlank = UnityEngine.Random.Range (2, 4);
				}
			}
			return;
		}

	}

	/// <summary>
	/// A lower draw is taken at once, but a higher one raises the ground only one step (8 units),
	/// so drops can be any size. For example, from level 1 a draw of 3 gives 2.
	/// </summary>
	private void changeHeight(){
		int change = UnityEngine.Random.Range (0, 4);
		if (change < heightLvl) {
			heightLvl = change;
		} else if (change > heightLvl) {
			heightLvl = heightLvl + 1;
		}
	}

	/// <summary>
	/// Submits the run time in milliseconds and holds state -1 for one second, which also stops
	/// Dawn_controller's Update. State 3 then waits for a button.
	/// </summary>
	public IEnumerator gameOverWait() {
		scoreScript.loadScores (Mathf.FloorToInt(totalTime * 1000));
		gameOver.SetActive (true);
		gameState = -1;
		yield return new WaitForSeconds (1f);
		gameState = 3;
	}

	
}
