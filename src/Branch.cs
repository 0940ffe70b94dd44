using System.Collections.Generic;

// The class tree of a basic hero class: its basic sub class and the classes a hero can move to.
[System.Serializable]
public class Branch
{
	public int BasicClassID;
	public int primaryStatID;
	// Hero.BasicType and Hero.Gender of the class's units (the NPC units take them from here)
	public int BasicType;
	public int Gender;
	public SubClass BasicSubClass;
	public Dictionary<int, SubClass> Classes = new Dictionary<int, SubClass>();

	public SubClass getBasicSubClass()
	{
		return BasicSubClass;
	}

	public SubClass GetClass(int id)
	{
		SubClass sub;
		if (Classes.TryGetValue(id, out sub))
		{
			return sub;
		}
		return null;
	}
}
