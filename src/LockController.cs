/*
 * Greys out and marks UI elements that unlock at a player level: each LockObject pairs a required
 * level with its overlay, image and normal material, and CheckAllLocked refreshes them all.
 */
using UnityEngine;

public class LockController : MonoBehaviour {
    public static Singleton<LockController> THIS = new Singleton<LockController>();

    [System.Serializable]
    public struct LockObject {
        public int targetLevel;
        public string label;
        public string title;
        public GameObject lockImage;
        public UnityEngine.UI.Image targetImage;
        public Material stdMaterial;
    }

    public Material closedMat;

    public LockObject[] lockObjects;
    public void CheckAllLocked() {
        for (int i = 0; i < lockObjects.Length; ++i) {
            CheckLochedByID(i);
        }
    }

    public void ShowMessage(int ID) {
        Interface.Instance.ShowMessageWindow (12, lockObjects[ID].label, lockObjects[ID].title);
    }

    public void CheckLochedByID(int i) {
        // The element is locked only while the level is below targetLevel, so level 5 with
        // targetLevel 5 is open.
        var locked = ((int)Player.Instance.Level < lockObjects[i].targetLevel);
        lockObjects[i].lockImage.SetActive (locked);
        lockObjects[i].targetImage.material = locked ? closedMat : lockObjects[i].stdMaterial;
    }
}
