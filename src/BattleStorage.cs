using System.Collections.Generic;
using UnityEngine;

// The battle scene's prefabs and sounds: projectiles by name, spells and their icons by skill id (1..4).
public class BattleStorage : MonoBehaviour
{
	public static BattleStorage Instance;

	// projectile prefabs ("Arrow", "MagicBall", "GreenBall")
	public List<GameObject> WeaponList = new List<GameObject>();
	// sound prefabs with an AudioSource, by name
	public List<GameObject> SoundList = new List<GameObject>();
	// spell prefabs with a MagicSpell, element id-1
	public List<GameObject> SpellList = new List<GameObject>();
	// skill icons, element id-1: for one target and for several
	public List<Sprite> SkillSprites = new List<Sprite>();
	public List<Sprite> MultiSkillSprites = new List<Sprite>();
	public float SoundLifeTime = 2f;

	void Awake()
	{
		Instance = this;
	}

	public GameObject GetWeapon(string name)
	{
		return FindByName(WeaponList, name);
	}

	public void PlaySound(string name)
	{
		GameObject prefab = FindByName(SoundList, name);
		if (prefab == null)
		{
			return;
		}
		GameObject sound = Instantiate(prefab, Vector3.zero, Quaternion.identity);
		AudioSource source = sound.GetComponent<AudioSource>();
		if (source != null)
		{
			source.volume = MainController.SoundVolume;
		}
		Destroy(sound, SoundLifeTime);
	}

	// variant 0 = the spell hits one target, 1 = several
	public Sprite GetSkillSprite(int skillId, int variant)
	{
		List<Sprite> list = variant == 0 ? SkillSprites : MultiSkillSprites;
		if (skillId < 1 || skillId > list.Count)
		{
			return null;
		}
		return list[skillId - 1];
	}

	public GameObject GetSpell(int skillId)
	{
		if (skillId < 1 || skillId > SpellList.Count)
		{
			return null;
		}
		return SpellList[skillId - 1];
	}

	private GameObject FindByName(List<GameObject> list, string name)
	{
		foreach (GameObject go in list)
		{
			if (go != null && go.name == name)
			{
				return go;
			}
		}
		return null;
	}
}
