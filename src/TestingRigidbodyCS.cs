/*
 * On start, finds Sphere1, rotates it by -90 degrees about forward over one second, then after one
 * second moves it to (2, 0, 7) and repeats forever.
 */
using UnityEngine;

public class TestingRigidbodyCS : MonoBehaviour {
    private GameObject ball1;
    void Start () {
        ball1 = GameObject.Find ("Sphere1");
        LeanTween.rotateAround (ball1, Vector3.forward, -90, 1);
        LeanTween.move (ball1, new Vector3 (2, 0, 7), 1f).setDelay (1).setRepeat (-1);
    }

    void Update () {

    }
}
