/*
 * Tracks which cars are inside an area, spawns a single money group when the first car enters, and
 * hides it once the last car leaves. Start collects the child marker transforms that
 * ShowMoneyGroup uses to place the group.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoneyGroupDetector : MonoBehaviour {
	
	private Transform[] moneyGroupPos;
	
	private MoneyGroup moneyGroupScript;
	
	public List<int> carList	=	new List<int>();
	
	private bool isShowing		=	false;
	
	// Use this for initialization
	void Start () {
		int moneyGroupCounter	=	0;
		
		// The array has room for three markers, so at most three children tagged MoneyGroupPos are
		// expected.
		moneyGroupPos			=	new Transform[3];
		
		for(int i = 0; i < gameObject.transform.childCount; i++)
		{
			if(gameObject.transform.GetChild(i).gameObject.tag == "MoneyGroupPos")
			{
				moneyGroupPos[moneyGroupCounter] = gameObject.transform.GetChild(i);
				moneyGroupCounter ++;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void MoneyGroupEnterArea(int _carNumber)
	{
		// Repeated entries by the same car number are ignored, so the list holds each car once and
		// one exit is enough to remove it.
		if(!carList.Contains(_carNumber))
		{			
			carList.Add(_carNumber);
			ShowMoneyGroup();
		}
	}
	
	public void MoneyGroupExitArea(int _carNumber)
	{
		if(carList.Contains(_carNumber))
		{
			carList.Remove(_carNumber);
			if(carList.Count == 0)
			{
				if (moneyGroupScript != null) moneyGroupScript.Hide();
				isShowing	=	false;
			}
		}
	}
	
	void ShowMoneyGroup(){
		// isShowing stays true until the area empties, so later entries never spawn a second
		// group.
		if( isShowing )
		{
			return;
		}
		int randomNum	=	Random.Range(0, moneyGroupPos.Length - 1);
		
		Vector3 moneyGroupAngle	=	moneyGroupPos[randomNum].eulerAngles;
		
		// The group is placed 14 units along the chosen marker's forward axis and 0.3 units up,
		// turned to match the marker's rotation.
		Vector3 moneyGroupPosition	=	moneyGroupPos[randomNum].position + moneyGroupPos[randomNum].forward*14 + moneyGroupPos[randomNum].up*0.3f;
		
		GameObject	getOut	=	EffectManager.ShowEffect(GraphicalEffect.MoneyGroup , Vector3.zero, 9999);
		
		moneyGroupScript		=	getOut.GetComponent<MoneyGroup>();
		
		moneyGroupScript.Show(moneyGroupPosition, moneyGroupAngle);
		
		isShowing = true;
	}
}
