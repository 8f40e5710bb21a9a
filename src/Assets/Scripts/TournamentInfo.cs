/*
 * Defines plain serializable data holders. There is a leaderboard entry, and a tournament record
 * that carries an array of those entries. A cached reply stores request strings, the reply text, a
 * float time and an object.
 */
using System;
using UnityEngine;

[Serializable]
public class LeaderboardScore
{
	public uint account_id;
	public string playerName;
	public int position;
	public int gamesCnt;
	public int points;

	public LeaderboardScore()
	{
		playerName = string.Empty;
	}
}

[Serializable]
public class TournamentInfo
{
	public int type;
	public int tournament_id;
	public string official_name;
	public DateTime start_date;
	public DateTime end_date;
	public int min_type;
	public int max_type;
	public string prize_1;
	public string prize_2;
	public string prize_3;
	public bool isactive;
	public bool isfinished;
	public LeaderboardScore[] leaderboard;

	public TournamentInfo()
	{
		// String fields start empty rather than null, and both dates start at the current local
		// time.
		official_name = string.Empty;
		start_date = DateTime.Now;
		end_date = DateTime.Now;
		prize_1 = string.Empty;
		prize_2 = string.Empty;
		prize_3 = string.Empty;
	}
}

[Serializable]
public class CachedReply
{
	public string logged_mail;
	public string action;
	public string param_Type;
	public string param_IncludePlayerScore;
	public string reply;
	public float time;
	public object obj;

	public CachedReply()
	{
		logged_mail = string.Empty;
		action = string.Empty;
		param_Type = string.Empty;
		param_IncludePlayerScore = string.Empty;
		reply = string.Empty;
	}
}
