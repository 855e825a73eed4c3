/*
 * Base behaviour for physics-driven objects: every FixedUpdate it records a start position and
 * reads the facing sign, and subclasses call its raycast probes to test for ground under the
 * centre or one side, or for an obstacle ahead. All rays use the global gravity direction from
 * GameData, so they keep working after gravity flips. The virtual ground, reset and restart hooks
 * are left empty for subclasses to fill.
 */
using UnityEngine;

public class BasePhysxObj : MonoBehaviour {

	protected Vector3 initPos = new Vector3(0, 0, 0);
	private float yspeed = 0.1f;	
	public float xspeed = 3;
	public float initXSpeed;
	public bool isPatrol = true;
	protected bool isOnGround;

	public bool canPush = false;
	protected int xsign = 0;



	/// <summary>
	/// Tags are matched with IndexOf, so any tag that is a substring of this string counts, for
	/// example "ground", "flybox" or "box".
	/// </summary>
	string collisionTags = "ground_flybox";
	string collisionTags2 = "strawer";
	string unDestroyObj = "Player_wolf";


	// Use this for initialization

	protected virtual void Start () {}

	void FixedUpdate () {
		updateObj();
	}

	/// <summary>
	/// Subclasses that override this should call it first, because the probes below read xsign.
	/// </summary>
	protected virtual void updateObj(){


		// A zero position marks "not yet captured", so the start position is taken on the first
		// physics step rather than at construction.
		if (initPos == new Vector3(0, 0, 0))
		{
			initPos = this.gameObject.transform.position;
		}
		// Facing comes from the sign of the x scale: a mirrored sprite (negative scale) gives -1.
		xsign = (this.transform.localScale.x > 0)? 1 : -1;
	}

	protected bool isMiddleInAir()
	{
		// Down is -up times gDir, so with gDir -1 the ray points up; length 10.
		RaycastHit[] hits = Physics.RaycastAll(transform.position, -Vector3.up * GameData.getInstance().gDir, 10);
		bool result = true;
		for (int i = 0; i < hits.Length; i ++)
		{
			RaycastHit chit = hits[i];
			if (collisionTags.IndexOf(chit.collider.tag) != -1)
			{
				result = false;
				Renderer renderer = chit.collider.renderer;

				if (renderer)
				{
				}
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Probes 24 units behind the facing side (2 units up); passing reverse -1 moves the probe 24
	/// units ahead instead.
	/// </summary>
	protected bool isSideInAir(int reverse = 1)
	{
		int lenx = 0;
		if (xsign > 0)
		{
			lenx = -24 * reverse;
		}
		else
		{
			lenx = 24 * reverse;			
		}
		Vector3 pos = Util.AddPos(this.transform.position, lenx, 2, 0);
		bool result = true;
		RaycastHit[] hits = Physics.RaycastAll(pos, -Vector3.up * GameData.getInstance().gDir, 10f);
		foreach (RaycastHit chit in hits)
		{
			if (collisionTags.IndexOf(chit.collider.tag) != -1)
			{
				result = false;
				break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Casts a 20-unit ray in the facing direction from 20 units above the pivot; true means
	/// blocked.
	/// </summary>
	protected bool detectForward()
	{
		int xsign = 1;
		if (this.xsign > 0)
		{
			xsign = 1;
		}
		else
		{
			xsign = -1;
		}
		RaycastHit[] hits = Physics.RaycastAll(Util.AddPos(this.transform.position, 0, 20, 0), new Vector3(xsign, 0, 0), 20f);
		bool result = false;
		for (int i = 0; i < hits.Length; i++)
		{
			RaycastHit hit = hits[i];
			string ctag = hit.collider.tag;
			if (collisionTags.IndexOf(ctag) != -1)
			{
				if (canPush)
				{
					// A pushable object does not treat a box as a wall, but the loop still stops
					// at this first matching hit.
					if (ctag == "box")
					{
					}
					else
					{
						result = true;
					}
				}
				else{
					result = true;
				}
				break;
			}
		}
		return result;
	}
	
	public virtual void setIsOnGround(){}
	public virtual void setIsNotOnGround(){}
	public virtual void reset(){}
	public virtual void restart(){}
}
