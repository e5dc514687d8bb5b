/*
 * Drives the player character in the Wisp game. During game state 2, each frame reads the
 * on-screen controls to accelerate, brake, coast or fire the chain, then moves the character and
 * stops it at the walls. A ball hit takes a life, plays a falling death arc and, if lives remain,
 * a blinking recovery. The alive flag and the disabled collider keep input and further hits out
 * while that sequence runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Wisp_controller : MonoBehaviour {
	public float 		topSpeed;
	public float 		increment;
	public float 		sensitivity;
    /// <summary>
    /// Displacement in world units per frame, signed by direction and clamped to ±topSpeed in
    /// checkVelocity.
    /// </summary>
    float velocity;
    bool dPadPressed = false;
    public Wisp 		wisp;
	public GameObject 	chain;
	public BoxCollider2D wall_L;
	public BoxCollider2D wall_R;

	Animator anim;
    /// <summary>
    /// Cleared by dying and set again when it ends, so Update ignores input during the fall.
    /// </summary>
    private bool alive = true;

    void Start () {
        anim = GetComponent<Animator>();
    }

	void Update () {
        switch (wisp.gameState){
            case 2:
            if (alive){
				// Firing halts the character, and holding A blocks both movement branches below.
				if (CnControls.CnInputManager.GetButtonDown("A") && Time.timeScale > 0) {
                    velocity = 0;
					anim.SetBool("Shooting", true);
                    shoot();
                }
				if (CnControls.CnInputManager.GetButtonUp("A")){
					anim.SetBool("Shooting", false);
				}
				if (CnControls.CnInputManager.GetAxis("Horizontal") < 0 && !CnControls.CnInputManager.GetButton("A")){
					velocity -= increment * Time.deltaTime;
					anim.SetBool("Wall", false);
					// Brake shows while input opposes current motion. Mathf.Sign returns 1 for
					// zero, so pressing left from rest flags Brake for that first frame.
					if (Mathf.Sign(velocity) > 0){
						anim.SetBool ("Brake", true);
					} else {
						anim.SetBool ("Brake", false);
					}
				} else if (CnControls.CnInputManager.GetAxis("Horizontal") > 0 && !CnControls.CnInputManager.GetButton("A")){
					velocity += increment * Time.deltaTime;
					anim.SetBool("Wall", false);
					if (Mathf.Sign(velocity) < 0){
						anim.SetBool ("Brake", true);
					} else {
						anim.SetBool ("Brake", false);
					}
				} else {
					anim.SetBool ("Brake", false);
					anim.SetBool("Wall", false);
					// With no input the character slows at twice the acceleration rate. For
					// example, increment 10 at deltaTime 0.02 removes 0.4 per frame until speed
					// falls within sensitivity, then it snaps to zero.
					if (velocity < -sensitivity || velocity > sensitivity) {
						velocity -= increment * 2 * Time.deltaTime * Mathf.Sign(velocity);
					} else {
                        velocity = 0;
                    }
				}
                checkVelocity();
                anim.SetFloat("Velocity", Mathf.Abs(velocity));
            }
            break;
        }
	}
    void shoot(){
		int ScaleX = (transform.localScale.x > 0) ? 1 : -4;

		// Toggling the chain off and on re-fires it from the character's position.
		if (!chain.activeSelf || (wisp.stickyChain && !chain.GetComponent<Wisp_chain>().moving)){
			chain.SetActive(false);
            chain.transform.position = new Vector2(transform.position.x + ScaleX, 0);
            chain.SetActive(true);
        }
    }

	void checkVelocity(){ 
		velocity = Mathf.Clamp(velocity, -topSpeed, topSpeed);
		// Velocity is added once per frame, scaled by timeScale, so a pause (timeScale 0) freezes
		// movement.
		transform.position = new Vector2(transform.position.x + velocity*Time.timeScale, transform.position.y);
		if (velocity != 0){
			transform.localScale = new Vector3 (Mathf.Sign(velocity), 1f, 1f);
		}
		if (Mathf.Abs(transform.position.x) > wallDistance(Mathf.Sign(transform.position.x))) {
			transform.position = new Vector2 (wallDistance (Mathf.Sign (transform.position.x)) * Mathf.Sign(transform.position.x), transform.position.y);
			velocity = 0;
			anim.SetBool ("Wall", true);
		}
	}

	int wallDistance (float side){
		int DistanceFromWall = 0;
		if (side > 0) {
			// Inner edge of the right wall minus a 5-unit margin, floored. A wall at x=20 with
			// width 4 gives 20-2-5=13.
			DistanceFromWall = Mathf.FloorToInt((wall_R.transform.position.x - wall_R.size.x/2) - 5);
		} else {
			DistanceFromWall = Mathf.FloorToInt((wall_L.transform.position.x + wall_L.size.x/2) + 5);
		}

		// Only the magnitude is returned, and the caller applies the side's sign.
		return Mathf.Abs(DistanceFromWall);
	}

    void OnTriggerEnter2D (Collider2D hit){
		if (hit.tag == "Wisp_Ball"){
            if (wisp.gameState == 2) {
				// Ordinary balls kill the player. Freezer and arrower balls are split instead of
				// doing harm.
				if (!hit.GetComponent<Wisp_ball>().paused && !hit.GetComponent<Wisp_ball>().imFreezer && !hit.GetComponent<Wisp_ball>().imArrower){
					StartCoroutine (dying());
					wisp.lives -= 1;
					wisp.stickyChain = false;
					this.GetComponent<AudioSource>().Play();
					if (wisp.lives == 0) {
						wisp.levelText.text = "LIVES:<color=\"#00000000\">.</color>0";
						StartCoroutine(wisp.gameOverWait());
					}
				}				
				if (hit.GetComponent<Wisp_ball>().imFreezer || hit.GetComponent<Wisp_ball>().imArrower){
					hit.GetComponent<Wisp_ball>().split ();
				}
            }
            
        }
    }


    IEnumerator dying () {
		anim.SetBool ("Brake", false);
		anim.SetBool ("Wall", false);
		anim.SetBool ("Shooting", false);
        anim.SetBool ("Life", true);
        alive = false;
        GetComponent<SpriteRenderer>().sortingLayerName = "UI";
        // Stays off through the fall and the blink, and is re-enabled only at the end of blink.
        GetComponent<BoxCollider2D>().enabled = false;
        float deathTimer = Time.time;

        while (this.transform.position.y > -40)
        {
            // Jump arc y = -112.96t² + 57.222t starts at 0, peaks near 7.25 at about 0.25 s, then
            // falls until below -40.
            this.transform.position = new Vector2(transform.position.x, -112.96f*Mathf.Pow((Time.time - deathTimer), 2) + 57.222f*(Time.time - deathTimer));
            yield return null;
        }

        anim.SetBool ("Life", false);
        GetComponent<SpriteRenderer>().sortingLayerName = "Default";
        if (wisp.lives > 0)
        {
            this.transform.position = new Vector2(transform.position.x, 0f);
            StartCoroutine(blink());
        }
        // Set before blink finishes, so the character can move while still invulnerable.
        alive = true;
	}

	IEnumerator blink () {
		// Four half-second cycles give two seconds of flashing before collisions return.
		for (int i = 0; i < 4; i++) {
			GetComponent<SpriteRenderer>().color = new Color32 (255, 255, 255, 49);
			yield return new WaitForSeconds (.25f);
			GetComponent<SpriteRenderer>().color = new Color32 (255, 255, 255, 255);
			yield return new WaitForSeconds (.25f);
		}
		GetComponent<BoxCollider2D>().enabled = true;
        yield return null;
	}

}
