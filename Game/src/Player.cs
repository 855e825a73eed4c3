/*
 * Drives a physics character from keyboard or device tilt and handles its death, win absorption
 * and box spawning. Update reads input into moveDir, the static move flags and jumps. The
 * updateObj override applies a custom gravity along transform.up and moves sideways only when a
 * sweep test finds nothing in the way. GameData.gDir flips gravity, and refreshGravity must run
 * after every change to it. die and beAbsorb run HOTween animations that end in tweenOver, which
 * shows the fail or win menu.
 */
using UnityEngine;
using Holoville.HOTween;

public class Player : BasePhysxObj {

	private bool grounded;
	private int maxJump = 440;
	private float jumpHeight;
	private int moveDir;
	
	private int maxSpeed = 300; //300

	public float moveSpeed;

	/// <summary>
	/// The sign follows gDir; refreshGravity recomputes it.
	/// </summary>
	private float gravity = Const.Gravity * GameData.getInstance().gDir;

	public static bool isMoveL;
	public static bool isMoveR;
	private bool isJump;
	private bool isBox;

	private Vector3 startPos;

	GameObject manmc;
	GameObject pbrCoin;
	private tk2dTextMesh myLog;

	public Vector3 initScale;
	private tk2dSpriteAnimator mysp;
	private bool inited;

	private float xTilt;
	private float yTilt;
	private bool isSlowDown;
	private bool isMoveInAir;

	private bool isWalking;
	private AudioSource walksound;
	public bool isDead;

	void Start() {
		// With gDir -1 this is -440, so a jump sets a downward velocity.
		jumpHeight = maxJump * GameData.getInstance().gDir;
		moveDir = 0;
		moveSpeed = maxSpeed;
		startPos = transform.position;
		manmc = transform.FindChild("manmc").gameObject;
		this.pbrCoin = GameObject.Find("pbrCoin");
		myLog = transform.FindChild("log").GetComponent<tk2dTextMesh>();
		mysp = transform.FindChild("manmc").GetComponent<tk2dSpriteAnimator>();
	}

	void OnEnable() {
		GameData.getInstance().gDir = 1;
		refreshGravity();
	}

	void OnAwake() {
	}

	
	void Update() {
		// Reapplies initScale every frame until it has a nonzero x.
		if(!inited) {
			transform.localScale = initScale;
			if(transform.localScale.x != 0) inited = true;
		}
		
		if(MainScript.isWin || MainScript.isPaused || MainScript.isFail) return;
		
		yTilt = Input.acceleration.y;
		xTilt = Input.acceleration.x;

		if(!Const.IS_PC) {
			// Tilt dead zone: between -0.04 and 0.04 neither move flag is set.
			if(xTilt > 0.04f) {
				isMoveL = false;
				isMoveR = true;
			} else if(xTilt < -0.04f) {
				isMoveR = false;
				isMoveL = true;
			} else {
				isMoveL = false;
				isMoveR = false;
			}
		}
		

		if(isDead) return;
		
		if(Input.GetKeyDown(KeyCode.Space)){
			JumpButton(true);
        } 
		if(Input.GetKeyUp(KeyCode.S)){
			// Releasing S toggles gDir between 1 and -1, and refreshGravity then updates gravity,
			// jumpHeight and the flipped man object.
			GameData.getInstance().gDir *= -1;
			refreshGravity();
		}
		
		if(Input.GetKeyUp(KeyCode.C)){
			createBox();
        } 
		
		
		if (Input.GetKey(KeyCode.LeftArrow) || isMoveL) {
			// In the air, direction is latched on the first press because isMoveInAir stays set
			// until updateObj sees the player grounded, so the opposite arrow is ignored until
			// landing.
			if(!grounded) {
				if(!isMoveInAir) {
					MoveButton(true,2);
					// Mirrors the sprite to face left.
					transform.localScale = new Vector3(-1,transform.localScale.y,1);
					isMoveInAir = true;
				}
				
			} else {
				MoveButton(true,2);
				transform.localScale = new Vector3(-1,transform.localScale.y,1);
			}
		} else if (Input.GetKey(KeyCode.RightArrow) || isMoveR) {
			if(!grounded) {
				if(!isMoveInAir) {
					MoveButton(true,3);
					transform.localScale = new Vector3(1,transform.localScale.y,1);
					isMoveInAir = true;
				}
			} else {
				MoveButton(true,3);
				transform.localScale = new Vector3(1,transform.localScale.y,1);
			}
		} else if(moveDir != 0) {
			// With touched false, the 2 is ignored and moveDir becomes 0.
			MoveButton(false,2);
		} 

		// At most one impulse of 100 per airborne period, because isSlowDown is cleared only on
		// landing.
		if(Const.IS_PC && !grounded && !isSlowDown) {
			if(Input.GetKeyUp (KeyCode.LeftArrow)) {
				rigidbody.AddRelativeForce(Vector3.left * 100, ForceMode.Impulse);
				isSlowDown = true;
			} 
			if(Input.GetKeyUp (KeyCode.RightArrow)) {
				rigidbody.AddRelativeForce(Vector3.left * -100, ForceMode.Impulse);
				isSlowDown = true;
			}


		}
	}





	public void JumpButton(bool touched) {
		if(!touched) return;
		// The jump is refused only when the middle and both sides are in the air, so any contact
		// allows it.
		if(isMiddleInAir() && isSideInAir(1) && isSideInAir(-1)) {

		}else{
			// Overwrites the whole velocity, so horizontal momentum is dropped.
			rigidbody.velocity = new Vector3(0, jumpHeight, 0);
			GameManager.getInstance().playSfx("jump");
			grounded = false;
			isJump = true;
		}
	}

	public void MoveButton(bool touched,int dir) {
		if(!touched) {
			moveDir = 0;
		} else {
			// 2 means left (-1) and 3 means right (+1); other values leave moveDir unchanged.
			if(dir == 2) {
				moveDir = -1;
			} else if(dir == 3) {
				moveDir = 1;
			}
		}
	}

	protected override void updateObj () {
		base.updateObj();
		if(MainScript.isWin || MainScript.isPaused || MainScript.isFail) return ;
		Vector3 customGravity = transform.up;

		// Multiplying by mass makes this a fixed acceleration along transform.up, with its sign
		// set by gDir.
		rigidbody.AddForce(- gravity * rigidbody.mass * customGravity);
		
		//cal moveSpeed
		if(!Const.IS_PC) {
			// Speed scales with tilt: xTilt 0.15 gives 300/0.3*0.15 = 150, and tilt of 0.3 or more
			// is capped to 300 below.
			moveSpeed = maxSpeed/0.3f * Mathf.Abs(xTilt);
		}
		if(moveSpeed > maxSpeed) {
			moveSpeed = maxSpeed;
		}

		// Distance for this frame: moveDir 1, speed 300 and deltaTime 0.02 give 6 units.
		float gM = moveDir * moveSpeed;
		gM *= Time.deltaTime;
		
		// Any vertical speed under 1 counts as grounded, including the top of an arc, and this
		// clears the air flags.
		grounded = Mathf.Abs(rigidbody.velocity.y) < 1;

		if(grounded) {
			isMoveInAir = false;
			isSlowDown = false;
			isJump = false;
		}
		
		print("ground" + grounded);
		RaycastHit hitInfo;
		// Sweeps |gM| along a direction tilted by 2*gDir on y, and translates only if nothing is
		// hit.
		if(!rigidbody.SweepTest (new Vector3(gM, 2 *GameData.getInstance().gDir, 0), out hitInfo, new Vector3(gM, 0,0).magnitude)) {
			transform.Translate(gM, 0, 0);
		}
		
	}

	private void tweenOver(TweenEvent e) {
		// parms[0] is the bool given to OnComplete: false from die (menu 2), true from beAbsorb
		// (menu 1).
		bool isWin = (bool)((System.Object[])e.parms)[0];
		if(isWin) {
			MainScript.isWin = true;
			GameData.getInstance().main.showMenu(1);
		} else{
			MainScript.isFail = true;
			GameData.getInstance().main.showMenu(2);
		}
		stopSound();
	}

	public void stopSound() {
		if(walksound) walksound.Stop();
	}

	public void refreshGravity() {
		// Shifts the man object by -50*gDir and sets its y scale to gDir.
		GameObject man = GameObject.Find("man").gameObject;
		man.transform.Translate(new Vector3(0, -50 * GameData.getInstance().gDir,0));
		man.transform.localScale = new Vector3(1, GameData.getInstance().gDir,1);
		
		gravity = Const.Gravity * GameData.getInstance().gDir;
		jumpHeight = maxJump * GameData.getInstance().gDir;

	}

	public void die() {
		if(!isDead) {
			print("I am dead");
			GameManager.getInstance().playSfx("ah");
			stopSound();
			// Relative rotation of eight full turns minus 160 degrees over 2 seconds.
			Vector3 toAngle = new Vector3(0,0,360 * 8 - 160);
			TweenParms tp = new TweenParms();
			tp.Prop("rotation", toAngle, true);
			tp.Ease(EaseType.Linear);
			HOTween.To(manmc.gameObject.transform, 2, tp.OnComplete(tweenOver, false ));
			
			// Restores normal gravity before launching the body upward.
			if(GameData.getInstance().gDir != 1) {
				GameData.getInstance().gDir = 1;
				refreshGravity();
			}

			// The trigger collider lets the body pass through geometry while velocity 500 lifts
			// it; isDead blocks repeat calls and further input.
			GetComponent<CapsuleCollider>().isTrigger = true;
			rigidbody.velocity = new Vector3(0, 500, 0);
			isDead = true;
		}
	}

	void OnTriggerEnter(Collider collider) {
		if(!isDead) {
			if(collider.tag == "coin") {
				getAcoin(collider.gameObject);
				print(GameData.getInstance().starCollected + "nstar");
				GameManager.getInstance().playSfx("pickstar");
			}
		}
	}

	private void getAcoin(GameObject coin) {
		// The coin flies to pbrCoin, one unit further on z, then coinOver destroys it.
		Vector3 toPos = new Vector3(this.pbrCoin.transform.position.x, this.pbrCoin.transform.position.y,this.pbrCoin.transform.position.z + 1);
		TweenParms tp = new TweenParms();
		tp.Prop("position", toPos);
		tp.Ease(EaseType.Linear);
		HOTween.To(coin.transform, 0.3f, tp.OnComplete( coinOver, coin));
		
		pbrCoin pc = this.pbrCoin.GetComponent<pbrCoin>();
		GameData.getInstance().starCollected ++;
		// Example: 3 stars collected of nStars 5 gives 3 / 3.0 = 1.0.
		pc.myDes = GameData.getInstance().starCollected / (GameData.getInstance().nStars*0.6f);
	}

	private void coinOver(TweenEvent e) {
		GameObject coin = (GameObject)((System.Object[])e.parms)[0];
		Destroy(coin);
	}
	
	public void beAbsorb() {
		if(isDead) return;
		Vector3 toPos = GameObject.Find("spro0").gameObject.transform.position;
		GetComponent<CapsuleCollider>().isTrigger = true;
		rigidbody.useGravity = false;
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		TweenParms tp = new TweenParms();
		Vector3 toPosV = new Vector3(toPos.x, toPos.y, -1);
		tp.Prop("position", toPosV);
		// First moves to spro0 in 0.3s, then shrinks to 0.01 while spinning ten turns over 2s,
		// then calls tweenOver(true).
		Sequence mysequence = new Sequence(new SequenceParms().Loops(1,LoopType.Yoyo));
		mysequence.Append(HOTween.To(manmc.gameObject.transform, 0.3f, tp));
		tp = new TweenParms();
		Vector3 toScale = new Vector3(0.01f,0.01f,1);
		tp.Prop("localScale",toScale);
		Vector3 toAngle = new Vector3(0,0,360 * 10);
		tp.Prop("rotation", toAngle, true);
		tp.Ease(EaseType.Linear);
		mysequence.Append(HOTween.To(manmc.gameObject.transform, 2, tp.OnComplete(tweenOver, true )));
		
		mysequence.Play();
		
		// Set at once, so Update and updateObj stop handling input before the animation ends.
		MainScript.isWin = true;
	}
	public void createBox() {
		
		
		// Remaining icons count spare boxes; with nBoxes 3, icons are removed as ids 1, 2, 3 as
		// the count falls from 3 to 1.
		int cBoxes = GameObject.FindGameObjectsWithTag("boxicon").Length;
		int nId = GameData.getInstance().nBoxes - cBoxes + 1;

		if(cBoxes > 0) {

			Vector3 toPos;
			// Under reversed gravity the box spawns 30 units lower.
			if(GameData.getInstance().gDir == 1) {
				if(grounded) {
					toPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
				} else {
					toPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
				}
			} else {
				if(grounded) {
					toPos = new Vector3(transform.position.x, transform.position.y - 30, transform.position.z);
				} else {
					toPos = new Vector3(transform.position.x, transform.position.y - 30, transform.position.z);
				}
			}


			Util.copyObj("flybox", toPos);
			
			GameData.getInstance().main.playExplosion(new Vector3(toPos.x , toPos.y + 30, toPos.z - 1),  "smoke");
			// After spawning, gravity is reset and the player returns to its start position and
			// initial scale.
			GameData.getInstance().gDir = 1;
			refreshGravity();
			
			transform.localScale = initScale; 
			transform.position = startPos;
			
			GameObject boxicon = GameObject.Find("boxicon_" + nId);
			Destroy(boxicon);
			GameManager.getInstance().playSfx("falldie");
			GameObject.Find("triggerArea").gameObject.GetComponent<TriggerArea>().boxCreated();
			
		}
		
	}
}
