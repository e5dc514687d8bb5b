using UnityEngine;

public class UL_NPC : MonoBehaviour {

    public string firstID = "A7_C1_001"; // WHEN YOU START TO TALK
    [HideInInspector]
    public string returnID, lastID; // LAST ID USED BY THE PLAYER.

    /// <summary>
    /// This runs on every enable, so the conversation always restarts at firstID.
    /// </summary>
    private void OnEnable() {
        // WHEN IT DETECTS THE MEMORY CORRECTLY, IT SETS THE ID.
        lastID = firstID;
        // The last character of the id is replaced with "0". For example, "A7_C1_001" becomes
        // "A7_C1_000". firstID must not be empty.
        returnID = firstID.Substring(0,firstID.Length - 1) + "0";
    }

    void Start() {
    }
    
    void Update() {
    }

    public void talk() {
        UL.manager.UL_Dialogue.SetActive(true);
        // The dialogue starts from lastID, which begins equal to firstID.
        UL_Dialogue.manager.talk(lastID, this);
    }
}
