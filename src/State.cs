/*
 * Holds the level's shared puzzle flags and carries out the actions that ButtonPoke sends by name:
 * doors, bridge positions, key rotations and the final scene. Key1 and key2 step by 45 degrees
 * with each press and wrap at 360. When key1 is 180 and key2 is 90, Update shows zzbutton, the
 * CheckKey callbacks start RadWarn, and TextDisplay begins reporting radiation. Fizz briefly shows
 * the vhs overlay as feedback after most actions. ClickActions reads lock and ending to refuse
 * clicks while an action or the ending is in progress.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class State : MonoBehaviour
{
	public bool ending;
	
	/// <summary>
	/// Set and cleared by ClickActions around each rover action.
	/// </summary>
	public bool @lock;
	
	public bool door1open;
	
	public bool hdooropen;
	
	public bool finaltrigger;
	
	/// <summary>
	/// Tracked angles in degrees, always one of 0, 45, …, 315; these are compared exactly, not the
	/// object's real rotation.
	/// </summary>
	public float key1;
	
	public float key2;
	
	public bool keyrotating;
	
	public virtual void  Start()
	{
		key1 = 0;
		key2 = 0;
	}
	
	public virtual void  Update()
	{
		// Runs every frame: zzbutton sits at z -0.0131 only while both keys are at their target
		// angles, otherwise it is pushed out to z 200.
		if(key1 == 180 && key2 == 90)
		{
			Vector3 pos = GameObject.Find("zzbutton").transform.localPosition;
			pos.z = -0.0131f;
			GameObject.Find("zzbutton").transform.localPosition = pos;
		}
		else
		{
			Vector3 pos = GameObject.Find("zzbutton").transform.localPosition;
			pos.z = 200;
			GameObject.Find("zzbutton").transform.localPosition = pos;
		}
	}

		    
	
	public virtual void  door1()
	{
		// One-shot: once open, further pokes do nothing.
		if (door1open == true)
		{
			
			return;
		}
		
		GameObject	door = GameObject.Find("door1");
		
		 iTween.MoveBy(door, iTween.Hash("z", -4f, "time", 2.0f, "easeType", "linear"));	
		
		
		
		door1open = true;
		
		StartCoroutine(Fizz());
	}
	
	public virtual void  hdoorbutton()
	{
		if (hdooropen == true)
		{
			
			return;
		}
		
		GameObject	door = GameObject.Find("rdoor");
		
		 iTween.MoveBy(door, iTween.Hash("y", -4f, "time", 2.0f, "easeType", "linear"));	
		
		
		
		hdooropen = true;
		
		StartCoroutine(Fizz());
	}
	
	public virtual void  finaldoor()
	{
		// Only works after bridgepos3 has set finaltrigger. Unlike the other doors it has no open
		// flag, so each call while triggered starts another move.
		if(finaltrigger == true)
		{
		
		 GameObject	door = GameObject.Find("chdoor");
		
		iTween.MoveBy(door, iTween.Hash("y",-4f, "time", 2.0f, "easeType", "linear"));	
		
		
		
		
		StartCoroutine(Fizz());
		}
	}
	
	public virtual void  bridgepos1()
	{
		GameObject	bridge = GameObject.Find("bridge");
		
		// MoveTo sets an absolute z, so the bridge positions 42.28, 66.28 and 50.28 can be reached
		// in any order.
		iTween.MoveTo(bridge, iTween.Hash("z", 42.28f, "time", 5.0f, "easeType", "linear"));	
		
		StartCoroutine(Fizz());
	}
	
	public virtual void  bridgepos2()
	{
		GameObject	bridge = GameObject.Find("bridge");
		
		iTween.MoveTo(bridge, iTween.Hash("z", 66.28f, "time", 5.0f, "easeType", "linear"));	
		
		StartCoroutine(Fizz());
	}
	
	/// <summary>
	/// Sets ending at once, so ClickActions refuses further clicks. It then fizzes three times,
	/// shows vhs for good, then nosig, and loads menu after 2+1+1+2+5 = 11 seconds.
	/// </summary>
	public virtual IEnumerator finalscene()
	{
		//End the game
		ending = true;
		
		GameObject	ass = GameObject.Find("cfoo");
		
		iTween.MoveTo(ass, iTween.Hash("y", 0f, "time", 6.0f, "easeType", "linear"));	
		
		StartCoroutine(Fizz());
		
		yield return new WaitForSeconds(2);
		
		StartCoroutine(Fizz());
		
		yield return new WaitForSeconds(1);
		
		StartCoroutine(Fizz());
		
		yield return new WaitForSeconds(1);
		
		// The last Fizz ended after 0.5 of the 1 second wait, so this setting stays.
		Vector3 vhsPos = GameObject.Find("vhs").transform.localPosition;
		vhsPos.y = 0;
		GameObject.Find("vhs").transform.localPosition = vhsPos;
		
		yield return new WaitForSeconds(2);
		
		Vector3 nosigPos = GameObject.Find("nosig").transform.localPosition;
		nosigPos.x = 0;
		GameObject.Find("nosig").transform.localPosition = nosigPos;
		
		yield return new WaitForSeconds(5);
		Application.LoadLevel("menu");
	}
	
	public virtual void  bridgepos3()
	{
		GameObject	bridge = GameObject.Find("bridge");
		
		iTween.MoveTo(bridge, iTween.Hash("z", 50.28f, "time", 5.0f, "easeType", "linear"));	
		
		StartCoroutine(Fizz());
		
		// Arms finaldoor and raises fdoorbutton to y 0.
		finaltrigger = true;
		Vector3 buttonPos = GameObject.Find("fdoorbutton").transform.localPosition;
		buttonPos.y = 0;
		GameObject.Find("fdoorbutton").transform.localPosition = buttonPos;
	}
	
	public virtual void  key1rot()
	{
		
		// Ignores presses while either key is still turning. CheckKey1 or CheckKey2 clears the
		// flag when the turn ends.
		if(keyrotating == true)
		{
			return;
		}
		
		// Hides this key's active indicator during the turn. CheckKey1 shows it again only if the
		// key lands on its target.
		Vector3 activePos = GameObject.Find("key1active").transform.position;
		activePos.y = 100;
		GameObject.Find("key1active").transform.position = activePos;
		
		keyrotating = true;
		
		GameObject	key1block = GameObject.Find("key1");
		
		// An iTween RotateBy of 0.125 turns is 45 degrees, matching the key1 += 45 step below.
		iTween.RotateBy(key1block, iTween.Hash("x", 0.125f, "time", 2.0f, "easeType", "linear", "oncomplete", "CheckKey1", "oncompletetarget", this.gameObject));	
		
		
		
		// The angle updates at once, not at the end of the tween. For example, four presses go 45,
		// 90, 135, 180, and eight presses wrap back to 0.
		key1+=45;
		
		if(key1==360){
			key1=0;
		}
	}
	
	public virtual void  key2rot()
	{
		
		if(keyrotating == true)
		{
			return;
		}
		
		Vector3 activePos = GameObject.Find("key2active").transform.position;
		activePos.y = 100;
		GameObject.Find("key2active").transform.position = activePos;
		
		keyrotating = true;
		
		GameObject	key2block = GameObject.Find("key2");
		
		iTween.RotateBy(key2block, iTween.Hash("x", 0.125f, "time", 2.0f, "easeType", "linear", "oncomplete", "CheckKey2", "oncompletetarget", this.gameObject));	
		
		key2+=45;
		
		if(key2==360){
			key2=0;
		}
	}
	
	public virtual void  CheckKey1()
	{
		// Key1's target is 180 degrees, that is, four presses from 0.
		if(key1 == 180)
		{
			Vector3 activePos = GameObject.Find("key1active").transform.position;
			activePos.y = 0;
			GameObject.Find("key1active").transform.position = activePos;
			StartCoroutine(Fizz());
		}
		else
		{
			Vector3 activePos = GameObject.Find("key1active").transform.position;
			activePos.y = 100;
			GameObject.Find("key1active").transform.position = activePos;
		}
		
		keyrotating = false;
		
		// Checked here and in CheckKey2, so the warning starts whichever key completes the
		// combination.
		if(key1 == 180 && key2 == 90)
		{
			StartCoroutine(RadWarn());
		}
	}
	
	public virtual void  CheckKey2()
	{
		// Key2's target is 90 degrees, that is, two presses from 0.
		if(key2 == 90)
		{
			Vector3 activePos = GameObject.Find("key2active").transform.position;
			activePos.y = 0;
			GameObject.Find("key2active").transform.position = activePos;
			StartCoroutine(Fizz());
		}
		else
		{
			Vector3 activePos = GameObject.Find("key2active").transform.position;
			activePos.y = 100;
			GameObject.Find("key2active").transform.position = activePos;
		}
		
		keyrotating = false;
		
		if(key1 == 180 && key2 == 90)
		{
			StartCoroutine(RadWarn());
		}
	}
	
	/// <summary>
	/// Flashes txtradwarn by moving it between y -0.275 (shown) and 100 (hidden). It shows three
	/// times for 0.5 s each, then a fourth time for 5 s before hiding.
	/// </summary>
	public virtual IEnumerator RadWarn()
	{
		Vector3 pos;
		
		pos = GameObject.Find("txtradwarn").transform.localPosition;
		pos.y = -0.275f;
		GameObject.Find("txtradwarn").transform.localPosition = pos;
		yield return new WaitForSeconds(0.5f);
		pos = GameObject.Find("txtradwarn").transform.localPosition;
		pos.y = 100;
		GameObject.Find("txtradwarn").transform.localPosition = pos;
		yield return new WaitForSeconds(0.5f);
				
		pos = GameObject.Find("txtradwarn").transform.localPosition;
		pos.y = -0.275f;
		GameObject.Find("txtradwarn").transform.localPosition = pos;
		yield return new WaitForSeconds(0.5f);
		pos = GameObject.Find("txtradwarn").transform.localPosition;
		pos.y = 100;
		GameObject.Find("txtradwarn").transform.localPosition = pos;
		yield return new WaitForSeconds(0.5f);
		
		pos = GameObject.Find("txtradwarn").transform.localPosition;
		pos.y = -0.275f;
		GameObject.Find("txtradwarn").transform.localPosition = pos;
		yield return new WaitForSeconds(0.5f);
		pos = GameObject.Find("txtradwarn").transform.localPosition;
		pos.y = 100;
		GameObject.Find("txtradwarn").transform.localPosition = pos;
		yield return new WaitForSeconds(0.5f);
		
		pos = GameObject.Find("txtradwarn").transform.localPosition;
		pos.y = -0.275f;
		GameObject.Find("txtradwarn").transform.localPosition = pos;
		yield return new WaitForSeconds(5);
	
		pos = GameObject.Find("txtradwarn").transform.localPosition;
		pos.y = 100;
		GameObject.Find("txtradwarn").transform.localPosition = pos;
	}
	
	/// <summary>
	/// Shows the vhs overlay at y 0 for half a second, then moves it to y 20.
	/// </summary>
	public virtual IEnumerator Fizz()
	{
		Vector3 pos = GameObject.Find("vhs").transform.localPosition;
		pos.y = 0;
		GameObject.Find("vhs").transform.localPosition = pos;
        yield return new WaitForSeconds(0.5f);
		pos = GameObject.Find("vhs").transform.localPosition;
		pos.y = 20;
		GameObject.Find("vhs").transform.localPosition = pos;
	}
	
	public virtual void  Main()
	{
	}
}
