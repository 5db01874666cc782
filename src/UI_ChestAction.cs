using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Empty behaviour with no state or logic.
/// </summary>
public class UI_ChestAction : MonoBehaviour {


	// Start is called before the first frame update
    void Start() {
	}
	
	// Update is called once per frame
	void Update() {
	}
}
