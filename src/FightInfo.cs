/*
 * Holds one fight record and a comparer that orders records by ID from largest to smallest, so IDs
 * 3, 7, 5 sort as 7, 5, 3.
 */
using UnityEngine;
using System.Collections.Generic;

public class FightInfo {


	public int ID;
	public int attacker_id;
	public int defender_id;
	public int timestamp;
	public int isWin;

	public FightInfo () {
	}
}

public class FightComparer: IComparer<FightInfo>{

	public FightComparer(){
	}
	
	public int Compare(FightInfo m1, FightInfo m2){
		if (m1.ID > m2.ID )
			return -1;
		else if (m1.ID < m2.ID)
			return 1;
		else return 0;
	}
}
