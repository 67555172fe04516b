/*
 * Stages the end-of-race awards ceremony on a podium. Start loads the podium prefab under this
 * object, takes the prefab's children as the three places and hides the podium. The static
 * LaunchAwards reaches the instance stored by Start, so Start must have run on an instance first.
 * The coroutine then hides the minimap, stops every car, hides the cars that did not place, puts
 * the top three on the podium, starts fireworks and applause, and moves the camera for six seconds
 * before clearing the slider flag.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PodiumManager : MonoBehaviour 
{
    /// <summary>
    /// Assigned in Start, so it points to whichever instance ran Start last.
    /// </summary>
    private static PodiumManager staticScript;
    private Transform myTransform;
    private GameObject podiumObj;
    private Transform posCamera;

    public GameObject miniMapCameraObj;
    /// <summary>
    /// Filled in Start from the podium children in child order, and _IELaunchAwards reads index 0
    /// as third place, 1 as second and 2 as first.
    /// </summary>
    public Transform[] pos = new Transform[3];
    /// <summary>
    /// Local positions for posCamera: element 0 is where it starts, then it moves linearly to 1 and
    /// then to 2, taking three seconds for each move.
    /// </summary>
    public Vector3[] posFlashCamera = new Vector3 [3];
    
	void Start ()
    {
        staticScript = this;
        myTransform = transform;
        // Loaded by resource path at runtime, then zeroed locally under this object so the podium
        // sits exactly on it.
        podiumObj =  (GameObject)Instantiate(Resources.Load("Prefabs/podiumFinish"), myTransform.position, Quaternion.identity);
        podiumObj.transform.parent = myTransform;
        podiumObj.transform.localPosition = Vector3.zero;
        podiumObj.transform.localEulerAngles = Vector3.zero;
        podiumObj.transform.localScale = GetLocalScalePodium();
        posCamera = gameObject.transform.FindChild("posCamera");     

        // Each child of the prefab becomes one place on the podium, in child order.
        for (int i = 0; i < podiumObj.transform.GetChildCount(); i++)
            pos[i] = podiumObj.transform.GetChild(i);
        
        podiumObj.SetActive(false);
	}

	void Update () {
	}

    public void _LaunchAwards(Car car1st, Car car2nd, Car car3rd)
    {
        // Stays true for the whole coroutine and is set back to false after its two three-second
        // waits.
        GamePresentation.IsSliderCameraGrandPrix = true;
        StartCoroutine(_IELaunchAwards(car1st, car2nd, car3rd));
    }

    private IEnumerator _IELaunchAwards(Car car1st, Car car2nd, Car car3rd )
    {
        miniMapCameraObj.SetActive(false);
        podiumObj.SetActive(true);
        // Every car is stopped and its first AudioSource found in its children is silenced; only
        // the three placed cars stay active.
        for (int i = 0; i < GameModel.AllCars.Count; i++)
        {
            Car curCar = GameModel.AllCars[i];
            curCar.isTestingTorque = true;
			curCar.StopCar();
			curCar.GetComponentInChildren<AudioSource>().Stop();

            if (curCar != car1st && curCar != car2nd && curCar != car3rd)
            curCar.gameObject.SetActive(false);
        }

        // Third place is handled first, so the spin ailment lasts 1, 2 and 3 seconds for third,
        // second and first, and the punch height is 0.4 for third and 0.5 for the other two.
        for (int i = 0; i < pos.Length; i++)
        {
            if (i == 0)
            {
                PlaceCarPodium(car3rd, pos[i]);
                PunchScaleCar(0, 0.4f, 0, 1.5f, car3rd.gameObject);
                car3rd.StopCar();

                Ailment _aroundAil = new Ailment((int)AllAilments.ARounds);
                _aroundAil.EffectDuration = 1f;
                car3rd.AddAilment(_aroundAil);
            }

            else if (i == 1)
            {
                PlaceCarPodium(car2nd, pos[i]);
                PunchScaleCar(0, 0.5f, 0, 2, car2nd.gameObject);
                car2nd.StopCar();

                Ailment _aroundAil = new Ailment((int)AllAilments.ARounds);
                _aroundAil.EffectDuration = 2f;
                car2nd.AddAilment(_aroundAil);
            }
            else if (i == 2)
            {
                PlaceCarPodium(car1st, pos[i]);
                PunchScaleCar(0, 0.5f, 0, 1.8f, car1st.gameObject);
                car1st.StopCar();

                Ailment _aroundAil = new Ailment((int)AllAilments.ARounds);
                _aroundAil.EffectDuration = 3f;
                car1st.AddAilment(_aroundAil);
            }
        }      
  
        // Parented and then offset locally so the fireworks stay placed relative to the podium
        // root.
        GameObject fireWorkObj = EffectManager.ShowEffect(GraphicalEffect.FireWorksFX, myTransform.position, 9999.0f);
        fireWorkObj.transform.parent = myTransform;
        fireWorkObj.transform.localPosition = new Vector3(0f, 3.25f, 15.39f);
        fireWorkObj.transform.localEulerAngles = new Vector3(0f, 0f, 0f);


        // Scene indexes 4 to 8 each stop their own theme, and index 7 stops two looping clips;
        // other scenes stop none.
        switch (GameManager.CurrentSceneIndex)
        {
            case 4:
                SoundManager.StopLoopingClip("Map1_Theme");
                break;
            case 5:
                SoundManager.StopLoopingClip("Map2_Theme");
                break;
            case 6:
                SoundManager.StopLoopingClip("Map3_Theme");
                break;
            case 7:
                SoundManager.StopLoopingClip("Map4_Theme");
                SoundManager.StopLoopingClip("Map4_2_Theme");
                break;
            case 8:
                SoundManager.StopLoopingClip("Map5_Theme");
                break;
        }

        SoundManager.PlayClipLoop(SoundClipEnum.applauseClap, 0f, "applauseClap");

        // The start position is set before ViewAwards, and the zero-second wait defers the rest of
        // the sequence to a later frame.
        posCamera.localPosition = posFlashCamera[0];
        yield return new WaitForSeconds(0f);
        CameraControl.ViewAwards(posCamera, podiumObj.transform);
        MovePosCamera(posFlashCamera[1]);
        // Each wait matches the three-second tween time in MovePosCamera, so each move finishes
        // before the next begins.
        yield return new WaitForSeconds(3f);
        MovePosCamera(posFlashCamera[2]);
        yield return new WaitForSeconds(3f);

        GamePresentation.IsSliderCameraGrandPrix = false;
    }

    private void PlaceCarPodium(Car _car, Transform _pos)
    {
        // Reparenting with zero local position and rotation snaps the car onto the place; it is
        // then shown at double scale.
        _car.carTransform.parent = _pos;               
        _car.carTransform.localPosition = Vector3.zero;
        _car.carTransform.localEulerAngles = Vector3.zero;
        _car.carTransform.localScale = new Vector3(2f, 2f, 2f);

        // For cars flagged as dead, the texture is set again from TankTextureManager, chosen by
        // carNumber and carUpgrade.
        if (_car.IsDied)
        {
            for (int i = 0; i < _car.carRenderers.Length; i++)
                _car.carRenderers[i].material.mainTexture = TankTextureManager.tankTexture[_car.carNumber][_car.carUpgrade];
        }
    }

    private void MovePosCamera(Vector3 _pos)
    {
        Hashtable hash = new Hashtable();
        hash.Add("position", _pos);
        hash.Add("time", 3f);
        hash.Add("islocal", true);
        hash.Add("easetype", "linear");
        iTween.MoveTo(posCamera.gameObject, hash);
    }

    private void PunchScaleCar(float _x, float _y, float _z, float _time, GameObject _carObj)
    {
        Hashtable hash = new Hashtable();
        hash.Add("x", _x);
        hash.Add("y", _y);
        hash.Add("z", _z);
        hash.Add("time", _time);
        hash.Add("looptype", iTween.LoopType.loop);
        iTween.PunchScale(_carObj, hash);
    }

    #region STATIC FUNCTION
    public static void LaunchAwards(Car car1st, Car car2nd, Car car3rd)
    {
        GameModel.IsGameAwarded = true;
        staticScript._LaunchAwards(car1st, car2nd, car3rd);
    }
    #endregion

    private Vector3 GetLocalScalePodium()
    {
        Vector3 _localScale = Vector3.one;

        switch (GameManager.CurrentSceneIndex)
        {
            case 9:
                _localScale = new Vector3(0.9f, 0.9f, 0.9f);
                break;
        }

        return _localScale;
    }
}
