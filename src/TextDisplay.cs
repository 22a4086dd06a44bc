/*
 * Every frame, writes one readout to this object's TextMesh, chosen by show: heading, offset x or
 * z position, a fixed temperature, or a radiation value. The radiation value rises as the rover
 * nears chbutton once State's keys are solved.
 */
using System;
using UnityEngine;

[Serializable]
public class TextDisplay : MonoBehaviour
{
	private GameObject rover;
	
	public string show;
	
	public State state;
	
	private float nextFire;
	
	private float fireRate;
	
	private float rnum;
	
	public TextDisplay()
	{
		fireRate = 0.05f;
	}
	
	public virtual void  Start()
	{
		state = (State) GameObject.Find("level").GetComponent(typeof(State));
		rover = GameObject.Find("roverbase");
	}
	
	public virtual void  Update()
	{
		string txt = string.Empty;
		
		if (show == "dir"){
			txt = "vct: "+ rover.transform.eulerAngles.y;
		}
		if (show == "x"){
			// Adds fixed offsets to the world coordinates; the z readout is labelled ply.
			txt = "plx: "+ (rover.transform.position.x + 32.112f );
		}
		if (show == "z"){
			txt = "ply: "+ (rover.transform.position.z + 223.335f );
		}
		if (show == "tmp"){
			txt = "tmp: -8c";
		}
			
		
		// rnum is refreshed at most every fireRate (0.05) seconds.
		if(Time.time > nextFire)
		{
			nextFire = Time.time + fireRate;
			Rand();
		}
		
		if( show == "rad")
		{
			if(state.key1 == 180 && state.key2 == 90)
			{
				float dist = Vector3.Distance(GameObject.Find("roverbase").transform.position, GameObject.Find("chbutton").transform.position);
				// For example, a distance of 40 gives 8.22 plus rnum, which lies between -1 and 1.
				float rad = 48.22f - dist;
				txt = "rad: " + (rad + rnum);
			}
			else
			{
				txt = "rad: 0.0";
			}
		}
			
		 // If show matches none of the cases, the text is set to an empty string.
		 GetComponent<TextMesh>().text =  txt;
	}
	
	public virtual void  Rand()
	{
		rnum = UnityEngine.Random.value;
		rnum = Mathf.Sin(Time.time);
	}
	
	public virtual void  Main()
	{
	}
}
