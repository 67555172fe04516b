/*
 * Shows a popup announcing an event ranking reward, on top of RewardRanking. ShowPopup
 * instantiates the prefab, whose _Awake stores the new instance in childStaticScript, then writes
 * the event name, reward type, amount and rank into it. Closing the popup asks ParseHandler for
 * unclaimed rewards again.
 */
using UnityEngine;

public class EventRewardRanking : RewardRanking {
	public static EventRewardRanking childStaticScript;

	private string eventName;
	private RewardEnum rewardType;
	private int rank;

	private GUIStyle rewardContentRankLabelStyle;
	private Rect rewardNumberRect;

	//** Monobehaviour

	protected override void _Awake () {
		base._Awake();

		childStaticScript = this;
	}
	
	protected override void _Start () {
		// new rewardContentRankLabelStyle
		rewardContentRankLabelStyle = new GUIStyle(GameManager.Skin.GetStyle("UTMEremitage"));
		rewardContentRankLabelStyle.alignment = TextAnchor.MiddleCenter;
		rewardContentRankLabelStyle.normal.textColor = Color.white;
		rewardContentRankLabelStyle.fontSize = Mathf.RoundToInt(60f);
		rewardContentRankLabelStyle.wordWrap = false;
		GUIContent testRankContent = new GUIContent("1");
		// Steps the font down one point at a time from 60 until a single digit fits the height of
		// rewardNumberRect, which InitRect derives.
		while (rewardContentRankLabelStyle.CalcSize(testRankContent).y > rewardNumberRect.height) {
			rewardContentRankLabelStyle.fontSize--;
		}

		// update a bit font size
		textLine1Style.fontSize = textLine1Style.fontSize / 2;
	}

	protected override void InitRect () {
		base.InitRect();

		// Places the reward type slot at fixed fractions of bgRect; its width is 158/540 of the
		// background and its height keeps a 30:137 ratio, the same shape as the 137x30 atlas
		// region in GetScrewTypeRewardAtlatRect.
		float rectX = bgRect.x + 0.51296294f * bgRect.width;
		float rectY = bgRect.y + 0.79136693f * bgRect.height;
		float rectWidth = bgRect.width * 158f / 540f;
		float rectHeight = rectWidth * 30f / 137f;
		rewardTypeRect = new Rect(rectX, rectY, rectWidth, rectHeight);

		rewardNumberRect = rewardTypeRect;
		// The number area is twice the type slot's height and sits directly above it.
		rewardNumberRect.height *= 2;
		rewardNumberRect.y -= rewardNumberRect.height;
	}

	protected override Rect GetScrewTypeRewardAtlatRect (int reward, float alatWidth, float alatHeight) {
		return Utility.GetTexCoor(new Rect(840, 984, 137, 30), alatWidth, alatHeight);
	}

	protected override void DrawFirstLine () {
		GUI.Label(textLine1Rect, "EVENT\n" + eventName + " #" + rank, textLine1Style);
	}

	protected override void DrawRewardTypeAndNumber () {
		switch (rewardType) {
			case RewardEnum.GOLD:
				GUI.Label(rewardTypeRect, "GOLD", rewardContentRankLabelStyle);
				GUI.Label(rewardNumberRect, rewardPoint.ToString(), rewardContentRankLabelStyle);
				break;

			case RewardEnum.SCREW:
				GUI.DrawTextureWithTexCoords(rewardTypeRect, bangxephang02Tex, rewardNumberRectAtlat);
				GUI.Label(rewardNumberRect, rewardPoint.ToString(), rewardContentRankLabelStyle);
				break;
		}
	}

	public static void ShowPopup (string _eventName, RewardEnum _rewardType, int rewardNumber, int _rank) {
		// Instantiate runs the new object's Awake at once, so childStaticScript already points at
		// the new popup when the fields below are set.
		Instantiate(Resources.Load("Atlas/EventRewardRanking"));

		childStaticScript.rewardPoint = rewardNumber;
		childStaticScript.eventName = _eventName;
		childStaticScript.rewardType = _rewardType;
		childStaticScript.rank = _rank;
	}

	protected override void ClosePopup () {
		base.ClosePopup();

		// remove unclaimed reward
		ParseHandler.GetUnclaimedReward(SystemInfo.deviceUniqueIdentifier, GameManager.ProfileID);
	}
}
