/*
 * Grows a chain upward while moving is set, lengthening the sprite and collider together at speed
 * units per second and keeping the arrowhead just past the tip. OnEnable resets the chain to zero
 * height. Hitting Wall_Up stops it, and it deactivates unless Wisp.stickyChain holds it there;
 * hitting a Wisp_Ball splits that ball and deactivates the chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wisp_chain : MonoBehaviour {
	[HideInInspector]
	public bool moving;
	public float speed;
	public Sprite[] sprites;
	public Wisp wisp;
	private SpriteRenderer chain;
	private BoxCollider2D collider;
	private GameObject arrowhead;
	private AudioSource speaker;
	public AudioClip[] sounds;

	void OnEnable () {
		speaker = GetComponent<AudioSource> ();
		speaker.clip = sounds [0];
		speaker.Play ();
		arrowhead = transform.GetChild (0).gameObject;
		arrowhead.SetActive (true);
		arrowhead.transform.localPosition = new Vector2 (-1, 0);
		chain = GetComponent<SpriteRenderer> ();
		collider = GetComponent<BoxCollider2D> ();
		moving = true;
		// The collider's y offset is half the height, so a chain 10 units tall has offset 5 and
		// spans 0 to 10 from the pivot.
		collider.size = chain.size = new Vector2 (3, 0);
		collider.offset = new Vector2 (1.5f, chain.size.y / 2);
		StartCoroutine (animate ());
	}

	void Update () {
		if (moving) {
			collider.size = chain.size = new Vector2 (3, chain.size.y + (speed * Time.deltaTime));
			collider.offset = new Vector2 (1.5f, chain.size.y / 2);
			arrowhead.transform.localPosition = new Vector2 (-1, chain.size.y + 1);
		}
	}

	// Chain animation handling
	IEnumerator animate () {
		while (moving) {
			chain.sprite = sprites [0];
			yield return new WaitForSeconds (.15f);
			chain.sprite = sprites [1];
			yield return new WaitForSeconds (.15f);
		}
	}

	void OnTriggerEnter2D(Collider2D hit) {
		// Handles chain hitting world and finishing
		if (hit.name == "Wall_Up") {
			moving = false;
			arrowhead.SetActive (false);

			// A sticky chain stays active at full length, plays its hit sound and triggers a short
			// shake.
			if (!wisp.stickyChain) {
				gameObject.SetActive (false);
			} else {
				wisp.shotMiniScreenShake ();
				speaker.clip = sounds [1];
				speaker.Play ();
			}
		}
		// Handles chain hitting wisps
		if (hit.tag == "Wisp_Ball") {
			moving = false;
			hit.GetComponent<Wisp_ball> ().split ();
			gameObject.SetActive (false);
		}
	}
}
