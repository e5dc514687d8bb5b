/*
 * Moves the player between four fixed points along z, but only in game state 10 and while no turn
 * or step coroutine is running, which the `moving` flag tracks. Down turns the player 180° and up
 * steps one square in the facing direction. Left or right probes a small sphere beside the player,
 * records the side in `UL.manager.talkLeft`, and starts an NPC's talk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CnControls;
using UnityEngine.UI;

public class UL_Boreas : MonoBehaviour {
	private bool moving;
	private int currentSquare;
	/// <summary>
	/// The squares are spaced 4 units apart, and `currentSquare` indexes them starting at 0 (z =
	/// 2).
	/// </summary>
	private Vector3[] square = new Vector3[] {
		new Vector3 (0, 0, 2),
		new Vector3 (0, 0, 6),
		new Vector3 (0, 0, 10),
		new Vector3 (0, 0, 14)
	};
	// Use this for initialization
	void Start () {
		transform.position = square[currentSquare];
	}
	void Update () {
		if (UL.manager.gameState == 10) {
			if (!moving) {
				//Input
				if (CnInputManager.GetAxis ("Vertical") < 0 && !GB.manager.axis_V) {
					StartCoroutine ("turnAround");
				}
				if (CnInputManager.GetAxis ("Vertical") > 0 && !GB.manager.axis_V) {
					checkAdvance ();
				}
				//Talk
				if (CnInputManager.GetAxis ("Horizontal") != 0 && !GB.manager.axis_H) {
					Collider[] hit;
					if (CnInputManager.GetAxis ("Horizontal") < 0) {
						// The mask `1 << 10` limits the probe to layer 10, and only the first
						// collider hit is used.
						hit = Physics.OverlapSphere (transform.GetChild (0).transform.GetChild (0).transform.position, 0.2f, 1 << 10);
						UL.manager.talkLeft = true;
					} else {
						hit = Physics.OverlapSphere (transform.GetChild (0).transform.GetChild (1).transform.position, 0.2f, 1 << 10);
						UL.manager.talkLeft = false;
					}
					if (hit.Length > 0) {
						switch (hit [0].tag) {
						case "NPC":
							hit [0].GetComponent<UL_NPC> ().talk ();
							break;
						case "Door":
							break;
						}
					}
				}
			}
		}
	}
	//--------------------------
	IEnumerator turnAround() {
		moving = true;
		float progress = 0;
		Vector3 origRotation = transform.eulerAngles;
		// Progress grows by 2 × deltaTime, so the turn takes about 0.5 s. The final assignment
		// lands exactly on 180° because the last lerp step may stop short of 1.
		while (progress <= 1) {
			transform.eulerAngles = Vector3.Lerp (origRotation, origRotation + Vector3.up * 180, progress);
			progress += Time.deltaTime * 2;
			yield return null;
		}
		transform.eulerAngles = origRotation + Vector3.up * 180;
		moving = false;
	}
	void checkAdvance() {
		// A yaw of 0 gives Sign(−1) = −1, so diff = +1, a step toward higher z. A yaw of 180 gives
		// Sign(179) = 1, so diff = −1. The −1 offset matters because `Mathf.Sign(0)` returns 1.
		int diff = -1 * (int)Mathf.Sign (transform.eulerAngles.y - 1);
		// At either end the step is refused. For example, at square 3 facing forward, square 4 is
		// out of range.
		if (currentSquare + diff >= 0 && currentSquare + diff < square.Length) {
			UL.manager.play (5, false);
			StartCoroutine (advance (diff));
		}
	}
	IEnumerator advance(int next) {
		moving = true;
		float progress = 0;
		while (progress <= 1) {
			transform.position = Vector3.Lerp (square [currentSquare], square [currentSquare + next], progress);
			progress += Time.deltaTime * 2;
			yield return null;
		}
		// `currentSquare` is updated only after the snap, so the lerp always interpolates from the
		// old square.
		transform.position = square [currentSquare + next];
		currentSquare += next;
		moving = false;
	}
}
