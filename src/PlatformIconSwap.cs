using UnityEngine;

public class PlatformIconSwap : MonoBehaviour {
    public GameObject iconIOS;
    public GameObject iconAndroid;
    // Start is called before the first frame update
    void Start() {
        // The Android icon is always the one shown here, whatever platform the build targets.
        iconIOS.SetActive(false);
        iconAndroid.SetActive(true);
    }

}
