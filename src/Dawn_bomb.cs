/*
 * Drops a bomb from the plane onto the tile Dawn chose as target, and on reaching it moves the
 * Fire hazard onto that tile.
 */
using UnityEngine;
using System.Collections;

public class Dawn_bomb : MonoBehaviour {

	public GameObject fire;
	public AudioClip[] sfx;

	[HideInInspector]
	public Transform target;
	private float newY;
	private float bombOrigX;

	void OnEnable(){
		bombOrigX = transform.position.x;
		GetComponent<SpriteRenderer>().enabled = true;
		GetComponent<AudioSource>().clip = sfx[0];
		GetComponent<AudioSource>().Play();
	}

	void Update(){

		if (target != null) {
			if (transform.position.y > (target.position.y + 36f)) {
				//Position in Y
				newY = Mathf.Lerp (36f, target.position.y + 36f, (1f - (((target.position.x + 8f) - transform.position.x) / ((target.position.x + 8f) - bombOrigX))));
				transform.position = new Vector3 (transform.position.x, newY, 100f);
			} else {
				//Boom.
				GetComponent<SpriteRenderer> ().enabled = false;
				fire.transform.position = new Vector3 (target.position.x, target.position.y + 32f, 100f);
				target = null;
				GetComponent<AudioSource>().clip = sfx[1];
				GetComponent<AudioSource>().Play();
				StartCoroutine(waitForDisable());
			}
		} else if (GetComponent<SpriteRenderer>().enabled) {
			gameObject.SetActive(false);
		}
	}
	
	IEnumerator waitForDisable(){
		yield return new WaitForSeconds(1f);
		gameObject.SetActive(false);
	}

}
