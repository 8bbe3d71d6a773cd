// Stand-in of the game's Firebase start-up (FireBaseManager, the global class over the Firebase
// SDK that Euclid calls), not its code: Start is logged (UnityEngine.Debug.Log); Firebase is not
// started and nothing is sent.
using UnityEngine;

public static class FireBaseManager
{
    public static void Start() => Debug.Log("Firebase (stand-in, nothing sent): Start");
}
