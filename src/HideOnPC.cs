#region Using Directives

using UnityEngine;

#endregion

public class HideOnPC : MonoBehaviour {
    #region Methods
    // Use this for initialization
    void Start () {
        #if !UNITY_IPHONE && !UNITY_ANDROID
        gameObject.SetActive(false);

        #endif
    }
	
    // Update is called once per frame
    void Update () {
	
    }
    #endregion
}
