/*
 * Wraps a remote login and leaderboard HTTP API behind a lazily created singleton. Login must
 * succeed first, because it stores the access token that IsLoggedIn checks and that both
 * leaderboard reads send as a bearer header. Each request method is a coroutine the caller runs
 * with StartCoroutine, and it reports through its success callback or OnError rather than by a
 * return value. Leaderboard names map to server ids through the static LeaderboardId table, which
 * the constructor fills.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class RenterixBacktory
{
	string GameId = "YOUR_GAME_ID";
	string ClientId = "YOUR_CLIENT_KEY";

	string accesToken = "";
	string refreshToken = "";

	string AuthenticationId = "YOUR_AUTHENTICATION_ID";
	/// <summary>
	/// Although static, it is filled only when the constructor runs, so it stays empty until
	/// Instance is first read.
	/// </summary>
	public static Dictionary<string,string> LeaderboardId = new Dictionary<string,string>();

	static RenterixBacktory instance = null;
	public static RenterixBacktory Instance {
		get{
			if (instance == null) {
				instance = new RenterixBacktory ();

			}
			return instance;
		}
	}


	RenterixBacktory()
	{
		LeaderboardId["TopTrophy"] = "YOUR_LEADERBOARD_ID";
	}

	/// <summary>
	/// On success it saves both tokens with surrounding quotes removed, then calls callback; any
	/// exception while reading the reply reports the fixed text "Data error" to OnError.
	/// </summary>
	public IEnumerator Login(string userName, string password, System.Action callback, System.Action<string> OnError) {

		string uri = "https://api.backtory.com/auth/login";
		WWWForm form = new WWWForm();
		form.AddField("username", userName);
		form.AddField("password", password);

		UnityWebRequest www = UnityWebRequest.Post(uri, form);
		www.SetRequestHeader("X-Backtory-Authentication-Id", AuthenticationId);
		www.SetRequestHeader("X-Backtory-Authentication-Key", ClientId);
		yield return www.Send();

		// Only transport failures take this branch; a reply with any HTTP status goes on to JSON
		// parsing.
		if (www.isNetworkError)
		{
			Debug.Log(www.error);
			if(OnError != null) OnError(www.error);
		}
		else
		{
			try {
				JSONObject ret = new JSONObject (www.downloadHandler.text);
				accesToken = StripQuotes (ret ["access_token"].ToString());
				refreshToken = StripQuotes(ret ["refresh_token"].ToString());
				if (callback != null)
					callback ();
			} catch(System.Exception e) 
			{
				if(OnError != null) OnError("Data error");
			
			}
	
		}
	}


	public IEnumerator GetMuRank(string leaderboardName, System.Action<int > callback, System.Action<string> OnError) {
		// Without a token the coroutine stops right after OnError and sends no request.
		if (!IsLoggedIn()) {
			if(OnError != null) OnError("Not logged in");
			yield break;
		}
		// leaderboardName must be a key of LeaderboardId; an unknown name throws here, outside the
		// try block, so OnError is not called.
		string uri  ="https://api.backtory.com/game/leaderboards/" + LeaderboardId[leaderboardName];
		UnityWebRequest www = UnityWebRequest.Get(uri);
		www.SetRequestHeader ("X-Backtory-Game-Id", GameId); 
		www.SetRequestHeader ("Content-Type", "application/json"); 
		www.SetRequestHeader("Accept", "application/json");
		www.SetRequestHeader("Authorization", "Bearer " + accesToken);
		yield return www.Send ();

		if (www.isNetworkError)
		{
			Debug.Log(www.error);
			if(OnError != null) OnError(www.error);
		}
		else
		{
			try{
				JSONObject leaderboard = new JSONObject (www.downloadHandler.text);

				// Any exception from parsing the body or the rank reaches OnError with its
				// message.
				if(callback != null)
					callback(int.Parse(leaderboard["rank"].ToString()));
			} catch(System.Exception e) {
				if(OnError != null) OnError(e.Message);
			};
		}

	}


	/// <summary>
	/// The reply's usersProfile array is mapped, in order, into C_LeaderBoard entries; count goes
	/// into the query string unchanged.
	/// </summary>
	public IEnumerator GetLeaderboard(string leaderboardName, int count, System.Action<List<C_LeaderBoard>> callback, System.Action<string> OnError) {
		if (!IsLoggedIn()) {
			if(OnError != null) OnError("Not logged in");
			yield break;
		}
		string uri  ="https://api.backtory.com/game/leaderboards/top/" + LeaderboardId[leaderboardName]+"?count=" + count;
		UnityWebRequest www = UnityWebRequest.Get(uri);
		www.SetRequestHeader ("X-Backtory-Game-Id", GameId); 
		www.SetRequestHeader ("Content-Type", "application/json"); 
		www.SetRequestHeader("Accept", "application/json");
		www.SetRequestHeader("Authorization", "Bearer " + accesToken);
        yield return www.Send();

        if (www.isNetworkError)
        {
            Debug.Log(www.error);
            if (OnError != null) OnError(www.error);
            yield break;
        }

        try
        {
            JSONObject leaderboard = new JSONObject(www.downloadHandler.text);
            List<C_LeaderBoard> retList = new List<C_LeaderBoard>();
            for (int i = 0; i < leaderboard["usersProfile"].Count; i++)
            {
                C_LeaderBoard ld = new C_LeaderBoard();
                // firstName fills DisplayName and lastName fills ClanName; each string field goes
                // through StripQuotes to drop the quotes around its ToString text.
                ld.DisplayName = StripQuotes(leaderboard["usersProfile"].list[i]["userBriefProfile"]["firstName"].ToString());
                ld.ClanName = StripQuotes(leaderboard["usersProfile"].list[i]["userBriefProfile"]["lastName"].ToString());
                ld.DisplayId = StripQuotes(leaderboard["usersProfile"].list[i]["userBriefProfile"]["userName"].ToString());
                ld.userId = StripQuotes(leaderboard["usersProfile"].list[i]["userBriefProfile"]["userId"].ToString());
                // Only the first three scores entries are read, and an exception on any profile
                // discards the whole list and goes to OnError.
                ld.scores[0] = int.Parse(leaderboard["usersProfile"].list[i]["scores"][0].ToString());
                ld.scores[1] = int.Parse(leaderboard["usersProfile"].list[i]["scores"][1].ToString());
                ld.scores[2] = int.Parse(leaderboard["usersProfile"].list[i]["scores"][2].ToString());

                retList.Add(ld);
            }

            if (callback != null)
                callback(retList);
        }
        catch (System.Exception e)
        {
            if (OnError != null) OnError(e.Message);
        }

    }


	/// <summary>
	/// True once a Login has stored a non-empty access token; nothing in this class clears it.
	/// </summary>
	public bool IsLoggedIn(){
		return accesToken != "";
	}

    /// <summary>
    /// Removes one pair of double quotes only when both ends have one: "\"abc\"" gives abc, "\"abc"
    /// comes back unchanged, and so does null or one-character input.
    /// </summary>
    public static string StripQuotes(string a)
    {
        // Make sure string is has at least 2 chars
        if (a == null || a.Length < 2)
            return a;


        if (a[0] == '"' && a[a.Length - 1] == '"')
        {
            
            return a.Substring(1, a.Length - 2);
        }

        return a;
    }
}
