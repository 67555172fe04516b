/*
 * Specializes the base ranking table to show the current event's leaderboard and reward tiers,
 * reading every value from EventManager.CurrentEvent. InitRects, InitStyles and InitAtlasCoors
 * each run the base version first and then adjust what it built. _ShowRankingTable builds one row
 * of rects per leaderboard entry plus a header row. _Update keeps the scroll content height in
 * step with the leaderboard size, and DrawSwitchButton flips between the ranking list and the
 * reward list, resizing that content height. The enable, disable, reward button and tier tab hooks
 * are overridden with empty bodies, so the base versions do not run for this table.
 */
using UnityEngine;

public class EventRankingTableGUI : RankingTableGUI {
	/// <summary>
	/// Normalised texture coordinates of the screw and gold icons inside atlasTex1, filled by
	/// InitAtlasCoors and used by DrawRewardList for each tier's reward icon.
	/// </summary>
	private Rect screwIconAtlasCoor;
	private Rect goldIconAtlasCoor;

	//*	Private

	protected override void _OnEnable () {
	}

	protected override void _OnDisable () {
	}

	protected override void InitRects () {
		base.InitRects();

		// The rank label takes over the league column: it is widened by that column's width and
		// moved to its x, so the tier text spans both.
		rewardContentRankLabelRect.width += rewardContentLeagueRect.width;
		rewardContentRankLabelRect.x = rewardContentLeagueRect.x;

		// Turns the value rect into a square of its own height, kept flush with the old right
		// edge: width 120 and height 40 move x right by 80 and leave width 40. DrawRewardList
		// draws the screw or gold icon in this square.
		rewardContentScrewValueRect.x += (rewardContentScrewValueRect.width - rewardContentScrewValueRect.height);
		rewardContentScrewValueRect.width = rewardContentScrewValueRect.height;

		// The reward scroll content is four thirds of its viewport, e.g. a 300-high viewport gives
		// 400 of content, so the list can scroll by a third.
		rewardTotalParentRect.height = (rewardInnerParentRect.height / 3f) * 4;
	}

	protected override void InitStyles () {
		base.InitStyles();

		rewardContentRankLabelStyle.alignment = TextAnchor.MiddleLeft;
	}

	protected override void InitAtlasCoors () {
		base.InitAtlasCoors();

		// Atlas size in pixels, needed by Utility.GetTexCoor to turn the pixel rects below into
		// coordinates relative to the texture.
		float atlasWidth = atlasTex1.width;
		float atlasHeight = atlasTex1.height;

		screwIconAtlasCoor = Utility.GetTexCoor(new Rect(113, 696, 45, 45), atlasWidth, atlasHeight);
		goldIconAtlasCoor = Utility.GetTexCoor(new Rect(161, 705, 39, 36), atlasWidth, atlasHeight);
	}
	
	protected override void _ShowRankingTable () {
		// Row 0 holds the headers and row i holds entry i-1, so the arrays are one longer than the
		// leaderboard; all five arrays share this length so an index names the same row in each.
		// An empty leaderboard still gets the header row.
		rankLabelRects = new Rect[EventManager.CurrentEvent.eventLeaderBoard.Count + 1];
		matchLabelRects = new Rect[rankLabelRects.Length];
		usernameLabelRects = new Rect[rankLabelRects.Length];
		scoreLabelRects = new Rect[rankLabelRects.Length];
		lineRects = new Rect[rankLabelRects.Length];
		
		// A row is a sixth of the visible frame, so the viewport shows the header plus five rows.
		float contentHeight = innerFrameParentRect.height / 6f;
		
		for (int i = 0; i < rankLabelRects.Length; i++) {
			rankLabelRects[i].x = unit * 20;
			// Rows stack down from the content's top, e.g. row 3 sits at totalFrameParentRect.y +
			// 3 * contentHeight.
			rankLabelRects[i].y = totalFrameParentRect.y + i * contentHeight;
			rankLabelRects[i].height = contentHeight;
			rankLabelRects[i].width = 115 * unit;
		}
		
		rankLabelRects[0].x = unit * 18;
		
		for (int i = 0; i < usernameLabelRects.Length; i++) {
			usernameLabelRects[i].x = unit * 115;
			usernameLabelRects[i].y = rankLabelRects[i].y;
			usernameLabelRects[i].height = contentHeight;
			usernameLabelRects[i].width = 470 * unit;
		}
		
		for (int i = 0; i < matchLabelRects.Length; i++) {
			matchLabelRects[i].x = unit * 585;
			matchLabelRects[i].y = rankLabelRects[i].y;
			matchLabelRects[i].height = contentHeight;
			matchLabelRects[i].width = 50 * unit;
		}
		
		// Only the header cell of this column is widened; entry cells keep 50 units.
		matchLabelRects[0].width = 130 * unit;
		
		for (int i = 0; i < scoreLabelRects.Length; i++) {
			scoreLabelRects[i].x = unit * 715;
			scoreLabelRects[i].y = rankLabelRects[i].y;
			scoreLabelRects[i].height = contentHeight;
			scoreLabelRects[i].width = 85 * unit;
		}
		
		for (int i = 0; i < lineRects.Length; i++) {
			lineRects[i].x = unit * 18;
			// Lines span the frame minus an 18-unit margin on each side.
			lineRects[i].width = totalFrameParentRect.width - 2 * unit * 18;
			// Line i sits on the bottom edge of row i, measured from 0 rather than from
			// totalFrameParentRect.y; lineRects[0] underlines the header.
			lineRects[i].y = (1 + i) * contentHeight;
			lineRects[i].height = 2 * unit;
		}
	}
	
	protected override void _Update () {
		base._Update();

		// The table counts as loaded once the leaderboard has at least one entry, so an empty
		// board keeps gotRankingTableData false.
		gotRankingTableData = EventManager.CurrentEvent.eventLeaderBoard.Count > 0;

		if (gotRankingTableData && !isShowingRewardList) {
			float contentHeight = innerFrameParentRect.height / 6f;
			// Leaves room for the header plus at least five rows: 3 entries give 6 rows and 12
			// entries give 13 rows of contentHeight. This runs only while the ranking list is
			// shown; the reward list height is set in DrawSwitchButton.
			totalFrameParentRect.height = contentHeight * (Mathf.Max(EventManager.CurrentEvent.eventLeaderBoard.Count, 5) + 1);
		}
	}

	protected override void DrawRankingContent () {
		// The view clips to innerFrameParentRect and scrolls over totalFrameParentRect, whose
		// height _Update keeps current; GUIStyle.none hides both scrollbars.
		rankingTableScrollPos = GUI.BeginScrollView(innerFrameParentRect, rankingTableScrollPos, totalFrameParentRect, GUIStyle.none, GUIStyle.none);

		GUI.DrawTexture(lineRects[0], blueLineTex);

		for (int i = 1; i < lineRects.Length; i++) {
			GUI.DrawTexture(lineRects[i], lineTex);
		}

		GUI.Label(rankLabelRects[0], "RANK", yellowContentHeaderStyle);
		GUI.Label(usernameLabelRects[0], "USER", yellowContentHeaderStyle);
		GUI.Label(scoreLabelRects[0], "SCORE", yellowContentHeaderStyle);

		// Ranks 1 to 10 are drawn in yellow; rank i reads entry i-1 because SortScoreBoard orders
		// the board highest score first, and the Count bound stops early on short boards.
		for (int i = 1; i <= 10 && i <= EventManager.CurrentEvent.eventLeaderBoard.Count; i++) {
			EventLeaderBoardScore tmpData = EventManager.CurrentEvent.eventLeaderBoard[i - 1];
			
			GUI.Label(rankLabelRects[i], i.ToString(), yellowContentHeaderStyle);
			GUI.Label(usernameLabelRects[i], tmpData.racerName, yellowBoldContentStyle);
			GUI.Label(scoreLabelRects[i], tmpData.eventScore.ToString(), yellowBoldContentStyle);
		}

		// Ranks from 11 on use the white styles; both bounds keep i inside the built rows and the
		// existing entries.
		for (int i = 11; i < rankLabelRects.Length && i <= EventManager.CurrentEvent.eventLeaderBoard.Count; i++) {
			EventLeaderBoardScore tmpData = EventManager.CurrentEvent.eventLeaderBoard[i - 1];

			GUI.Label(rankLabelRects[i], i.ToString(), whiteContentHeaderStyle);
			GUI.Label(usernameLabelRects[i], tmpData.racerName, whiteBoldContentStyle);
			GUI.Label(scoreLabelRects[i], tmpData.eventScore.ToString(), whiteBoldContentStyle);
		}
		
		GUI.EndScrollView();
	}
	
	protected override void DrawSwitchButton () {
		// display the new state
		string newStateText = "  TOP";
		// The label names the view the button switches to: "TOP" while the reward list is shown,
		// "REWARD" while the ranking list is.
		if (!isShowingRewardList) {
			newStateText = "  REWARD";
		}

		GUI.DrawTexture(weeklyButtonRect, buttonTex);
		if (GUI.Button(weeklyButtonRect, newStateText, buttonTextStyle)) {
			isShowingRewardList = !isShowingRewardList;

			// Each switch resets the content height: the reward list gets a fixed six rows, the
			// ranking list the same formula as _Update.
			if (isShowingRewardList) {
				float contentHeight = innerFrameParentRect.height / 6f;
				totalFrameParentRect.height = contentHeight * 6;
			} else {
				float contentHeight = innerFrameParentRect.height / 6f;
				totalFrameParentRect.height = contentHeight * (Mathf.Max(EventManager.CurrentEvent.eventLeaderBoard.Count, 5) + 1);
			}
		}
	}
	
	protected override void DrawRewardButton () {
	}
	
	protected override void DrawTierTab () {
	}

	protected override void DrawRewardList () {
		// draw title
		GUI.BeginGroup(innerFrameParentRect);

		// The headers and their underline are drawn inside innerFrameParentRect's coordinates,
		// reusing lineRects from _ShowRankingTable, so that must have run before this draws.
		GUI.Label(rewardListRankHeaderRect, "RANK", yellowContentHeaderStyle);
		GUI.Label(rewardListRewardHeaderRect, "REWARD", yellowContentHeaderStyle);
		GUI.DrawTexture(lineRects[0], blueLineTex); // this is first line

		GUI.EndGroup();

		// draw lines
		rewardScrollPos = GUI.BeginScrollView(rewardInnerParentRect, rewardScrollPos, rewardTotalParentRect, GUIStyle.none, GUIStyle.none);
		// Ranges fill rewardContentRects from the end: with 4 ranges, range 0 goes into slot 3 and
		// range 3 into slot 0.
		for (int i = 0; i < EventManager.CurrentEvent.rankRanges.Count; i++) {
			GUI.BeginGroup(rewardContentRects[EventManager.CurrentEvent.rankRanges.Count - 1 - i]);

			int index = EventManager.CurrentEvent.rankRanges.Count - 1 - i;
			// Clamps to the last background so extra ranges reuse it, e.g. with 6 ranges and 4
			// backgrounds, slots 5 and 4 both use background 3.
			if (index >= rewardContentBGAtlasCoors.Length) {
				index = rewardContentBGAtlasCoors.Length - 1;
			}

			// background
			GUI.DrawTextureWithTexCoords(rewardContentBGRect, atlasTex2, rewardContentBGAtlasCoors[index]);

			// rank label
			string rankString = EventManager.CurrentEvent.rankRanges[i][0].ToString();
			// A range covering one rank shows a single number such as "1"; a wider one shows "4 -
			// 10".
			if (EventManager.CurrentEvent.rankRanges[i][1] != EventManager.CurrentEvent.rankRanges[i][0]) {
				rankString += " - " + EventManager.CurrentEvent.rankRanges[i][1];
			}
			GUI.Label(rewardContentRankLabelRect, rankString, rewardContentRankLabelStyle);
			
			switch (EventManager.CurrentEvent.rankRewardTypes[i]) {
				case RewardEnum.SCREW:
					// draw screw icon
					GUI.DrawTextureWithTexCoords(rewardContentScrewValueRect, atlasTex1, screwIconAtlasCoor);
					// draw screw value
					GUI.Label(rewardContentScrewLabelRect, EventManager.CurrentEvent.rankRewardValues[i].ToString(), rewardContentRankLabelStyle);
					break;
				case RewardEnum.GOLD:
					// draw gold icon
					GUI.DrawTextureWithTexCoords(rewardContentScrewValueRect, atlasTex1, goldIconAtlasCoor);
					// draw gold value
					GUI.Label(rewardContentScrewLabelRect, EventManager.CurrentEvent.rankRewardValues[i].ToString(), rewardContentRankLabelStyle);
					break;
				case RewardEnum.TANK:
					// draw tank token
					int prefix = EventManager.CurrentEvent.rankRewardValues[i] / 100;
					int number = EventManager.CurrentEvent.rankRewardValues[i] % 100;
					string tankName = Common.GetTankName(prefix, number);
					GUI.Label(rewardContentScrewLabelRect, tankName + "Token x" + EventManager.CurrentEvent.timeMultiplier, rewardContentRankLabelStyle);
					break;
			}
			
			GUI.EndGroup();
		}
		GUI.EndScrollView();
	}
	
	protected override void DrawPersonalInfo () {
		// userRank below is 0 when SortScoreBoard found no leaderboard row matching this profile's
		// name and score.
		GUI.Label(usernameRect, GameManager.ProfileID, usernameStyle);
		// draw rank text
		GUI.Label(userRankLabelRect, "Rank:", userInfoLabelStyle);
		// update user rank value
		int userRank = EventManager.CurrentEvent.userRank;
		// draw rank value
		GUI.Label(userRankValueRect, userRank.ToString(), userRankValueStyle);
		
		// draw score text
		GUI.Label(scoreLabelRect, "Score:", userInfoLabelStyle);
		// draw score value
		GUI.Label(scoreValueRect, EventManager.CurrentEvent.eventScore.ToString(), userRaceScoreValueStyle);

		// update league index
		int leagueIndex = 0;
		// Rank 0 means the user is not on the board and keeps league 0; otherwise the scan from
		// the last range picks the highest index whose upper bound still covers the rank. The
		// ranges are stored best last (ParseHandler reverses them), so that is the rank's own range.
		if (userRank > 0) {
			for (int i = EventManager.CurrentEvent.rankRanges.Count - 1; i >= 0; i--) {
				if (userRank <= EventManager.CurrentEvent.rankRanges[i][1]) {
					leagueIndex = i;
					break;
				}
			}
		}

		// update user league icon width
		userLeagueIconRect.width = userLeagueIconRect.height * userLeagueIconAtlasCoors[leagueIndex].width / userLeagueIconAtlasCoors[leagueIndex].height;
		// draw user league icon
		GUI.DrawTextureWithTexCoords(userLeagueIconRect, atlasTex1, userLeagueIconAtlasCoors[leagueIndex]);
	}
}
