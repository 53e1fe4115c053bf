/*
 * Drives a loading screen: one second after Start it fires the Animator's "loading" trigger,
 * DestorySelf hides the object by moving it to (1000, 1000), and StartGame either opens a web page
 * built from the token's pass progress or, while no public key is loaded, requests init data and
 * then tries again.
 */
using UnityEngine;

using System.Collections;

public class BGLoading : MonoBehaviour {



    // Use this for initialization

    void Start () {



        StartCoroutine(StartLoading());

    }

    IEnumerator StartLoading()

    {

        yield return new WaitForSeconds(1);

        transform.GetComponent<Animator>().SetTrigger("loading");

        yield return null;

    }

    /// <summary>

    /// hide loading

    /// </summary>

    public void DestorySelf()

    {

        this.transform.position = new Vector2(1000, 1000);

    }

    /// <summary>

    /// 开始游戏。

    /// </summary>

    public void StartGame()

    {

        Debug.Log("开始游戏！");

        if (!NetWorkManager.Instance.IsCanConnect(null))

        {

            return;

        }

        Debug.Log("FightGameData.Instance.mGameData.pubKey:" + FightGameData.Instance.mGameData.pubKey);



        if (!string.IsNullOrEmpty(FightGameData.Instance.mGameData.pubKey))

        {

            Token token = FightGameData.Instance.MToken;

            string passList = string.Empty;

            string lastPass = string.Empty;



            if (token.passList.Count > 0)

            {

                for (int i = 0; i < token.passList.Count; i++)

                {

                    // Each pass is followed by a comma, so passes 3 and 5 give "3,5," with the
                    // trailing comma kept.
                    passList += token.passList[i] + ",";

                }

            }



            lastPass = token.lastPass;



            Debug.Log("跳转主页！");

            SDKManager.instance.OpenWebByGet(string.Format("https://game-portal.example/tsuser/open?gameId={0}&pass={1}&lastPass={2}&guide={3}", FightGameData.gameId, passList, lastPass, 1), true);

        }

        else

        {

            // StartGame runs again once the init data returns, and each run with an empty pubKey
            // issues another request.
            SDKManager.instance.RequestInitData(() =>

            {

                StartGame();

            });

        }

    }

}
