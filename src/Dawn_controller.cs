/*
 * Drives the player: jumps and double jumps, the run animation, fire damage with a two-second
 * grace period, POW pickups and the health bars. It also starts Dawn's game over on a fall or at
 * zero health, and its Update acts only while gameState is 2.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CnControls;

public class Dawn_controller : MonoBehaviour {

	public Dawn dawn;
	public Image[] point;
	public AudioClip[] sfx;

	public int health = 3;
	public float gravForce = 500f;
	public bool doubleJump;
	private bool inAir;
	private float fireSafe;

	void Update () {
		if (dawn.gameState == 2) {
			//Keeping in the position loop
			if (transform.localPosition.x < -56f) {
				// If pushed back past x -56, the bear creeps forward at 4 units per second.
				transform.localPosition = new Vector3 (transform.localPosition.x + 4f * Time.deltaTime, transform.localPosition.y, 100f);
			}

			//Running?
			if (!inAir) {
				// Any vertical speed counts as airborne and exactly zero as landed; jump relies on
				// this flag.
				if (GetComponent<Rigidbody2D>().velocity.y != 0) {
					GetComponent<Animator>().SetBool ("Running", false);
					inAir = true;
				}
			} else {
				if (GetComponent<Rigidbody2D>().velocity.y == 0) {
					GetComponent<Animator>().SetBool ("Running", true);
					inAir = false;
				}
			}

			//Controls
			if (CnInputManager.GetButtonDown("A") || CnInputManager.GetButtonDown("B")) {
				jump();
			}
			
			//Game Over
			if (transform.localPosition.y<-100) {
				// gameOverWait sets gameState to -1 before yielding, so this check runs only once.
				GetComponent<AudioSource>().clip = sfx[3];
				GetComponent<AudioSource>().Play();
				StartCoroutine(dawn.gameOverWait());
			}
		}
	}

	public void jump(){
		if (Time.timeScale != 0) {
			if (inAir) {
				if (!doubleJump) {
					return;
				} else {
					//Prepara para double jump.
					GetComponent<Rigidbody2D>().velocity = new Vector2 (0f, -0.1f);
					GetComponent<Rigidbody2D>().angularVelocity = 0f;
					doubleJump = false;
					point [0].enabled = false;
				}
			}
			//efetiva o pulo (ou o primeiro, ou o segundo).
			GetComponent<Rigidbody2D>().AddForce(gravForce * Vector2.up);
			GetComponent<AudioSource>().clip = sfx[0];
			GetComponent<AudioSource>().Play();
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		//FireBurn!
		switch (other.gameObject.name) {
		case "Fire":
			// After each hit, fireSafe blocks further fire damage for 2 seconds.
			if (Time.time - fireSafe > 2) {
				health-=1;
				GetComponent<AudioSource>().clip = sfx[1];
				GetComponent<AudioSource>().Play();
				StartCoroutine("blink");
				fireSafe = Time.time;
			}
			break;
		case "POW":
			//Catch
			GetComponent<AudioSource>().clip = sfx[2];
			GetComponent<AudioSource>().Play();
			//Vida completa?
			if (other.transform.position.z > 100) {
				if (health < 3) {
					health += 1;
				}
			} else {
				//Doube Jump!
				doubleJump = true;
				point[0].enabled = true;
			}
			//Remove o Pow.
			other.transform.localPosition = new Vector2 (other.transform.localPosition.x+1000, 3);
			break;
		}

		//health to bars
		switch (health) {
		case 0:
			//Game Over bzzzz
			point[1].enabled = false;
			point[2].enabled = false;
			point[3].enabled = false;
			GetComponent<Rigidbody2D>().AddForce((gravForce/2f) * Vector2.up);
			gameObject.GetComponent<BoxCollider2D>().enabled = false;
			StartCoroutine(dawn.gameOverWait());
			break;
		case 1:
			point[1].enabled = true;
			point[2].enabled = false;
			point[3].enabled = false;
			break;
		case 2:
			point[1].enabled = true;
			point[2].enabled = true;
			point[3].enabled = false;
			break;
		case 3:
			point[1].enabled = true;
			point[2].enabled = true;
			point[3].enabled = true;
			//VIDA CHEIAAAAAA!!!!1!
			break;
		}
	}

	/// <summary>
	/// Flashes the sprite translucent three times, 1.5 s in all, only while health is above zero.
	/// </summary>
	IEnumerator blink(){
		if(health>0){
			for (int i=0; i<3; i++) {
				GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 49);
				yield return new WaitForSeconds(0.25f);
				GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
				yield return new WaitForSeconds(0.25f); 
			}
		}
		yield return null;
	}

}
