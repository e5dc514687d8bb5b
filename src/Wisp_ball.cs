using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wisp_ball : MonoBehaviour {
	[HideInInspector]
	public Vector2 startForce = new Vector2(32, 0);
	private Vector2 pausedVelocity;

	[HideInInspector]
	public bool paused;
	[HideInInspector]
	public bool imFreezer;
	[HideInInspector]
	public bool imArrower;
	[HideInInspector]
	public Wisp wisp;
	private Rigidbody2D rb;
	[HideInInspector]
	public GameObject[] ballDepot;
	[HideInInspector]
	public GameObject ballLayer;
	private SpriteRenderer wispSprite;
	public Sprite[] sprites;
	public AudioClip[] sounds;
	public AudioSource audioManager;
	public AudioSource layerSpeaker;

	/// <summary>
	/// Pooled balls run this each time they are reactivated, so all per-spawn state resets here.
	/// </summary>
	void OnEnable () {
		// Sets variables upon generation (using pooling so these are needed)
		imArrower = false;
		imFreezer = false;
		wispSprite = GetComponent<SpriteRenderer> ();
		wispSprite.color = new Color32 (255, 255, 255, 255);
		rb = GetComponent<Rigidbody2D> ();
		// While the field is frozen a new ball keeps its old constraints; split re-pauses the
		// children afterwards.
		if (!wisp.frozen) {
			rb.constraints = RigidbodyConstraints2D.FreezeRotation;
			paused = false;
		}
		// The velocity the ball had before it was pooled is dropped, so the impulse alone launches it.
		rb.velocity = Vector2.zero;
		rb.AddForce(startForce, ForceMode2D.Impulse);

		if (gameObject.name == "Ball_L(Clone)") {
			// Makes the evil laugh start once the loud ball is closer to the ground
			StartCoroutine (evilLaugh ());
		} else if (gameObject.name == "Ball_S(Clone)") {
			// Determines if small will be a freezer ball
			if (!wisp.freezerActive && !wisp.frozen) {
				// 30% chance to generate a freezer ball
				if (Random.Range (0, 100) < 30) {
					wisp.freezerActive = true;
					imFreezer = true;
					wispSprite.sprite = sprites [1];
					StartCoroutine (freezerFlash());
				}
			} else if (!wisp.arrowerActive && !imFreezer && !wisp.stickyChain) {
				// 30% chance to generate a arrower ball
				if (Random.Range (0, 100) < 30) {
					wisp.arrowerActive = true;
					imArrower = true;
					wispSprite.sprite = sprites [2];
					StartCoroutine (freezerFlash());
				}
			} else {
				wispSprite.sprite = sprites [0];
			}
		}
	}

	// Handles ball splitting calculations and behaviors on sprite
	public void split () {
		switch (gameObject.name) {
		case "Ball_L(Clone)":
			// Big to medium ball calculations and behaviors
			GameObject ball1 = ballDepot [1].transform.GetChild (0).gameObject;
			ball1.transform.position = new Vector2 (transform.position.x + 4, transform.position.y);
			ball1.GetComponent<Wisp_ball> ().startForce = new Vector2 (32, Mathf.Abs (rb.velocity.y / 2));
			ball1.transform.parent = ballLayer.transform;
			ball1.SetActive (true);
			// Children of a frozen ball are frozen on spawn so the freeze holds for them.
			if (paused) {
				ball1.GetComponent<Wisp_ball> ().pause (true);
			}
			ball1 = ballDepot [1].transform.GetChild (0).gameObject;
			ball1.transform.position = new Vector2 (transform.position.x - 4, transform.position.y);
			ball1.GetComponent<Wisp_ball> ().startForce = new Vector2 (-32, Mathf.Abs (rb.velocity.y / 2));
			ball1.transform.parent = ballLayer.transform;
			ball1.SetActive (true);
			if (paused) {
				ball1.GetComponent<Wisp_ball> ().pause (true);
			}
			transform.parent = ballDepot [2].transform;
			wisp.score += 10;
			wisp.ballCount [0]--;
			wisp.ballCount [1] += 2;
			layerSpeaker.clip = sounds[0];
			layerSpeaker.Play ();
			// Deactivated last so the code above can still read rb.velocity and paused.
			gameObject.SetActive (false);
			break;
		case "Ball_M(Clone)":
			// Medium to small ball calculations and behaviors
			ball1 = ballDepot [0].transform.GetChild (0).gameObject;
			ball1.transform.position = new Vector2 (transform.position.x + 3, transform.position.y);
			ball1.GetComponent<Wisp_ball> ().startForce = new Vector2 (32, Mathf.Abs (rb.velocity.y / 2));
			ball1.transform.parent = ballLayer.transform;
			ball1.SetActive (true);
			if (paused) {
				ball1.GetComponent<Wisp_ball> ().pause (true);
			}
			ball1 = ballDepot [0].transform.GetChild (0).gameObject;
			ball1.transform.position = new Vector2 (transform.position.x - 3, transform.position.y);
			ball1.GetComponent<Wisp_ball> ().startForce = new Vector2 (-32, Mathf.Abs (rb.velocity.y / 2));
			ball1.transform.parent = ballLayer.transform;
			ball1.SetActive (true);
			if (paused) {
				ball1.GetComponent<Wisp_ball> ().pause (true);
			}
			transform.parent = ballDepot [1].transform;
			wisp.score += 5;
			wisp.ballCount [1]--;
			wisp.ballCount [2] += 2;
			layerSpeaker.clip = sounds[0];
			layerSpeaker.Play ();
			gameObject.SetActive (false);
			break;
		case "Ball_S(Clone)":
			// Small ball calculations and behaviors
			transform.parent = ballDepot [0].transform;
			wisp.score += 1;
			wisp.ballCount [2]--;
			if (!imFreezer && !imArrower) {
				layerSpeaker.clip = sounds[0];
				layerSpeaker.Play ();
			} else if (imFreezer) {
				// Cleared before teleFreeze so a new freezer can roll while the current freeze
				// runs.
				wisp.freezerActive = false;
				wispSprite.sprite = sprites[0];
				wispSprite.color = new Color32 (255, 255, 255, 255);
				audioManager.loop = false;
				audioManager.clip = sounds[1];
				audioManager.Play ();
				wisp.teleFreeze ();
			} else if (imArrower) {
				wisp.arrowerActive = false;
				// The sticky chain stays on until resetScene; nothing else clears it.
				wisp.stickyChain = true;
				wispSprite.sprite = sprites[0];
				wispSprite.color = new Color32 (255, 255, 255, 255);
				audioManager.loop = false;
				audioManager.clip = sounds[2];
				audioManager.Play ();
			}
			gameObject.SetActive (false);
			break;
		}
	}

	// Freeze function to all freeze wisp balls
	public void pause (bool mode) {
		paused = mode;
		if (mode) {
			// Freeze wisp balls in position
			pausedVelocity = rb.velocity;
			rb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
		} else {
			// Unfreeze wisp balls
			rb.constraints = RigidbodyConstraints2D.FreezeRotation;
			rb.velocity = pausedVelocity;
		}
	}

	void OnCollisionEnter2D (Collision2D coll) {
		if (coll.gameObject.name == "Wall_Up") {
			// Kills the upward speed on the ceiling so balls do not bounce off it.
			rb.velocity = new Vector2(rb.velocity.x, 0);
		}
	}

	// Handles the flashing of the freezer/arrower balls
	IEnumerator freezerFlash () {
		// Ends once split clears the flags; OnEnable resets them as the ball is pooled.
		while (imFreezer || imArrower) {
			wispSprite.color = new Color32 (255, 255, 255, 49);
			yield return new WaitForSeconds (.1f);
			wispSprite.color = new Color32 (255, 255, 255, 255);
			yield return new WaitForSeconds (.1f);
		}
		yield return null;
	}

	// Handles the evil laugh of the big wisp
	IEnumerator evilLaugh () {
		// Adds a slight delay before laughing starts
		yield return new WaitForSeconds (.5f);
		layerSpeaker.clip = sounds[1];
		layerSpeaker.Play ();
	}
}
