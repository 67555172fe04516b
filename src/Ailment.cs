/*
 * Wraps a numbered status effect on a Car. Each constructor stores the number, attacker and source
 * form, then SetAilment picks a SpecifiedAilment subclass for that number, links it back through
 * parent and runs its Init. The event methods forward to that script. Update and OnProvoked also
 * count down duration and provoke uses, and ask the unit to remove the ailment when either runs
 * out. unit must be set before OnAddAilment or Update, since the scripts and the removal both go
 * through it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Ailment{
	private SpecifiedAilment ailmentScript;
	
	public string imagePath;
	public Car unit;
	public int ailmentNumber;
	
	private string ailmentName;
	private string description;
	
	private float effectDuration;
	private int numberOfStacks = 1;
	private int currentStacks;
	private int contagiousTimes;
	private List<float> powerParameters = new List<float>();
	private List<Car> unitParameters = new List<Car>();
	
	/// <summary>
	/// Each OnProvoked call takes one off this count, and at zero or below the ailment removes
	/// itself, so by default it is removed on the 900th provoke.
	/// </summary>
	private int provokeTimes = 900;
	private bool isProvokeAilment = false;
	
	private Car _attacker;
	public BaseAmmunition.TypeAmmo sourceForm = BaseAmmunition.TypeAmmo.Other;
	
	/// <summary>
	/// Numbers counted as harmful by IsNegativeAilment; some of them, such as 17 or 104, have no
	/// case in SetAilment and get the base script, whose hooks do nothing.
	/// </summary>
	private int[] negativeAilments = new int[]{1,2,3,9,10,17,18,19,23,30,31,104};
	
	public Ailment(int number){
		Attacker = null;
		ailmentNumber = number;
		sourceForm = BaseAmmunition.TypeAmmo.Other;
		SetAilment();
	}
	
	public Ailment(int number, Car attacker ){
		Attacker = attacker;
		ailmentNumber = number;
		sourceForm = BaseAmmunition.TypeAmmo.Other;
		SetAilment();
	}
	
	public Ailment(int number, Car attacker, BaseAmmunition.TypeAmmo _sourceForm){
		Attacker = attacker;
		ailmentNumber = number;
		sourceForm = _sourceForm;
		SetAilment();
	}
	
	#region PROPERTY
	public string AilmentName
	{
		get{ return ailmentName;}
		set{ ailmentName = value;}
	}
	public string Description
	{
		get{ return description; }
		set{ description = value;}
	}
	public float EffectDuration
	{
		get{ return effectDuration; }
		set{ effectDuration = value;}
	}
	public int NumberOfStacks
	{
		get{ return numberOfStacks; }
		set{ numberOfStacks = value;}
	}
	public int CurrentOfStacks
	{
		get{ return currentStacks; }
		set{ currentStacks = value;}
	}
	public List<float> PowerParameters
	{
		get{ return powerParameters; }
		set{ powerParameters = value;}
	}
	
	public List<Car> UnitParameters
	{
		get{ return unitParameters; }
		set{ unitParameters = value;}
	}
	
	public int ContagiousTimes
	{
		get{ return contagiousTimes; }
		set{ contagiousTimes = value;}
	}
	
	public int ProvokeTime
	{
		get{ return provokeTimes; }
		set{ provokeTimes = value;}
	}

	public bool IsProvokeAilment
	{
		get{ return isProvokeAilment; }
		set{ isProvokeAilment = value;}
	}
	
	public Car Attacker
	{
		get{ return _attacker; }
		set{ _attacker = value;}
	}
	
	#endregion
	
	#region PUBLIC FUNCTION
	
	public bool IsNegativeAilment(){
		if (Array.IndexOf(negativeAilments , ailmentNumber) >= 0){
			return true;
		}
		return false;	
	}
	
	/// <summary>
	/// Numbers 1 to 13 map to their own scripts; any other number gets the base script with empty
	/// hooks, and only non-zero ones log an error.
	/// </summary>
	public void SetAilment(){
		switch(ailmentNumber){	
		case 1:
			ailmentScript = new SpinningAilment();
			break;
		case 2:
			ailmentScript = new BurnAilment();
			break;
		case 3:
			ailmentScript = new HalvedSpeedAilment();
			break;
		case 4:
			ailmentScript = new FreezeAilment();
			break;
		case 5:
			ailmentScript = new SpeedBoostAilment();
			break;
		case 6:
			ailmentScript = new SpeedReductionAilment();
			break;
		case 7:
			ailmentScript = new ThrottleReductionAilment();
			break;
		case 8:
			ailmentScript = new ReserveControlAilment();
			break;
		case 9:
			ailmentScript = new DodgeSpinAilment();
			break;
		case 10:
			ailmentScript = new PassiveAilment();
			break;	
		case 11:
			ailmentScript = new SpinResetAilment();
			break;	
		case 12:
			ailmentScript = new IdleAilment();
			break;	
		case 13:
			ailmentScript = new BlindAilment();
			break;	
		default:
			ailmentScript = new SpecifiedAilment();
			if (ailmentNumber != 0)
				Debug.LogError("Set ailment number or this is dummy" + ailmentNumber);
			break;
		}
		// parent is linked before Init because several scripts' Init write parent.NumberOfStacks.
		ailmentScript.parent = this;
		ailmentScript.Init();
	}
	
	/// <summary>
	/// The script acts before the countdown, so it still runs on the frame the ailment expires: a
	/// 1.0 duration at 0.4 per frame reaches 0.6, 0.2, then -0.2 and is removed on the third call.
	/// </summary>
	public void Update(float _deltaTime){
		ailmentScript.Update(_deltaTime);
		effectDuration -= _deltaTime;
		if (effectDuration <= 0){
			unit.RemoveAilment(this);
		}
	}
	
	public void OnAddAilment(){
		// Only logs; with a zero duration the ailment is still added, and the first Update removes
		// it.
		if (effectDuration == 0){
			Debug.LogError("Ailment need an effect duration");
		}
		ailmentScript.OnAddAilment();
	}
	
	public void OnRemoveAilment(){
		ailmentScript.OnRemoveAilment();
	}
	
	public void OnProvoked(){
		ailmentScript.OnProvoked();
		provokeTimes --;
		if (provokeTimes <= 0)
			unit.RemoveAilment(this);
	}
	
	public void OnDying(){	
		ailmentScript.OnDying();
	}
	
	public void OnDodge(){	
		ailmentScript.OnDodge();
	}
	#endregion
	
}
