// How a clan takes new members (ClanInfo.JoinType; texts Label_JoinType1..3). All = no filter in the search.
public enum JoinType
{
	All = 0,
	Open = 1,
	Invitations = 2,
	Closed = 3
}
