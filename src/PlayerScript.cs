/*
 * Moves a 2D player body with mouse drags and arrow keys, with a camera that follows it
 * vertically. Update turns input into direction flags and forces through the Act methods, damps
 * the body when input stops and eases it toward whole-number positions once it is still.
 * FixedUpdate stores the body's velocity in the static PlayerVelo, which the Act methods read to
 * cancel a reversal. Trigger and collision handlers dig soil, collect items, toggle water mode and
 * call Dead.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerScript : MonoBehaviour
{
	public int Speed;
	Rigidbody2D Rgd; Vector2 FirstTouch;
	float SpeedKat;

	public Collider2D[] OColl;

	public Camera Cam; 
	Rigidbody2D CamRgd;
	public static Vector2 PlayerVelo;

	public bool IsUp, IsDown, IsLeft, IsRight, IsTouch;

	public SpriteRenderer objScreenSize;

	public GameObject Body; Animator BodyAnim;
	bool IsMoving;
	bool IsInWater;

	void Start()
	{
		IsInWater = false;
		IsMoving = false;
		Rgd = GetComponent<Rigidbody2D>();
		Cam = Camera.main;

		CamRgd = Cam.GetComponent<Rigidbody2D>();
		// Half the visible height in world units, so objScreenSize's width fills the screen: a
		// 10-unit sprite at 1080x1920 gives 10 * 1920 / 1080 * 0.5 ≈ 8.89.
		Cam.orthographicSize = objScreenSize.bounds.size.x * Screen.height / Screen.width * 0.5f;

		BodyAnim = Body.GetComponent<Animator>();

	}
	void Update()
	{

		if (GameManager.IsGameOn)
		{
			if (IsLeft || IsRight || IsUp || IsDown)
			{
				IsMoving = true;
				BodyAnim.speed = (Mathf.Abs(PlayerVelo.x) + Mathf.Abs(PlayerVelo.y)) * 0.5f;
			}
			else
			{
				if (IsMoving)
				{

					BodyAnim.speed = 1;
				}
				IsMoving = false;

			}
			BodyAnim.SetBool("IsMoving", IsMoving);
		}

		if (IsInWater == false)
		{
			// Drag distance in pixels times 0.02, so a 200 px drag adds 4 to Speed; a value above
			// 8 is replaced by 8 on the following frame.
			if (SpeedKat <= 8)
			{
				SpeedKat = Vector2.Distance(FirstTouch, Input.mousePosition) * 0.02f;
			}
			else
			{
				SpeedKat = 8;
			}
		}
		else
		{
			// In water the factor is far smaller: the same 200 px drag adds only 0.2.
			SpeedKat = Vector2.Distance(FirstTouch, Input.mousePosition) * 0.001f;
		}

		if (GameManager.IsGameOn)
		{
			if (GameManager.IsPaused == false)
			{
				// KeyControl runs before TouchControl sets IsTouch, so a key pressed this frame
				// acts from the next frame.
				KeyControl();
				TouchControl();
			}
		}
		else
		{
			if (IsTouch)
			{
				IsTouch = false;
			}
		}
		if (IsTouch == false)
		{
			// Without input, velocity loses 5% per frame; Unity's Vector2 comparison is
			// approximate, so a tiny leftover velocity counts as stopped and snapping then begins.
			if (Rgd.velocity != Vector2.zero)
			{
				Rgd.velocity = new Vector2(Mathf.Lerp(Rgd.velocity.x, 0, 0.050f), Mathf.Lerp(Rgd.velocity.y, 0, 0.050f));
			}
			else
			{
				transform.position = new Vector2(Mathf.Lerp(transform.position.x, Mathf.Round(transform.position.x), 0.05f),
										 Mathf.Lerp(transform.position.y, Mathf.Round(transform.position.y), 0.05f));


			}
			if (Rgd.velocity.y != 0)
			{
				Cam.transform.position = new Vector3(0,
				Mathf.Lerp(Cam.transform.position.y, transform.position.y, 0.02f),
				-10);
			}

		}


	}

	
	void FixedUpdate()
	{
		PlayerVelo = Rgd.velocity;

		float CamPlay = Cam.transform.position.y - transform.position.y;
		if (GameManager.IsGameOn)
		{
			// A gap of more than 4 units pushes the camera back with a force equal to the gap:
			// camera at 0 and player at 6 give CamPlay -6 and an upward force of 6.
			if (CamPlay < -4f)
			{
				CamRgd.AddForce(Vector2.up * Mathf.Abs(CamPlay));
			}
			else if (CamPlay > 4f)
			{
				CamRgd.AddForce(Vector2.down * Mathf.Abs(CamPlay));
			}
			else
			{

				CamRgd.velocity = new Vector2(CamRgd.velocity.x, Mathf.Lerp(CamRgd.velocity.y, 0, 0.05f));
			}



		}

	}

	void TouchControl()
	{

		// Input.anyKey also counts held mouse buttons, so a press starts a drag and fixes its
		// origin in FirstTouch.
		if (Input.anyKey && IsTouch == false)
		{
			IsTouch = true;
			FirstTouch = Input.mousePosition;
		}
		if (Input.anyKey == false && IsTouch)
		{
			IsTouch = false;
			IsLeft = false;
			IsRight = false;
			IsUp = false;
			IsDown = false;
		}

		if (Input.GetMouseButton(0) && IsTouch)
		{
			float RuleX = Mathf.Abs(Input.mousePosition.x - FirstTouch.x);
			float RuleY = Mathf.Abs(Input.mousePosition.y - FirstTouch.y);

			// The dominant axis picks the direction: a drag from (100, 100) to (40, 120) gives
			// RuleX 60 and RuleY 20, so it goes left and cancels right; equal offsets pick none.
			if (Input.mousePosition.x < FirstTouch.x && RuleX > RuleY)
			{
				ActLeft();
				if (IsRight)
				{
					NotRight();
				}
			}
			if (Input.mousePosition.x > FirstTouch.x && RuleX > RuleY)
			{
				ActRight();
				if (IsLeft)
				{
					NotLeft();
				}
			}
			if (Input.mousePosition.y < FirstTouch.y && RuleY > RuleX)
			{
				ActDown();

				if (IsUp)
				{
					NotUp();
				}
			}
			if (Input.mousePosition.y > FirstTouch.y && RuleY > RuleX)
			{
				ActUp();

				if (IsDown)
				{
					NotDown();
				}
			}

		}
		if (Input.GetMouseButtonUp(0) && IsTouch)
		{

			IsTouch = false;
			IsLeft = false;
			IsRight = false;
			IsUp = false;
			IsDown = false;
		}
	}
	void KeyControl()
	{

		// Arrow keys act only while IsTouch is set, which needs a key to be held already.
		if (IsTouch)
		{
			if (Input.GetKey("left"))
			{
				ActLeft();
			}
			if (Input.GetKey("right"))
			{
				ActRight();
			}
			if (Input.GetKey("up"))
			{
				ActUp();
			}
			if (Input.GetKey("down"))
			{
				ActDown();
			}

		}
	}

	public void ActLeft()
	{
		IsLeft = true;

		// Movement stays on one axis; a reversal, judged by the last physics step's velocity, also
		// zeroes this axis before the force, which is added every frame the direction holds.
		Rgd.velocity = new Vector2(Rgd.velocity.x, 0);

		if (PlayerVelo.x > 0)
		{
			Rgd.velocity = new Vector2(0, Rgd.velocity.y);
		}
		Rgd.AddForce(Vector2.left * (Speed + SpeedKat));

		// Turns the body to face left only when its x scale is exactly 0.5.
		if (Body.transform.localScale.x == 0.5f)
		{
			Body.transform.localScale = new Vector2(-0.5f, 0.5f);
		}
	}

	public void NotLeft()
	{
		IsLeft = false;
	}

	public void ActRight()
	{
		IsRight = true;
		Rgd.velocity = new Vector2(Rgd.velocity.x, 0);
		if (PlayerVelo.x < 0)
		{
			Rgd.velocity = new Vector2(0, Rgd.velocity.y);
		}
		Rgd.AddForce(Vector2.right * (Speed + SpeedKat));
		if (Body.transform.localScale.x == -0.5f)
		{
			Body.transform.localScale = new Vector2(0.5f, 0.5f);
		}
	}

	public void NotRight()
	{
		IsRight = false;
	}

	public void ActUp()
	{
		IsUp = true;
		Rgd.velocity = new Vector2(0, Rgd.velocity.y);
		if (PlayerVelo.y < 0)
		{
			Rgd.velocity = new Vector2(Rgd.velocity.x, 0);
		}
		Rgd.AddForce(Vector2.up * (Speed + SpeedKat));
	}

	public void NotUp()
	{
		IsUp = false;
	}

	public void ActDown()
	{
		IsDown = true;
		Rgd.velocity = new Vector2(0, Rgd.velocity.y);
		if (PlayerVelo.y > 0)
		{
			Rgd.velocity = new Vector2(Rgd.velocity.x, 0);
		}
		Rgd.AddForce(Vector2.down * (Speed + SpeedKat));
	}

	public void NotDown()
	{
		IsDown = false;
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.name == "Enter")
		{
			Destroy(col.gameObject);
			GameManager.ChangeLevel();
		}
	}
	void OnTriggerStay2D(Collider2D col)
	{
		if (col.tag == "Soil")
		{
			if (IsTouch)
			{
				col.GetComponent<SoilScript>().AddPart();
			}
		}
		if (col.tag == "Water")
		{
			IsInWater = true;
		}

	}
	void OnTriggerExit2D(Collider2D col)
	{
		if (col.tag == "Water")
		{
			IsInWater = false;
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "Dash" || col.tag == "Brick")
		{
			if (Mathf.Abs(Rgd.velocity.x) >8 || Mathf.Abs(Rgd.velocity.y) > 8)
			{
				AudioManager.Huh1.Play();
			}
		}
		if (col.tag == "Water")
		{
			// Velocity is zeroed only when entering water from dry ground, not on entering a
			// second water trigger.
			if (IsInWater == false)
			{
				Rgd.velocity = Vector2.zero;
			}
		}
		if (col.tag == "Soil")
		{
			if (IsTouch)
			{
				// Digging happens only while a drag is held; each dig sound gets a pitch between
				// 0.8 and 1.2.
				col.GetComponent<SoilScript>().AddPart();
				AudioManager.SoilSound.pitch =Random.Range(0.8f,1.2f);
				AudioManager.SoilSound.Play();
			}
		}
		if (col.tag == "Diamond" && col.GetComponent<DiamondScript>().IsTaken == false)
		{
			col.GetComponent<DiamondScript>().Taken();
			AudioManager.DiamondSound.Play();
		}
		if (col.tag == "LandMine")
		{
			col.GetComponent<DynamiteScript>().Exp();
			Dead();
		}
		if (col.tag == "Fire")
		{
			GameObject fire = Instantiate(GameManager.FireST, transform.position, Quaternion.identity);
			fire.transform.parent = transform;
			Dead();
		}


		if (col.tag == "Box" && GameManager.IsGameOn)
		{
			if (col.GetComponent<BoxScript>().IsTaken == false)
			{
				GameManager.TakeDynamite(col.GetComponent<BoxScript>().Say);
				col.GetComponent<BoxScript>().Take();
			}
		}
	}

	public void Dead()
	{
		BodyAnim.SetBool("IsMoving", false);
		BodyAnim.SetTrigger("Dead");
		Rgd.constraints = RigidbodyConstraints2D.None;
		Rgd.gravityScale = 2;
		// Released constraints let the body tumble; the int Random.Range excludes 400, so the
		// sideways push runs from -400 to 399 with a fixed 400 upward.
		Rgd.AddForce(new Vector2(Random.Range(-400, 400), 400));
		AudioManager.Huh2.Play();
		GameManager.Manager.GetComponent<GameManager>().GameEnd();

	}

}
