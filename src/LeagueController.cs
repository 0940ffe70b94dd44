/*
 * Keeps the league tournament state for the instance stored in Instance: the ranked member table,
 * the player's wins and losses, fight history and phase timers. ServerController's league-update
 * event drives LoadOnlineMembers, which rebuilds the member list and ID lookup from OnlineBuffer,
 * sorts it, recounts the battles left and raises OnLeagueUpdate for listeners. JoinLeague asks the
 * server to join, while JoinOk and FinishTournament flip the joined and finished flags that gate
 * member loading and the status text. GetLeagueTimer derives the time left in the current phase
 * from server time and, once it runs out, asks the server for an update at most once a minute.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class LeagueController : MonoBehaviour {

	public static LeagueController Instance;
    /// <summary>
    /// Static and set by JoinLeague; CurrentLeagueInfo looks it up in BalanceController on every
    /// read.
    /// </summary>
    public static int CurrentLeague = 1;

    /// <summary>
    /// Kept in ranked order by MemberComparer, so a member's index plus one is its place;
    /// MembersHash maps player IDs to the same Member objects, and LoadOnlineMembers replaces both
    /// together.
    /// </summary>
    public List<Member> MemberList = new List<Member>();
    public Dictionary<int, Member> MembersHash = new Dictionary<int, Member>();
    MemberComparer Comparer = new MemberComparer();
    FightComparer ComparerFights = new FightComparer();

    /// <summary>
    /// Compared against Enums.TournamentState values here and in LocalPushController to pick texts,
    /// timers and notifications.
    /// </summary>
    public static int TournamentState = 0;
    public static int LastLeagueID = 0;
    public static int LastLeaguePlace = 0;

    public static System.Action OnLeagueUpdate;

    int Wins = 0;
    int Losses = 0;
    /// <summary>
    /// Static; while true, LoadOnlineMembers leaves the member collections empty.
    /// </summary>
    public static bool finished = true;

    public int LeagueWins{
        set{
            Wins = value;
        }
        get{
            return Wins;
        }
    }

    public LeagueStat CurrentLeagueInfo {
        get{
            return BalanceController.Instance.GetLeague(CurrentLeague);
        }
    }

    public int LeagueLooses{
        set{
            Losses = value;
        }
        get{
            return Losses;
        }
    }

    /// <summary>
    /// Derived from the counters, so 5 wins and 2 losses give match 7.
    /// </summary>
    public int MatchNumber{
        get{
            return Wins + Losses;
        }
    }


    public class RewardInfo{
        public int gold = 0;
        public int crystals = 0;
        public int upRanking = 0;

        public RewardInfo ( int g, int c, int upRank ){
            gold = g;
            crystals = c;
            upRanking = upRank;
        }
    }

    public const int RewardCount = 8;

    Dictionary<int, RewardInfo> RewardsList = new Dictionary<int, RewardInfo>();

	public List<Sprite> RankIcons = new List<Sprite>();
	public List<Sprite> RankIconsBig = new List<Sprite>();

	public static int LeagueTime;
    public static bool RewardCollected = false;

	public List<FightInfo> FightHistory = new List<FightInfo>();
	bool joined = false;

	/// <summary>
	/// Only the first instance becomes Instance and subscribes to OnStaticLoaded.
	/// </summary>
	void Awake () {
		if (Instance == null ){
			Instance = this;
			ServerController.OnStaticLoaded += Load;
		}
	}

	void Start(){
		// Every instance subscribes here, and OnDestroy removes both handlers.
		ServerController.OnLeagueUpdate += LoadOnlineMembers;
	}

	void OnDestroy(){
		ServerController.OnStaticLoaded -= Load;
		ServerController.OnLeagueUpdate -= LoadOnlineMembers;
	}


	void Load () {
	}

    public bool Finished{
        get{
            return finished;
        }
    }

	public bool isJoined()
    {
	    return joined;
	}

    /// <summary>
    /// Ranks 1 to 3 have their own rewards; any other rank, including 0 or negative, gets
    /// RewardOther, and an unknown league gives null.
    /// </summary>
    public LeagueReward getRewardInfo(int league_id, int rank){
        LeagueStat league = BalanceController.Instance.GetLeague(league_id);
        if (league != null) {
            if (rank == 1) {
                return league.Reward1;
            } else if (rank == 2) {
                return league.Reward2;
            } else if (rank == 3) {
                return league.Reward3;
            }
            return league.RewardOther;
        }
        return null;
    }

    public int getRewardCount(){
        return RewardCount;
    }
    /// <summary>
    /// Moves one league up when Glory is above the league's max_rating, one down when it is below
    /// min_rating, and stays put otherwise. A move past the last league or below 1 returns the
    /// current ID, so with 3 leagues, ID 3 and high Glory returns 3.
    /// </summary>
    public int getNextLeague(int ID)
    {
        LeagueStat league = BalanceController.Instance.GetLeague(ID);
        var upDown = 0;
        if (Player.Instance.Glory > league.max_rating)
        {
            upDown = 1;
        }
        else if (Player.Instance.Glory < league.min_rating)
        {
            upDown = -1;
        }
        var current_id = ID;
        ID += upDown;
        if (ID > BalanceController.Instance.GetLeaguesCount())
        {
            return current_id;
        }
        if(ID < 1)
        {
            return current_id;
        }
        return ID;
    }

    public void AddFightInfo(FightInfo info)
    {
	    FightHistory.Add(info);
    }

    public void CleanFightStory()
    {
		FightHistory.Clear();
    }

	/// <summary>
	/// FightComparer puts the largest fight ID first.
	/// </summary>
	public void SortFights()
	{
		FightHistory.Sort (ComparerFights);
	}

    /// <summary>
    /// Builds fresh collections instead of clearing them, so references held elsewhere to the old
    /// list keep the old data.
    /// </summary>
    public void LoadOnlineMembers ()
    {
        Dictionary<int, Member> MemebersList = OnlineBuffer.Instance.LeagueMembers;
        MembersHash = new Dictionary<int, Member>();
        MemberList = new List<Member> ();
        if (!finished) {
            foreach (KeyValuePair<int, Member> kp in MemebersList) {
                MembersHash.Add (kp.Key, kp.Value);
                MemberList.Add (kp.Value);
                // The player's own entry supplies the win and loss counters.
                if (kp.Key == Player.Instance.PlayerID) {
                    Member mem = kp.Value;
                    LeagueWins = mem.Wins;
                    LeagueLooses = mem.Losses;
                }
            }
        }
        if (MemberList.Count > 0) {
            MemberList.Sort (Comparer);
        }
        // Recounted after the sort so OnLeagueUpdate listeners see the current count.
        BattlesLeft = GetBattlesLeft ();
        if (OnLeagueUpdate != null)
            OnLeagueUpdate ();
    }

    /// <summary>
    /// Returns a 1-based place from the sorted list; an unknown ID gets MemberList.Count, the last
    /// place, or 0 when the list is empty.
    /// </summary>
    public int GetPlayerPlace(int ID){
        if (MembersHash.ContainsKey(ID))
        {
            Member mem = MembersHash[ID];
            int index = MemberList.IndexOf(mem);
            return index + 1;
        }
        return MemberList.Count;
    }

    void LoadTestMembers ()
    {
    }

	public int GetMemberCount(){
		return MemberList.Count;
	}

	/// <summary>
	/// An index outside the list gives null.
	/// </summary>
	public Member getMember (int index) {
		if (index >= 0 && index < MemberList.Count)
			return MemberList [index];
		return null;
	}

    public Member GetMemberByID(int id)
    {
        if (MembersHash.ContainsKey(id))
        {
            return MembersHash[id];
        }
        return null;
    }

    public void JoinLeague (int ID) {
        Debug.Log("Joined in league:" +ID);
		CurrentLeague = ID;
        ServerController.Instance.JoinTournament();
	}

	/// <summary>
	/// Static flags are shared, so after this LoadOnlineMembers loads no members.
	/// </summary>
	public void FinishTournament () {
        joined = false;
        finished = true;
		RewardCollected = true;
	}

	public void JoinOk () {
		joined = true;
        finished = false;
        RewardCollected = false;
		// Completes tutorial step 20 only while the tutorial is on that step.
		if (TutorialController.InProgress && TutorialController.Step == 20 ) {
			TutorialController.Instance.FinishStep (20);
		}
	}

	/// <summary>
	/// Counts members not yet fought, leaving out the player's own entry.
	/// </summary>
	public int GetBattlesLeft ()
	{
		int count = 0;
		int ownerID = Player.Instance.PlayerID;
		foreach (Member mem in MemberList) {
			if (mem.FightPerformed == 0 && mem.PlayerID!=ownerID) {
				count ++;
			}
		}
		return count;
	}

	/// <summary>
	/// Ranks 1 to 3 map to list entries 0 to 2; any other rank gives null.
	/// </summary>
	public Sprite getRankIcon (int rank) {
		Sprite s = null;
		if (rank >= 1 && rank <= 3)
			s = RankIcons [rank - 1];
		return s;
	}

	public Sprite getRankIconBig (int rank) {
		Sprite s = null;
		if (rank >= 1 && rank <= 4)
			s = RankIconsBig [rank - 1];
		return s;
	}

	/// <summary>
	/// Scales with the enum's value: value 0 gives 1000, value 2 gives 3000.
	/// </summary>
	public int getMaxReward (Enums.LeagueType type) {
		return ( ((int)type) + 1 )*1000 ;
	}

	/// <summary>
	/// A joined player whose state matches none of the three phases gets an empty string.
	/// </summary>
	public string GetLeagueText () {
		string text = string.Empty;
		if (isJoined()) {
			if (TournamentState == (int)Enums.TournamentState.auth)
				text = TextController.Instance.getText (Enums.LabelType.Label_TournamentStart.ToString ());
			else
			if (TournamentState == (int)Enums.TournamentState.started) {
				if (BattlesLeft == 0)
					text = TextController.Instance.getText (Enums.LabelType.Label_TournamentEnd.ToString ());
				else
					text = TextController.Instance.getText (Enums.LabelType.Label_BattlesLeft.ToString ());
			}
			else
			if (TournamentState == (int)Enums.TournamentState.question)
				text = TextController.Instance.getText (Enums.LabelType.Label_TournamentFinished.ToString ());
		}
		else {
			text = TextController.Instance.getText (Enums.LabelType.Label_JoinTournament.ToString ());
		}
		return text;
	}

	/// <summary>
	/// Seconds of Time.realtimeSinceStartup that must pass between UpdateTournament requests.
	/// </summary>
	int timerCheckTimeout = 60;
	float lastCheckTime = 0;
	public static int BattlesLeft =0;

	public int GetLeagueTimer () {
        int timeLeft = 0;
        int timeLimit = 0;
        if (TournamentState == (int)Enums.TournamentState.auth)
        {
            // With LeagueTime 1000, cooldown 3600 and ServerTime 4700, timeLeft is -100 and is
            // returned as 0.
            timeLeft = LeagueTime + BalanceController.TournamentPhase1Cooldown - OnlineBuffer.ServerTime;
            timeLimit = BalanceController.TournamentPhase1Cooldown;
        }
        else if (TournamentState == (int)Enums.TournamentState.started)
        {
            timeLeft = LeagueTime + BalanceController.TournamentPhase2Cooldown - OnlineBuffer.ServerTime;
            timeLimit = BalanceController.TournamentPhase2Cooldown;
        }
        if (timeLeft < 0){
			if ( isJoined() && (TournamentState == (int)Enums.TournamentState.auth || TournamentState == (int)Enums.TournamentState.started)) {
				// lastCheckTime of 0 lets the first request through at once; later ones wait
				// timerCheckTimeout seconds.
				if ( Time.realtimeSinceStartup - lastCheckTime >= timerCheckTimeout || lastCheckTime == 0) {
					lastCheckTime = Time.realtimeSinceStartup;
					Debug.Log("Try Update Tournament");
					ServerController.Instance.UpdateTournament();
				}
			}
			timeLeft = 0;
		}
		return timeLeft;
	}
}
