/*
 * Declares a MonoBehaviour whose Awake is empty, so attaching it has no effect.
 */
using UnityEngine;

public class PhantaCamerRenderer : MonoBehaviour {

    void Awake()
    {
    }
}
