/*
 * Slides textures from one screen rect to another over a set time and draws them with the
 * immediate-mode GUI. Seven parallel lists hold each moving image's state at a shared index, so
 * every add and remove must touch all of them together. Static PlayMoveImages calls go through the
 * instance registered in Awake. FixedUpdate advances positions and drops finished entries, and
 * OnGUI draws the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovedImagesManager : MonoBehaviour {
	/// <summary>
	/// PlayMoveImages needs an instance to have run Awake first, and the last one to awake receives
	/// all calls.
	/// </summary>
	private static MovedImagesManager staticScript;

	List< Texture > imageShowList = new List< Texture >();
	List< Rect > imageShowRect = new List< Rect >();
	List< Rect >imageShowFromRect = new List< Rect >();
	List< Rect >imageShowToRect = new List< Rect >();
	List< float > imageMoveCountdownTime = new List< float >();
	List< float > imageMoveCompleteTime = new List< float >();
	List< bool > completeImageList = new List< bool >();

	/// <summary>
	/// One callback is shared by all images, and it runs each time any image finishes.
	/// </summary>
	GamePresentation.CallBackComplete _callBack;

	void Awake() {
		staticScript = this;
	}

	void FixedUpdate() {
		for(int i=imageMoveCountdownTime.Count-1; 0<=i; i--) {
			if(0.0f < imageMoveCountdownTime[ i ]) {
				Rect rect = imageShowRect[ i ];
				imageMoveCountdownTime[ i ] -= Time.deltaTime;
				// Progress is 1 minus remaining/total. For example, 2 s total with 0.5 s left
				// gives 0.75 of the way from start to target.
				rect.x = Mathf.Lerp( imageShowFromRect[ i ].x, imageShowToRect[ i ].x, 1.0f-imageMoveCountdownTime[ i ]/imageMoveCompleteTime[ i ] );
				rect.y = Mathf.Lerp( imageShowFromRect[ i ].y, imageShowToRect[ i ].y, 1.0f-imageMoveCountdownTime[ i ]/imageMoveCompleteTime[ i ] );
				imageShowRect[ i ] = rect;
				if( imageMoveCountdownTime[ i ] <= 0.0f) {
					completeImageList[ i ] = true;

					if( _callBack != null)
						_callBack();					
				}
			}
		}

		// Removal runs backward so earlier indices stay valid while the lists shrink.
		for(int i=completeImageList.Count-1; 0<=i; i--) {
			if( completeImageList[ i ] == true) {
				imageShowList.RemoveAt( i );
				imageShowRect.RemoveAt( i );
				imageShowFromRect.RemoveAt( i );
				imageShowToRect.RemoveAt( i );
				imageMoveCountdownTime.RemoveAt( i );
				imageMoveCompleteTime.RemoveAt( i );
				completeImageList.RemoveAt( i );
			}
		}
	}

	void OnGUI() {
		GUI.depth = -1;
		for(int i=imageShowRect.Count-1; 0<=i; i--) {
			if (completeImageList [i] == false) {
				GUI.DrawTexture( imageShowRect[ i ], imageShowList[ i ] );
			}
		}
	}

	void PlayMoveImage (Texture _imageMove, Rect _imageFromRect, Rect _imageToRect, float _imageMoveCountdown, GamePresentation.CallBackComplete _callBackComplete) {
		imageShowFromRect.Add (_imageFromRect);
		imageShowToRect.Add (_imageToRect);
		imageMoveCompleteTime.Add (_imageMoveCountdown);
		imageMoveCountdownTime.Add (_imageMoveCountdown);
		imageShowList.Add (_imageMove);
		completeImageList.Add (false);
		imageShowRect.Add (_imageFromRect);
		// Each call that supplies a callback replaces the shared one; the overload without one keeps it.
		if (_callBackComplete != null)
			_callBack = _callBackComplete;
	}

	public static void PlayMoveImages (Texture _imageMove, Rect _imageFromRect, Rect _imageToRect, float _imageMoveCountdown) {
		staticScript.PlayMoveImage (_imageMove, _imageFromRect, _imageToRect, _imageMoveCountdown, null);
	}

	public static void PlayMoveImages (Texture _imageMove, Rect _imageFromRect, Rect _imageToRect, float _imageMoveCountdown, GamePresentation.CallBackComplete _callBackComplete) {
		staticScript.PlayMoveImage(_imageMove, _imageFromRect, _imageToRect, _imageMoveCountdown, _callBackComplete);
	}
}
