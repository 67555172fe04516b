// Scene 11, the title: TouchScreen with the "touch to start" prompt (hidden until loading is done), the
// background it scales, and the overlay that plays and stops its download-bar animation.
using UnityEngine;

public static partial class Scenes
{
	static void Scene11()
	{
		GameObject bg = Obj("Background");
		GameObject touchToStart = Obj("TouchToStart");
		touchToStart.AddComponent<UILabel>().text = "TOUCH TO START";
		touchToStart.SetActive(false);

		TouchScreen title = Add<TouchScreen>(Obj("TouchScreen"));
		title.touchToStart = touchToStart;
		title.bgTransform = bg.transform;
		Obj("AnimatedImagesManager").AddComponent<AnimatedImagesManager>();
	}
}
