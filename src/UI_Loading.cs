/*
 * Shows a loading percentage while scene index 1 loads in the background.
 */
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_Loading : MonoBehaviour
{
    private float time;
    private int nowFram;
    float fps = 10;
    private AsyncOperation async;
    private int progress = 0;
    public Text label;
    private int shownPercent;

    private void Start()
    {
        shownPercent = 0;
        StartCoroutine(loadScene());
    }

    IEnumerator loadScene()
    {
        yield return new WaitForEndOfFrame();
        async =  SceneManager.LoadSceneAsync(1);
        // With activation held off, the scene stays loaded but inactive until FixedUpdate releases
        // it.
        async.allowSceneActivation = false;
        yield return async;
    }

    void FixedUpdate()
    {
        if (shownPercent < 100)
        {
            // The displayed percent is a timer, not real progress: it rises by one per fixed step.
            // At Unity's default 0.02 s timestep it reaches 100 in about two seconds.
            shownPercent += 1;
            label.text = "Loading："+shownPercent+"%";
        }
        else
        {
            // The load coroutine may not have started the load yet, so activation waits for both
            // the counter and the operation.
            if (async!=null)
            {
                async.allowSceneActivation = true;
            }
        }

        if (async!=null)
        {
            //对progress进行更新可以实时更新显示进度
            progress = (int) (async.progress * 100);   
        }
    }
    
   
}
