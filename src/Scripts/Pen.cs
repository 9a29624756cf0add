/*
 * Manages one rectangular fenced enclosure of farm animals and scores how they are cared for
 * against a feeding schedule. BuildPen must run first, because it sets m_width and m_height, and
 * the placement methods (AddAnimal, SpawnPoo, FindRandomPosition, AdjustToPen, AddZoomObject)
 * measure from m_startPos with those sizes. SetFeedTime fills schedule slots, and CheckFeedTimes
 * maps the controller's current hour and minute to a slot index. FoodDropped, FireStarted,
 * MusicPlayed and PenUpdate then mark animals' fed_correctly for that slot, and CheckIfFed later
 * penalizes missed slots. The controller field has to be assigned before any of these time-based
 * calls.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class Pen
{
	public List<GameObject> m_fence_list;

	public List<GameObject> m_poo_list;

	public List<FarmAnimal> m_animal_list;

	public int m_animal_type;

	public FarmEventType[] m_event_type;

	public Vector3 m_startPos;

	public float m_width;

	public float m_height;

	/// <summary>
	/// Scratch list of positions already accepted by Approx during one AddAnimal call; it is
	/// cleared at the end of that call.
	/// </summary>
	public List<Vector3> m_pos_list;

	public GameObject m_food;

	public FoodContainer m_food_script;

	public GameObject zoomObject;

	public PenZoomer zScript;

	/// <summary>
	/// Each entry holds a schedule slot as x = hour and y = minute.
	/// </summary>
	public Vector2[] m_feed_time;

	public int m_feeding_times;

	public bool[] m_checked_feeding_time;

	public FarmGameController controller;

	public GameObject m_ground;

	public GameObject m_bonfire;

	public GameObject m_grammofon;

	public bool m_poop_time;

	/// <summary>
	/// Holds the passed-minute value of the last cleanup reward, so PenUpdate pays out at most once
	/// per minute value.
	/// </summary>
	public int m_action_completed;

	public ClockType m_clock_mode;

	public Grammofon m_grammofonScript;

	public Bonfire m_fireScript;

	public Pen(Vector3 start, int feeding_times, int type)
	{
		m_fence_list = new List<GameObject>();
		m_poo_list = new List<GameObject>();
		m_animal_list = new List<FarmAnimal>();
		m_pos_list = new List<Vector3>();
		// Starts at -1 so the first PenUpdate comparison differs from any real minute count.
		m_action_completed = -1;
		m_startPos = start;
		m_width = 0;
		m_height = 0;
		m_feeding_times = feeding_times;
		// Both arrays get one slot more than the schedule needs, and that last slot is set to
		// 25:00. CheckFeedTimes and CheckIfFed loop only to m_feeding_times - 1, so they never
		// read the extra index.
		m_feed_time = new Vector2[m_feeding_times + 1];
		m_animal_type = type;
		m_checked_feeding_time = new bool[m_feeding_times + 1];
		// This array has no extra slot, so SetFeedTime's val must stay within 0 to feeding_times -
		// 1.
		m_event_type = new FarmEventType[m_feeding_times];
		m_feed_time[m_feeding_times] = new Vector2(25, 0);
		m_checked_feeding_time[m_feeding_times] = false;
		for (int i = 0; i < m_feeding_times; i++)
		{
			m_checked_feeding_time[i] = false;
		}
	}

	public virtual void BuildPen(GameObject myFence, Vector3 penStart, int hor, int vert, GameObject ground)
	{
		float fenceh = 0;
		// The first fence is added to the list directly rather than through AddFence, so SetFront
		// is never called on it.
		GameObject fence = UnityEngine.Object.Instantiate(myFence, penStart + new Vector3(0, fenceh, 0), Quaternion.identity);
		m_fence_list.Add(fence);
		m_ground = UnityEngine.Object.Instantiate(ground, penStart, Quaternion.identity);
		// Every fence step comes from this instance's collider width, so the prefab needs a
		// Collider. Example: hor 3, vert 2 and width 4 give a 12 by 8 area and 3 + 2 + 3 + 2 = 10
		// fences.
		float fenceWidth = fence.GetComponent<Collider>().bounds.size.x;
		SetArea(fenceWidth * hor, fenceWidth * vert);
		for (int i = 1; i < hor; i++)
		{
			fence = UnityEngine.Object.Instantiate(myFence, penStart + new Vector3(i * fenceWidth, fenceh, 0), Quaternion.identity);
			AddFence(fence.gameObject, false);
		}
		for (int j = 0; j < vert; j++)
		{
			Vector3 loc = penStart + new Vector3(0, fenceh, 0 - j * fenceWidth);
			fence = UnityEngine.Object.Instantiate(myFence, loc, Quaternion.Euler(0, 90, 0));
			AddFence(fence.gameObject, false);
		}
		// The bottom row at z - vert * fenceWidth is the only side passed front = true.
		for (int k = 0; k < hor; k++)
		{
			Vector3 loc2 = penStart + new Vector3(k * fenceWidth, fenceh, 0 - vert * fenceWidth);
			fence = UnityEngine.Object.Instantiate(myFence, loc2, Quaternion.identity);
			AddFence(fence.gameObject, true);
		}
		// The right side sits at x + hor * fenceWidth and is rotated 90 degrees like the left
		// side.
		for (int l = 0; l < vert; l++)
		{
			Vector3 loc3 = penStart + new Vector3(hor * fenceWidth, fenceh, 0 - l * fenceWidth);
			fence = UnityEngine.Object.Instantiate(myFence, loc3, Quaternion.Euler(0, 90, 0));
			AddFence(fence.gameObject, false);
		}
	}

	public virtual void AddFence(GameObject fence, bool front)
	{
		m_fence_list.Add(fence);
		Fence f = fence.GetComponent("Fence") as Fence;
		f.SetFront(front);
	}

	public virtual void SetArea(float w, float h)
	{
		m_width = w;
		m_height = h;
	}

	/// <summary>
	/// Places val animals at random, keeping them at least 10 units apart. If no free spot turns up
	/// within 100 tries, the last candidate is used even if it is close. The loop index i picks
	/// scale and material: 0 uses animal_mat_1, 1 uses animal_mat_2, and anything higher uses
	/// animal_mat_3. The type argument indexes those material arrays and is separate from
	/// m_animal_type.
	/// </summary>
	public virtual void AddAnimal(GameObject animal, int val, float spd, int food_type, int type)
	{
		for (int i = 0; i < val; i++)
		{
			int dist_tries = 0;
			Vector3 animPos;
			while (true)
			{
				Vector3 loc = new Vector3(m_startPos.x, m_startPos.y, m_startPos.z - 4);
				animPos = loc + new Vector3(UnityEngine.Random.Range(2, m_width - 2), 0, -UnityEngine.Random.Range(0, m_height - 7));
				dist_tries++;
				if (!Approx(animPos) || dist_tries >= 100)
				{
					break;
				}
			}
			GameObject a = UnityEngine.Object.Instantiate(
				animal, 
				animPos, 
				Quaternion.Euler(
					0, 
					UnityEngine.Random.Range(0, 360), 
					0));
			a.AddComponent<FarmAnimal>();
			FarmAnimal script = a.GetComponent("FarmAnimal") as FarmAnimal;
			script.SetArea(m_width, m_height, m_startPos);
			script.master = this;
			script.SetSpeed(spd);
			script.SetFeedingTimes(m_feeding_times);
			script.SetSize((Collider)a.GetComponentInChildren(typeof(Collider)));
			script.SetPreferedFood(food_type);
			script.SetScale(i);
			Material mat = i == 0 ? FarmList.instance.animal_mat_1[type] : (i == 1 ? FarmList.instance.animal_mat_2[type] : FarmList.instance.animal_mat_3[type]);
			script.SetMaterial(mat);
			m_animal_list.Add(script);
		}
		// Clearing here means the spacing rule applies only among animals added in the same call.
		m_pos_list.Clear();
	}

	/// <summary>
	/// Has a side effect: a position with no stored point within 10 units is recorded as accepted,
	/// so calling this claims that spot.
	/// </summary>
	public virtual bool Approx(Vector3 pos)
	{
		for (int i = 0; i < m_pos_list.Count; i++)
		{
			if ((double)(Vector3.Distance(m_pos_list[i], pos)) < 10f)
			{
				return true;
			}
		}
		m_pos_list.Add(pos);
		return false;
	}

	public virtual void AddFood(GameObject food)
	{
		m_food = food;
	}

	public virtual void AddBonfire(GameObject fire, Vector3 pos)
	{
		m_bonfire = UnityEngine.Object.Instantiate(fire, pos, Quaternion.identity);
		m_fireScript = m_bonfire.GetComponent("Bonfire") as Bonfire;
		m_fireScript.myPen = this;
	}

	public virtual void AddGrammofon(GameObject grammofon, Vector3 pos)
	{
		m_grammofon = UnityEngine.Object.Instantiate(grammofon, pos, Quaternion.identity);
		m_grammofonScript = m_grammofon.GetComponent("Grammofon") as Grammofon;
		m_grammofonScript.myPen = this;
	}

	public virtual void AddZoomObject(GameObject obj)
	{
		// Places the zoom object at the pen's centre x, 4 units up, and 65% of the way into the
		// pen's depth.
		zoomObject = UnityEngine.Object.Instantiate(obj, m_startPos + new Vector3(m_width / 2, 4, -m_height * 0.65f), Quaternion.identity);
		zScript = zoomObject.GetComponent("PenZoomer") as PenZoomer;
		zScript.SetPen(this);
	}

	/// <summary>
	/// Moves this pen's zoom object down 20 units when zooming in and up 20 when zooming out, so
	/// paired calls cancel out. Example: y 4 becomes -16 and then 4 again. Only the pen passed as
	/// whatPen attracts an animal and toggles its fences.
	/// </summary>
	public virtual void SetZoomedIn(bool state, Pen whatPen)
	{
		zScript.Visibility(false);
		float moveY = !state ? 20f : -20f;
		float newPos;
		newPos = ((Component)zScript).transform.position.y + moveY;
		Vector3 pos = ((Component)zScript).transform.position;
		pos.y = newPos;
		((Component)zScript).transform.position = pos;
		if (RuntimeServices.EqualityOperator(whatPen, this))
		{
			if (state)
			{
				PlayerVisiting();
			}
			HideFront(state);
		}
	}

	public virtual void HideFront(bool state)
	{
		GameObject fence = null;
		for (int i = 0; i < m_fence_list.Count; i++)
		{
			fence = m_fence_list[i];
			Fence fenceScript = fence.GetComponent("Fence") as Fence;
			fenceScript.Hide(state);
		}
	}

	/// <summary>
	/// feedTime is the matching slot index or -1. The nearest animal that is not already feeding
	/// receives the food at ground level. Every animal is then scored: a matching slot plus the
	/// pen's own food type marks the slot fed and adds +1 mood. Any other case, including the right
	/// food at the wrong time, gives -1. Mood changes are skipped once the controller reports an
	/// action already taken.
	/// </summary>
	public virtual void FoodDropped(Vector3 pos, int type, Food currentFood)
	{
		int feedTime = CheckFeedTimes((int)controller.current_time_hrs, (int)controller.current_time_mins);
		GameObject animal = NearestAnimal(pos, true);
		if (animal != null)
		{
			FarmAnimal script = animal.GetComponent("FarmAnimal") as FarmAnimal;
			pos.y = 0;
			script.GotFood(pos, currentFood, feedTime);
		}
		for (int i = 0; i < m_animal_list.Count; i++)
		{
			FarmAnimal ani = m_animal_list[i];
			if (feedTime != -1 && type == m_animal_type)
			{
				ani.fed_correctly[feedTime] = 1;
				if (!controller.GetActionTaken())
				{
					ani.ModMood(1);
				}
			}
			else if (!controller.GetActionTaken())
			{
				ani.ModMood(-1);
			}
		}
	}

	/// <summary>
	/// Scored like FoodDropped but with no food-type check. GUI object 2 is shown above every
	/// animal first, then 3 on a match or 4 on a miss, and those are shown only when mood actually
	/// changes.
	/// </summary>
	public virtual void FireStarted()
	{
		for (int i = 0; i < m_animal_list.Count; i++)
		{
			FarmAnimal ani = m_animal_list[i];
			controller.AddGuiObject(2, ((Component)ani).transform.position + new Vector3(0, 5, 0), ((Component)ani).transform, 0);
		}
		int feedTime = CheckFeedTimes((int)controller.current_time_hrs, (int)controller.current_time_mins);
		for (int j = 0; j < m_animal_list.Count; j++)
		{
			FarmAnimal ani2 = m_animal_list[j];
			if (feedTime != -1)
			{
				Debug.Log("Got FIRE at right time! (this was time " + feedTime + ")");
				ani2.fed_correctly[feedTime] = 1;
				if (!controller.GetActionTaken())
				{
					ani2.ModMood(1);
					controller.AddGuiObject(3, ((Component)ani2).transform.position + new Vector3(0, 5, 0), ((Component)ani2).transform, 0);
				}
			}
			else
			{
				Debug.Log("Got fed at wrong time :(");
				if (!controller.GetActionTaken())
				{
					ani2.ModMood(-1);
					controller.AddGuiObject(4, ((Component)ani2).transform.position + new Vector3(0, 5, 0), ((Component)ani2).transform, 0);
				}
			}
		}
	}

	/// <summary>
	/// Uses the same scoring and GUI sequence as FireStarted.
	/// </summary>
	public virtual void MusicPlayed()
	{
		for (int i = 0; i < m_animal_list.Count; i++)
		{
			FarmAnimal ani = m_animal_list[i];
			controller.AddGuiObject(2, ((Component)ani).transform.position + new Vector3(0, 5, 0), ((Component)ani).transform, 0);
		}
		int feedTime = CheckFeedTimes((int)controller.current_time_hrs, (int)controller.current_time_mins);
		for (int j = 0; j < m_animal_list.Count; j++)
		{
			FarmAnimal ani2 = m_animal_list[j];
			if (feedTime != -1)
			{
				Debug.Log("Got MUSIC at right time! (this was time " + feedTime + ")");
				ani2.fed_correctly[feedTime] = 1;
				if (!controller.GetActionTaken())
				{
					ani2.ModMood(1);
					controller.AddGuiObject(3, ((Component)ani2).transform.position + new Vector3(0, 5, 0), ((Component)ani2).transform, 0);
				}
			}
			else
			{
				Debug.Log("Got Music at wrong time :(");
				if (!controller.GetActionTaken())
				{
					ani2.ModMood(-1);
					controller.AddGuiObject(4, ((Component)ani2).transform.position + new Vector3(0, 5, 0), ((Component)ani2).transform, 0);
				}
			}
		}
	}

	/// <summary>
	/// Drops one poo per animal at ground level, between a quarter and 70% of the pen's depth. With
	/// no animals nothing spawns and m_poop_time stays as it was.
	/// </summary>
	public virtual void SpawnPoo(GameObject poo)
	{
		for (int i = 0; i < m_animal_list.Count; i++)
		{
			// Depth band example: height 16 gives z between startPos.z - 4 and startPos.z - 11.2.
			Vector3 p = new Vector3(m_startPos.x + UnityEngine.Random.Range(2, m_width - 2), 0, m_startPos.z - UnityEngine.Random.Range(m_height / 4, m_height * 0.7f));
			GameObject pooObject = UnityEngine.Object.Instantiate(poo, p, Quaternion.identity);
			Poo p2 = pooObject.GetComponent("Poo") as Poo;
			p2.SetModel(m_animal_type);
			p2.SetMaster(this);
			p2.SetTimer(10);
			m_poo_list.Add(pooObject);
			m_poop_time = true;
		}
	}

	public virtual GameObject SpawnFood(Vector3 pos)
	{
		GameObject food = UnityEngine.Object.Instantiate(m_food, pos, Quaternion.identity);
		return food;
	}

	public virtual void PlayerVisiting()
	{
		// Targets the centre of the far edge, 2 units inside the fence. Because the animal found
		// is used without a null check, the pen must hold at least one animal.
		Vector3 pos = new Vector3(m_startPos.x + (m_width / 2), 0, m_startPos.z - m_height + 2);
		GameObject animal = NearestAnimal(pos, false);
		FarmAnimal script = animal.GetComponent("FarmAnimal") as FarmAnimal;
		script.GotAttracted(pos);
	}

	/// <summary>
	/// Scans linearly from a 1000-unit cutoff, so animals 1000 or more units away, or at exactly
	/// distance 0, are never chosen. When feeding is truthy (per RuntimeServices.ToBool), animals
	/// whose feeding flag is set are skipped. Example: animals 3 and 7 units away, the nearer one
	/// feeding, feeding true returns the one at 7. Returns null when nothing qualifies.
	/// </summary>
	public virtual GameObject NearestAnimal(Vector3 pos, object feeding)
	{
		float dist = 1000;
		GameObject found = null;
		for (int i = 0; i < m_animal_list.Count; i++)
		{
			FarmAnimal a = m_animal_list[i];
			float cand = Vector3.Distance(((Component)a).transform.position, pos);
			if (!(cand <= 0) && !(cand >= dist) && (!a.feeding || !RuntimeServices.ToBool(feeding)))
			{
				dist = cand;
				found = ((Component)a).gameObject;
			}
		}
		return dist >= 1000 ? null : found;
	}

	public virtual void SetFeedTime(int hr, int min, FarmEventType @event, int val)
	{
		m_feed_time[val] = new Vector2(hr, min);
		m_event_type[val] = @event;
	}

	/// <summary>
	/// Needs an exact hour and minute match and returns the first matching slot. Example: with
	/// slots 8:00 and 12:30, 12:30 gives 1 and 12:31 gives -1.
	/// </summary>
	public virtual int CheckFeedTimes(int hr, int min)
	{
		for (int i = 0; i < m_feeding_times; i++)
		{
			if ((double)m_feed_time[i].x == (double)hr && (double)m_feed_time[i].y == (double)min)
			{
				return i;
			}
		}
		return -1;
	}

	public virtual Vector3 AdjustToPen(Vector3 pos)
	{
		// Clamps x to between startPos.x + 1 and startPos.x + width - 1, and z to between
		// startPos.z - (height - 1) and startPos.z - height/4 - 1. Example: start 0, width 20 and
		// height 16 turn x -3 into 1, z 0 into -5, and z -20 into -15.
		pos.x = pos.x >= m_startPos.x + 1 ? (pos.x <= m_startPos.x + (m_width - 1) ? pos.x : m_startPos.x + (m_width - 1)) : m_startPos.x + 1;
		pos.z = pos.z >= m_startPos.z - (m_height - 1) ? (pos.z <= m_startPos.z - m_height / 4 - 1 ? pos.z : m_startPos.z - m_height / 4 - 1) : m_startPos.z - (m_height - 1);
		return pos;
	}

	/// <summary>
	/// Each unchecked slot is closed at most once. At the exact minute, one fed animal is enough to
	/// close it with no mood change. Once the slot has passed, it is closed and every animal not
	/// marked fed loses 1 mood. Example: at 12:31, slot 12:30 penalizes its unfed animals. Hours
	/// are compared directly, so there is no wrap past midnight.
	/// </summary>
	public virtual void CheckIfFed(int hr, int min)
	{
		for (int i = 0; i < m_feeding_times; i++)
		{
			if (!m_checked_feeding_time[i])
			{
				if ((double)hr == (double)m_feed_time[i].x && (double)min == (double)m_feed_time[i].y)
				{
					for (int j = 0; j < m_animal_list.Count; j++)
					{
						FarmAnimal ani = m_animal_list[j];
						if (ani.fed_correctly[i] == 1)
						{
							Debug.Log("Feed time " + i + " checked ON TIME");
							m_checked_feeding_time[i] = true;
						}
					}
				}
				else if ((double)hr > (double)m_feed_time[i].x || ((double)hr == (double)m_feed_time[i].x && !((double)min <= (double)m_feed_time[i].y)))
				{
					m_checked_feeding_time[i] = true;
					for (int k = 0; k < m_animal_list.Count; k++)
					{
						FarmAnimal ani2 = m_animal_list[k];
						if (ani2.fed_correctly[i] != 1)
						{
							ani2.ModMood(-1);
						}
					}
				}
			}
		}
	}

	public virtual int GetAnimalType()
	{
		return m_animal_type;
	}

	public virtual GameObject GetFood()
	{
		return m_food;
	}

	public virtual void ModMood(int val)
	{
		for (int i = 0; i < m_animal_list.Count; i++)
		{
			FarmAnimal ani = m_animal_list[i];
			ani.ModMood(val);
		}
	}

	public virtual void AnimalSleep()
	{
		for (int i = 0; i < m_animal_list.Count; i++)
		{
			FarmAnimal ani = m_animal_list[i];
			ani.ForceSleepCall(false);
		}
	}

	public virtual void AnimalWakeUp()
	{
		for (int i = 0; i < m_animal_list.Count; i++)
		{
			FarmAnimal ani = m_animal_list[i];
			ani.WakeUp();
		}
	}

	public virtual void PenUpdate()
	{
		// Rewards cleanup once m_poo_list is empty. m_poop_time is not reset here, so the
		// m_action_completed guard is the only thing limiting the reward to once per passed-minute
		// value.
		if (m_poop_time && m_poo_list.Count == 0 && m_action_completed != controller.GetPassedMinutes())
		{
			m_action_completed = controller.GetPassedMinutes();
			for (int i = 0; i < m_animal_list.Count; i++)
			{
				FarmAnimal ani = m_animal_list[i];
				controller.AddGuiObject(3, ((Component)ani).transform.position + new Vector3(0, 5, 0), ((Component)ani).transform, 0);
				ani.ModMood(1);
				// This gives the same slot for every animal in the loop.
				int feedTime = CheckFeedTimes((int)controller.current_time_hrs, (int)controller.current_time_mins);
				if (feedTime != -1)
				{
					ani.fed_correctly[feedTime] = 1;
				}
			}
			if (StaticController.tutorialStage == TutorialStage.Hamster2)
			{
				controller.ToggleTutorialDisplay(false);
			}
		}
	}

	public virtual Vector3 FindRandomPosition()
	{
		Vector3 position;
		Vector3 loc = new Vector3(m_startPos.x, m_startPos.y, m_startPos.z - m_height / 4);
		// Picks x 2 units inside the side fences and z between height/4 + 2 and height - 2 below
		// startPos.z. Example: height 16 gives a z offset of -6 to -14.
		position = loc + new Vector3(UnityEngine.Random.Range(2, m_width - 2), 0, -UnityEngine.Random.Range(2, m_height * 0.75f - 2));
		return position;
	}

	/// <summary>
	/// Asks animals to drop their food and destroy themselves later, then destroys fences and the
	/// spawned props. m_poo_list and m_food are left untouched.
	/// </summary>
	public virtual void DeleteMe()
	{
		for (int i = 0; i < m_animal_list.Count; i++)
		{
			FarmAnimal ani = m_animal_list[i];
			FarmAnimal s = ((Component)ani).GetComponent("FarmAnimal") as FarmAnimal;
			s.RemoveFood();
			s.DelayedDestroy();
		}
		m_animal_list.Clear();
		for (int j = 0; j < m_fence_list.Count; j++)
		{
			GameObject fence = m_fence_list[j];
			UnityEngine.Object.Destroy(fence.gameObject);
		}
		m_fence_list.Clear();
		UnityEngine.Object.Destroy(m_bonfire);
		UnityEngine.Object.Destroy(m_grammofon);
		UnityEngine.Object.Destroy(zoomObject);
		UnityEngine.Object.Destroy(m_ground);
	}
}
