/*
 * Keeps per-level leaderboard tables as static string grids and sends new results to the cloud
 * leaderboards. LoadRankingData starts one to three leaderboard requests that share responseCount.
 * Each response fills its table through a Set method, which also stores that board's first score
 * as the threshold the Submit methods compare against. When the last response of a batch arrives,
 * index is set to that level, and Submit uses it to decide whether to submit now or to load the
 * type 0 tables first. Init must run before any response or CancleLoadRankingData, because the Set
 * methods write into the arrays it creates.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using XUtils;

public class NetManager
{
	/// <summary>
	/// Thresholds taken from the first entry of the last loaded high-score, best-time and
	/// fewest-moves boards. Each is 0 when its board came back empty or has never been loaded.
	/// </summary>
	static int myTime;
	static int myScore;
	static int myMove;
	/// <summary>
	/// Counts the responses in the current LoadRankingData batch and is compared with each Load
	/// method's num.
	/// </summary>
	static int responseCount;
	static int j;

	/// <summary>
	/// Each table holds rows of three strings taken from an entry's r, n and s. The HasDone flag
	/// turns true once a response or a cancel has filled the table.
	/// </summary>
	public static string[,] bestTimeRankInfo = null;
	public static bool bestTimeHasDone = false;
	public static string[,] highScoreRankInfo = null;
	public static bool highScoreHasDone = false;
	public static string[,] firstGameRankInfo = null;
	public static bool firstGameHasDone = false;
	public static string[,] fewestMovesRankInfo = null;
	public static bool fewestMovesHasDone = false;

	/// <summary>
	/// Level whose tables were loaded by the last completed batch. It drops back to 0 after any
	/// submit, so the next Submit reloads the tables first.
	/// </summary>
	public static int index = 0;

	public static void Init()
	{
		// The row counts cap how many response entries each table keeps: 2 for best time and 21
		// for the others. Further entries are ignored.
		bestTimeRankInfo = new string[2, 3];
		fewestMovesRankInfo = new string[21, 3];
		highScoreRankInfo = new string[21, 3];
		firstGameRankInfo = new string[21, 3];
	}

	public static void ResetIndex(int index)
	{
		NetManager.index = index;
	}
	
	public static void RequestName(System.Action<string> callback)
	{
		// An empty or "[]" response, or a first entry with an empty n, gives the callback an empty
		// string.
		System.Action<string> ac = delegate (string json)
		{
			if (string.IsNullOrEmpty(json) || json.Equals("[]"))
			{
				callback.Invoke("");
			}
			else
			{
				JsonData info = JsonMapper.ToObject<List<JsonData>>(json) [0];
				if (string.IsNullOrEmpty((string)info ["n"]))
				{
					callback.Invoke("");
					return;
				}
				callback.Invoke((string)info ["n"]);
			}
		};

		// The board name is the best-time prefix with 52 appended, and only the first returned
		// entry is read.
		IvyCloud.Instance.RequestCloudLeaderBoardsData(Global.RANK_DATA_SHORTTIME_NAME + 52, 0, 1, true, ac);
	}
	
	public static void SubmitName(string name, System.Action<bool> listener = null)
	{
		// A "-1" reply reports failure and changes no prefs. An empty or "0" reply stores the name
		// in PlayerName. Any other reply, such as "1", still sets UpdateName, marks LocalDB and
		// reports true, but stores nothing in PlayerName.
		IvyCloud.Instance.SubmitName(name, delegate(string json)
		{
			if (!string.IsNullOrEmpty(json) && json.Equals("-1"))
			{
				if (listener != null) listener(false);
				return;
			}
			if (string.IsNullOrEmpty(json) || json.Equals("0"))
			{
				PlayerPrefs.SetString("PlayerName", name);
			}
			PlayerPrefs.SetInt("UpdateName", 1);
			LocalDB.setHasName();
			if (listener != null) listener(true);
			
		});
	}
	
	public static void Submit(int index, long gameScore, long move, long time, System.Action<string> listener = null)
	{
		// The stored name is sent again. A "1" reply deletes it and restarts Submit, which then
		// skips this step. The code below does not wait for that reply.
		if (PlayerPrefs.HasKey("PlayerName"))
		{
			IvyCloud.Instance.SubmitName(PlayerPrefs.GetString("PlayerName"), delegate(string json)
			{
				if (string.Equals(json, "1"))
				{
					PlayerPrefs.DeleteKey("PlayerName");
					Submit(index, gameScore, move, time, listener);
				}
			});
		}
		// The thresholds only match this level once its tables are loaded. Otherwise the
		// high-score, best-time and fewest-moves tables are loaded (type 0) and Submit runs again
		// when they finish.
		if (NetManager.index == index)
		{
			SubmitHighScore(index, gameScore, listener);
			SubmitFewestMoves(index, move, listener);
			SubmitBestTime(index, time, listener);
		}
		else
		{
			System.Action<bool> ac = delegate (bool done) {
				if (done) Submit(index, gameScore, move, time, listener);
			};
			LoadRankingData(index, 0, ac);
		}
	}
	
	public static void SubmitHighScore(int index, long score, System.Action<string> listener)
	{
		// A score equal to or above the loaded first high score is sent. For example, with myScore
		// 500, a score of 480 is skipped. An empty board leaves myScore at 0.
		if (score < myScore) return;
		IvyCloud.Instance.SubmitScore(Global.RANK_DATA_HIGHSCORE_NAME + index, score, "[]", listener);
		// Resetting index means the next Submit, for any level, reloads the thresholds before
		// comparing.
		ResetIndex(0);
	}
	
	public static void SubmitFewestMoves(int index, long score, System.Action<string> listener)
	{
		// Lower is better here. With myMove 30, 35 moves are skipped and 28 are sent; with myMove
		// 0, any value is sent.
		if (myMove > 0 && score > myMove) return;
		IvyCloud.Instance.SubmitScore(Global.RANK_DATA_FEWESTMOVES_NAME + index, score, "[]", listener);
		ResetIndex(0);
	}
	
	public static void SubmitBestTime(int index, long score, System.Action<string> listener)
	{
		// Same rule as fewest moves, applied to myTime.
		if (myTime > 0 && score > myTime) return;
		IvyCloud.Instance.SubmitScore(Global.RANK_DATA_SHORTTIME_NAME + index, score, "[]", listener);
		ResetIndex(0);
	}
	
	public static void SubmitFirstGame(int index, long score, System.Action<string> listener)
	{
		// This method checks no threshold, so every call is sent.
		IvyCloud.Instance.SubmitScore(Global.RANK_DATA_FIRSTGAME_NAME + index, score, "[]", listener);
		ResetIndex(0);
	}
	
	public static void LoadRankingData(int index, int type, System.Action<bool> onResult)
	{
		// Same stored-name retry as Submit. On a "1" reply the whole load runs again, including
		// the coroutine stop and the counter reset.
		if (PlayerPrefs.HasKey("PlayerName"))
		{
			IvyCloud.Instance.SubmitName(PlayerPrefs.GetString("PlayerName"), delegate(string json)
			{
				if (string.Equals(json, "1"))
				{
					PlayerPrefs.DeleteKey("PlayerName");
					LoadRankingData(index, type, onResult);
				}
			});
		}
		// Coroutines on IvyHttpHelper are stopped, and the counter is zeroed so that responses
		// count toward this batch's num.
		IvyHttpHelper.Instance.StopAllCoroutines();
		responseCount = 0;
		if (type == 0)
		{
			highScoreHasDone = false;
			fewestMovesHasDone = false;
			bestTimeHasDone = false;
			// Type 0 waits for three responses: high score and fewest moves request range 0 to 20,
			// and best time requests 0 to 1. onResult receives false, false, then true.
			LoadHighScore(index, 0, 20, 3, onResult);
			LoadShortTime(index, 0, 1, 3, onResult);
			LoadFewestMoves(index, 0, 20, 3, onResult);

		}
		else if (type == 1) 
		{
			highScoreHasDone = false;
			bestTimeHasDone = false;
			firstGameHasDone = false;
			fewestMovesHasDone = false;
			// Type 1 clears four flags but loads only two boards, so num is 2.
			LoadHighScore(index, 0, 20, 2, onResult);
			LoadShortTime(index, 0, 1, 2, onResult);
		} 
		else if (type == 2) 
		{
			firstGameHasDone = false;
			// Types 2 and 3 each load one board with num 1, so the first response passes true. Any
			// other type starts no request and never calls onResult.
			LoadFirstGame(index, 0, 20, 1, onResult);
		} 
		else if (type == 3)
		{
			fewestMovesHasDone = false;
			LoadFewestMoves(index, 0, 20, 1, onResult);
		}
	}
	
	public static void CancleLoadRankingData()
	{
		// Each table still waiting for its response gets placeholder rows through a null json,
		// which also sets its HasDone flag. A response that arrives later still goes through its
		// callback and overwrites the table.
		if (!firstGameHasDone)
		{
			SetFirstGameRankInfo(null);
		}
		if (!highScoreHasDone)
		{
			SetHighScoreRankInfo(null);
		}
		if (!fewestMovesHasDone)
		{
			SetFewestMovesRankInfo(null);
		}
		if (!bestTimeHasDone)
		{
			SetBestTimeRankInfo(null);
		}
	}
	

	// 加载高分榜数据
	public static void LoadHighScore(int index, int begain, int end, int num, System.Action<bool> onResult)
	{
		highScoreHasDone = false;
		// begain and end are passed through unchanged as the requested entry range.
		IvyCloud.Instance.RequestCloudLeaderBoardsData(Global.RANK_DATA_HIGHSCORE_NAME + index, begain, end, false, delegate(string json) {
			SetHighScoreRankInfo(json);
			responseCount++;
			// onResult runs for every response. Only the last one records the level, then passes
			// true.
			if (responseCount == num) ResetIndex(index);
			onResult(responseCount == num);
		});
	}

	public static void LoadFirstGame(int index, int begain, int end, int num, System.Action<bool> onResult)
	{
		firstGameHasDone = false;
		IvyCloud.Instance.RequestCloudLeaderBoardsData(Global.RANK_DATA_FIRSTGAME_NAME + index, begain, end, false, delegate(string json) {
			SetFirstGameRankInfo(json);
			responseCount++;
			if (responseCount == num) ResetIndex(index);
			onResult(responseCount == num);
		});
	}

	// 加载最少移动榜数据
	public static void LoadFewestMoves(int index, int begain, int end, int num, System.Action<bool> onResult)
	{
		fewestMovesHasDone = false;
		IvyCloud.Instance.RequestCloudLeaderBoardsData(Global.RANK_DATA_FEWESTMOVES_NAME + index, begain, end, true, delegate(string json) {
			SetFewestMovesRankInfo(json);
			responseCount++;
			if (responseCount == num) ResetIndex(index);
			onResult(responseCount == num);
		});
	}

	// 加载最短时间榜数据
	public static void LoadShortTime(int index, int begain, int end, int num, System.Action<bool> onResult)
	{
		bestTimeHasDone = false;
		IvyCloud.Instance.RequestCloudLeaderBoardsData(Global.RANK_DATA_SHORTTIME_NAME + index, begain, end, true, delegate(string json) {
			SetBestTimeRankInfo(json);
			responseCount++;
			if (responseCount == num) ResetIndex(index);
			onResult(responseCount == num);
		});
	}

	private static void SetFewestMovesRankInfo(string json) {
		fewestMovesHasDone = true;
		// "[]" or null produces placeholder rows: the rank column holds the 0-based row number,
		// the other columns hold "----", and myMove resets to 0.
		if (string.Equals(json, "[]") || json == null)
		{
			for (int i = 0; i < fewestMovesRankInfo.GetLength(0); i++)
			{
				myMove = 0;
				fewestMovesRankInfo[i, 0] = i.ToString();
				fewestMovesRankInfo[i, 1] = "----";
				fewestMovesRankInfo[i, 2] = "----";
			}
		}
		else
		{
			// Rows up to the entry count come from the response, and the rest are placeholders.
			// With 3 entries, rows 0 to 2 hold r, n and s, and rows 3 to 20 hold "3" to "20". The
			// first entry's s becomes myMove.
			List<JsonData> rankInfoList = JsonMapper.ToObject<List<JsonData>>(json);
			for (int i = 0; i < fewestMovesRankInfo.GetLength(0); i++)
			{
				myMove = (int)rankInfoList[0]["s"];
				if (i < rankInfoList.Count)
				{
					JsonData rankInfo = rankInfoList[i];
					fewestMovesRankInfo[i, 0] = ((int)rankInfo["r"]).ToString();
					fewestMovesRankInfo[i, 1] = (string)rankInfo["n"];
					fewestMovesRankInfo[i, 2] = ((int)rankInfo["s"]).ToString();
				}
				else
				{
					fewestMovesRankInfo[i, 0] = i.ToString();
					fewestMovesRankInfo[i, 1] = "----";
					fewestMovesRankInfo[i, 2] = "----";
				}
			}
		}
	}

	private static void SetFirstGameRankInfo(string json) {
		firstGameHasDone = true;
		// Same layout as the fewest-moves table, but no threshold is set.
		if (string.Equals(json, "[]") || json == null)
		{
			for (int i = 0; i < firstGameRankInfo.GetLength(0); i++)
			{
				firstGameRankInfo[i, 0] = i.ToString();
				firstGameRankInfo[i, 1] = "----";
				firstGameRankInfo[i, 2] = "----";
			}
		}
		else
		{
			List<JsonData> rankInfoList = JsonMapper.ToObject<List<JsonData>>(json);
			for (int i = 0; i < firstGameRankInfo.GetLength(0); i++)
			{
				if (i < rankInfoList.Count)
				{
					JsonData rankInfo = rankInfoList[i];
					firstGameRankInfo[i, 0] = ((int)rankInfo["r"]).ToString();
					firstGameRankInfo[i, 1] = (string)rankInfo["n"];
					firstGameRankInfo[i, 2] = ((int)rankInfo["s"]).ToString();
				}
				else
				{
					firstGameRankInfo[i, 0] = i.ToString();
					firstGameRankInfo[i, 1] = "----";
					firstGameRankInfo[i, 2] = "----";
				}
			}
		}
	}
	
	private static void SetHighScoreRankInfo(string json) {
		highScoreHasDone = true;
		if (string.Equals(json, "[]") || json == null)
		{
			myScore = 0;
			for (int i = 0; i < highScoreRankInfo.GetLength(0); i++)
			{
				highScoreRankInfo[i, 0] = i.ToString();
				highScoreRankInfo[i, 1] = "----";
				highScoreRankInfo[i, 2] = "----";
			}
		}
		else
		{
			List<JsonData> rankInfoList = JsonMapper.ToObject<List<JsonData>>(json);
			for (int i = 0; i < highScoreRankInfo.GetLength(0); i++)
			{
				// As with myMove, the first entry's s becomes the threshold, rewritten on each
				// pass.
				myScore = (int)rankInfoList[0]["s"];
				if (i < rankInfoList.Count)
				{
					JsonData rankInfo = rankInfoList[i];
					highScoreRankInfo[i, 0] = ((int)rankInfo["r"]).ToString();
					highScoreRankInfo[i, 1] = (string)rankInfo["n"];
					highScoreRankInfo[i, 2] = ((int)rankInfo["s"]).ToString();
				}
				else
				{
					highScoreRankInfo[i, 0] = i.ToString();
					highScoreRankInfo[i, 1] = "----";
					highScoreRankInfo[i, 2] = "----";
				}
			}
		}
	}
	
	private static void SetBestTimeRankInfo(string json) {
		bestTimeHasDone = true;
		if (string.Equals(json, "[]") || json == null)
		{
			for (int i = 0; i < bestTimeRankInfo.GetLength(0); i++)
			{
				myTime = 0;
				bestTimeRankInfo[i, 0] = i.ToString();
				bestTimeRankInfo[i, 1] = "----";
				bestTimeRankInfo[i, 2] = "--:--";
			}
		}
		else
		{
			List<JsonData> rankInfoList = JsonMapper.ToObject<List<JsonData>>(json);
			for (int i = 0; i < bestTimeRankInfo.GetLength(0); i++)
			{
				myTime = (int)rankInfoList[0]["s"];
				if (i < rankInfoList.Count)
				{
					JsonData rankInfo = rankInfoList[i];
					bestTimeRankInfo[i, 0] = ((int)rankInfo["r"]).ToString();
					bestTimeRankInfo[i, 1] = (string)rankInfo["n"];
					// s is multiplied by 1000 before Tools.convertToMinuteTime formats it.
					// Placeholder rows show "--:--" instead.
					bestTimeRankInfo[i, 2] = Tools.convertToMinuteTime((int)rankInfo["s"] * 1000);
				}
				else
				{
					bestTimeRankInfo[i, 0] = i.ToString();
					bestTimeRankInfo[i, 1] = "----";
					bestTimeRankInfo[i, 2] = "--:--";
				}
			}
		}
	}
}
