// Looks of a list card (ListMember.SetType)
public enum ListMemberTypes
{
	listEnemy = 0,
	listFriend = 1,
	listYou = 2
}
