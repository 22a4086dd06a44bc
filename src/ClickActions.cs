/*
 * Turns mouse clicks on scene objects into menu commands or rover actions named by the action
 * string. Rover actions are guarded by State's lock and ending flags. OnMouseUpAsButton sets the
 * lock and dispatches the action with SendMessage. Each action's iTween tween then calls CanAction
 * when it completes, and CanAction clears the lock, so only one action runs at a time. While the
 * rover drives, Update jitters the rover camera base to give a rumble effect.
 */
using System;
using UnityEngine;

[Serializable]
public class ClickActions : MonoBehaviour
{
	public GameObject rover;
	
	public string action;
	
	/// <summary>
	/// Set by StartRumble and cleared by StopRumble; while true, Update calls Rumble every
	/// shakeRate seconds.
	/// </summary>
	private bool rumble;
	
	private float nextShake;
	
	private float shakeRate;
	
	private GameObject rovercam;
	
	private GameObject rovercamprobe;
	
	private GameObject rovercamactual;
	
	public State state;
	
	private float distFront;
	
	public ClickActions()
	{
		shakeRate = 0.05f;
	}
	
	public virtual void  Start()
	{
		rover = GameObject.Find("roverbase");
		rovercam = GameObject.Find("rcambase");
		rovercamprobe = GameObject.Find("RoverCamProbe");
		rovercamactual = GameObject.Find("RoverCam");
		
		
		
		if(GameObject.Find("level")){
		 state = (State) GameObject.Find("level").GetComponent(typeof(State));
		 // Lowers the rover to y = -1 over 7 seconds with the lock left as it is. CanAction runs
		 // at the end, which also parks the act marker and clears the lock.
		 iTween.MoveTo(rover, iTween.Hash("y", - 1.0f, "time", 7.0f, "easeType", "linear", "oncomplete", "CanAction", "oncompletetarget", this.gameObject));	
		}
	}
	
	public virtual void  Update()
	{
		// With shakeRate 0.05, the camera is re-jittered about 20 times a second while rumble is
		// set.
		if(Time.time > nextShake && rumble)
		{
			nextShake = Time.time + shakeRate;
			Rumble();
		}
		
		if (Input.GetKey("escape")) 
       	{
        	 Application.LoadLevel("menu");
        }
	}
	
	public virtual void  OnMouseUpAsButton()
	{
		if(action == "startgame")
		{
			Application.LoadLevel("main");
			return;
		}
		
		if(action == "quit")
		{
			Application.Quit();
			return;
		}
		
		
		// Menu actions above run even without a State; rover actions are ignored while another
		// action holds the lock or the ending sequence has started.
		if(state.@lock == true || state.ending == true)
		{
			return;
		}
		
		
		
		if( ! string.IsNullOrEmpty(action))
		{
			// Moves the act marker to this control's x and y while its action runs. CanAction
			// moves it back out to 100, 100.
			Vector3 actPos = GameObject.Find("act").transform.position;
			actPos.x = this.gameObject.transform.position.x ;
			actPos.y = this.gameObject.transform.position.y ;
			GameObject.Find("act").transform.position = actPos;
		
			// The lock must be set before dispatching, because the action's completion callback
			// CanAction is what releases it.
			state.@lock = true;
			this.SendMessage(action);
		}
	}
	
	public virtual void  MoveFwd()
	{

		Debug.Log("Trying to move forward");
		
		RaycastHit hit = new RaycastHit();
		float h = 5.0f;
	
		// Measures clearance along the line from RoverCam to RoverCamProbe. If nothing is hit, h
		// stays at 5, which counts as clear.
		if(Physics.Linecast(rovercamactual.transform.position, rovercamprobe.transform.position, out hit ))
		{
			h = hit.distance;
		}
		
		Debug.Log(h);
		
		// A move needs more than 3 units of clearance. For example, a hit at distance 2.5 skips
		// the move and calls CanAction at once, so the lock is still released.
		if(h > 3.0f)
	 	{
	 		Debug.Log("Moving forward");
	 		StartRumble();
	 		iTween.MoveBy(rover, iTween.Hash("z", 4f, "time", 2.0f, "easeType", "linear", "oncomplete", "CanAction", "oncompletetarget", this.gameObject));
	 	}
	 	else
	 	{
	 		CanAction();
	 	}
	}
	
	public virtual void  MoveBwd()
	{
		Debug.Log("Moving backward");
		StartRumble();
		iTween.MoveBy(rover, iTween.Hash("z", -4f, "time", 2.0f, "easeType", "linear", "oncomplete", "CanAction", "oncompletetarget", this.gameObject));
	}
	
	public virtual void  RotLeft()
	{
		
	
		Debug.Log("Rotate left");
		
		// iTween RotateBy takes fractions of a full turn, so 0.25 is a 90 degree turn over 2
		// seconds. No rumble is started for rotations.
		iTween.RotateBy(rover, iTween.Hash("y", - 0.25f, "time", 2.0f, "easeType", "linear", "oncomplete", "CanAction", "oncompletetarget", this.gameObject));
		

	}
	
	public virtual void  RotRight()
	{
		Debug.Log("Rotate right");
		iTween.RotateBy(rover, iTween.Hash("y", 0.25f, "time", 2.0f, "easeType", "linear", "oncomplete", "CanAction", "oncompletetarget", this.gameObject));

	}
	
	/// <summary>
	/// The completion target for every rover action: it parks the act marker, stops the camera
	/// jitter and releases the lock.
	/// </summary>
	public virtual void  CanAction()
	{
		Vector3 actPos = GameObject.Find("act").transform.position;
		actPos.x = 100 ;
		actPos.y = 100 ;
		GameObject.Find("act").transform.position = actPos;
		
		Debug.Log("Stopping rumble");
		StopRumble();
		state.@lock = false;
		
	}
	
	public virtual void  StartRumble()
	{
		rumble = true;
		
	}
	
	public virtual void  StopRumble()
	{
		rumble = false;
		// Resets the camera base to its rest position so no jitter offset is left behind.
		rovercam.transform.localPosition = new Vector3(0,0,0);
		
		
	}
	
	public virtual void  Rumble()
	{
		// The offset is random within a sphere of radius 0.02 around the rest position.
		rovercam.transform.localPosition = new Vector3(0, 0, 0) + UnityEngine.Random.insideUnitSphere * 0.02f;
	}
	
	public virtual void  Poke()
	{
		GameObject poker = GameObject.Find("robitarm");
		// Punches the arm down 0.7 on y and back over 2 seconds. A hit on a pokey collider during
		// the punch triggers ButtonPoke.
		iTween.PunchPosition(poker, iTween.Hash("y", -0.7f, "time", 2.0f, "easeType", "linear", "oncomplete", "CanAction", "oncompletetarget", this.gameObject));	
	}
	
	public virtual bool IsUnBlocked()
	{
		Vector3 fwd = rovercamprobe.transform.TransformDirection(Vector3.forward);
       
       RaycastHit hit = new RaycastHit();
 
		Ray ray = new Ray(rovercamprobe.transform.position, fwd);
		
		
       if (Physics.Raycast(ray, out hit, 3.0f ))
       {
           Debug.Log("Blocked");
           Debug.Log(hit.distance);
           GameObject.Find("debug").transform.position = hit.point;
           
           
           if(hit.distance < 2.2f)
           {
           	return false;
           }
           else
           {
           	return true;	
           }
       }
       else
       {
       		return true;	
       }
	}
	
	public virtual void  Main()
	{
	}

}
