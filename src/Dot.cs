/*
 * Tracks the dots of a board and plays a win animation on them. The instance field is set again in
 * Awake, in OnEnable and in AnimateWin. Each time the component is enabled, OnEnable clears
 * dotList, dotCount and hasWon, but not usedDots or usedDotGrid. The win animation waits half a
 * second, punch-scales each dot in dotList and then plays the complete sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Dot : MonoBehaviour
{
	public static Dot instance;

	public int dotCount;

	public List<GameObject> dotList = new List<GameObject>();

	public List<GameObject> usedDots = new List<GameObject>();

	public List<GameObject> usedDotGrid = new List<GameObject>();
	
	public bool hasWon;

	private GridMaker _gridMaker;
	private Grid _grid;

	void Awake()
	{
		instance = this;
		_gridMaker = GridMaker.instance;
	}

	void OnEnable()
	{
		instance = this;
		dotList.Clear();
		dotCount = 0;
		hasWon = false;
	}	

	void Start()
	{
	}

	public void AnimateWin()
	{
		instance = this;
		StartCoroutine("WinAnimation");
	}	

	IEnumerator WinAnimation()
	{
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < dotList.Count; i++)
		{
			iTween.PunchScale(dotList[i],iTween.Hash("amount",new Vector3(1,1f,1f),"time",1f,"islocal",true));
		}

		static_audiomanager.getInstance.play_sfx(SFX.COMPLETE);
	}

	IEnumerator WinRiddleAnimation()
	{
		yield return null;
	}	
}
