/*
 * Feeds the level with pooled pattern objects that already exist in the scene; a pattern counts as
 * free while it is inactive, and CreatePattern activates one at the given y. Each call advances
 * Count, which drives background colour blends, staged pattern sets from patternEvent and one-off
 * TargetEvent patterns. Otherwise CreatePattern draws from the current stage or the default
 * Pattern list and avoids repeating the last index picked.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Pairs a pattern count with the background colour blended in when Count reaches it.
/// </summary>
[System.Serializable]
public class BGColor
{
	public int TargetCount;
	public Color Color;
}

public class FootManager : MonoBehaviour 
{
	public exSprite BG;
	public BGColor[] ColorList;
	
	public GameObject[] StartPattern;
	public GameObject[] Pattern;

	public PatternEvent[] patternEvent;
	public PatternEvent2[] TargetEvent;

	private PatternEvent CurrPattern;
	private int CurrCount;

	private int m_PrevIndex = -1;

	public int Count;
	// Use this for initialization
	void Start () 
	{
		int	index = GetRandomPatt(StartPattern, 0,StartPattern.Length);
	
		
		GameObject pat = StartPattern[index];
		pat.transform.position = new Vector3(0,0,-10);
		
		ChildSetActive(pat, true);
		
		index = 0;
		if(Pattern.Length > 1)
			index = GetRandomPatt(Pattern, 0, Pattern.Length);
		
		GameObject next = Pattern[index];
		next.transform.position = new Vector3(0,-800,-10);

		ChildSetActive(next, true);
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	/// <summary>
	/// Tries up to ten random indices in [min, max) for an inactive entry, then scans from the
	/// start, and returns -1 only when every entry is active.
	/// </summary>
	int GetRandomPatt(GameObject[] list, int min, int max)
	{
		int ran = 0;

		int cnt = 0;
		while(cnt < 10)
		{
			cnt++;

			ran = (UnityEngine.Random.Range(min, max));
			GameObject pat = list[ran];

			if(!pat.activeInHierarchy)
			{
				return ran;
			}
		}

		for(int i = 0; i < list.Length; i++)
		{
			if(!list[i].activeInHierarchy)
				return i;
		}
	
		return -1;
	}

	int FreeCount(GameObject[] list)
	{
		int cnt = 0;
		for(int i = 0; i < list.Length; i++)
		{
			if(!list[i].activeInHierarchy)
				cnt++;
		}
		return cnt;
	}
	
	void ChildSetActive(GameObject obj, bool active)
	{		
		obj.SetActive(active);
		// Only direct children are reactivated, which restores children that deactivated
		// themselves during earlier use.
		foreach(Transform o in obj.transform)
		{
			o.gameObject.SetActive(active);
		}
	}

	private GameObject GetDefaultPattern()
	{
		int index = GetRandomPatt(Pattern, 0, Pattern.Length);
		while(m_PrevIndex == index && FreeCount(Pattern) > 1)
		{
			index = GetRandomPatt(Pattern, 0, Pattern.Length);
		}
		m_PrevIndex = index;

		return Pattern[index];
	}
	
	public GameObject CreatePattern(float endY)
	{
		BGColorChange();

		// At most one stage advances per call, once Count reaches that stage's TargetCount.
		if(patternEvent.Length > CurrCount)
		if(patternEvent[CurrCount].TargetCount <= Count)
		{
			CurrPattern = patternEvent[CurrCount];
			CurrCount ++;
		}


		GameObject obj;

		for(int i = 0; i<TargetEvent.Length; i++)
		{
			// Each target event fires once, and IsAction is never cleared in this class.
			if(TargetEvent[i].IsAction)
				continue;

			if(TargetEvent[i].Random)
			{
				// The roll is fresh on every call and excludes MaxCount, so forcing d there
				// guarantees firing: Min 5 and Max 8 may fire at Count 5, 6 or 7 and always fires
				// at 8.
				int d = UnityEngine.Random.Range(TargetEvent[i].MinCount, TargetEvent[i].MaxCount);
				if(Count == TargetEvent[i].MaxCount)
	        		d = Count;

				if(Count == d)
				{
		            int index = GetRandomPatt(TargetEvent[i].Pattern, 0, TargetEvent[i].Pattern.Length);
					
					if(index == -1)
					{
						obj = GetDefaultPattern();
					}
					else
					{
						obj = TargetEvent[i].Pattern[index];
					}
					
					obj.transform.position = new Vector3(0, endY, -10);
					ChildSetActive(obj, true);
					
					TargetEvent[i].IsAction = true;

					Count++;
					return obj;
				}

	        }
	        else if(TargetEvent[i].TargetCount <= Count)
	        {
            
	        	int index = GetRandomPatt(TargetEvent[i].Pattern, 0, TargetEvent[i].Pattern.Length);
				if(index == -1)
				{
					obj = GetDefaultPattern();
				}
				else
				{
					obj = TargetEvent[i].Pattern[index];
				}
				
				obj.transform.position = new Vector3(0, endY, -10);
				ChildSetActive(obj, true);
				
				TargetEvent[i].IsAction = true;

				Count ++;
				return obj;
	            
	        }
		}

		if(CurrPattern != null)
		{
			int index = GetRandomPatt(CurrPattern.Pattern, 0, CurrPattern.Pattern.Length);
			if(index == -1)
			{
				obj = GetDefaultPattern();
				obj.transform.position = new Vector3(0, endY, -10);
				ChildSetActive(obj, true);
			}
			else
			{
				// Rerolls while the pick repeats the previous index and another entry is free.
				while(m_PrevIndex == index && FreeCount(CurrPattern.Pattern) > 1)
				{
					index = GetRandomPatt(CurrPattern.Pattern, 0, CurrPattern.Pattern.Length);
				}
				m_PrevIndex = index;

				obj = CurrPattern.Pattern[index];
				obj.transform.position = new Vector3(0, endY, -10);
				ChildSetActive(obj, true);	
			}			
		}
		else
		{
			int index = GetRandomPatt(Pattern, 0, Pattern.Length);
			while(m_PrevIndex == index && FreeCount(Pattern) > 1)
			{
				index = GetRandomPatt(Pattern, 0, Pattern.Length);
			}
			m_PrevIndex = index;

			obj = Pattern[index];
			obj.transform.position = new Vector3(0, endY, -10);
			ChildSetActive(obj, true);
		}

		Count ++;

		return obj;
	}

	void BGColorChange()
	{		
		for(int i =0; i< ColorList.Length; i++)
		{
			if(Count == ColorList[i].TargetCount)
			{
				StartCoroutine(BlendColor(ColorList[i].Color));
				return;
			}
		}
	}
	
	IEnumerator BlendColor(Color TargetColor)
	{
		// Blends toward the target in 0.01 steps every 0.01 s, about a hundred steps in all,
		// keeping the sprite's alpha.
		float value= 0.01f;
		
		float oldR = BG.color.r;
		float oldG = BG.color.g;
		float oldB = BG.color.b;
		
		while(value < 1)
		{
			float r = Mathf.Lerp(oldR,TargetColor.r, value);
			float g = Mathf.Lerp(oldG,TargetColor.g, value);
			float b = Mathf.Lerp(oldB,TargetColor.b, value);
			
			BG.color = new Color(r,g,b, BG.color.a);
			
			value += 0.01f;
			yield return new WaitForSeconds(0.01f);
		}
		
	}

}
