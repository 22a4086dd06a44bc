/*
 * When an object named pokey collides with this one, it sends the configured action name as a
 * message to the State component on level.
 */
using System;
using UnityEngine;

[Serializable]
public class ButtonPoke : MonoBehaviour
{
	public State state;
	
	public string action;
	
	public virtual void  Start()
	{
		state = (State) GameObject.Find("level").GetComponent(typeof(State));
	}

	public virtual void  Update()
	{
	}
	
	public virtual void  OnCollisionEnter( Collision other )
	{
		if(other.gameObject.name == "pokey")
		{
			state.SendMessage(action);
		}
	}
	
	public virtual void  Main()
	{
	}
}
