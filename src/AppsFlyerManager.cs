/*
 * Configures the AppsFlyer SDK when the component starts, and sends one fixed purchase event
 * (revenue, content type, content ID and currency) whenever OpenAppInFirstTime is called.
 */
using UnityEngine;


using System.Collections.Generic;

public class AppsFlyerManager : MonoBehaviour {



    void Start()

    {

        // Lets the app keep running while it is not focused.
        Application.runInBackground = true;

        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");

        AppsFlyer.setIsDebug(true);

        // The app ID comes from the build's application identifier and is set before init runs.
        AppsFlyer.setAppID(Application.identifier);

        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");

    }



    public void OpenAppInFirstTime()

    {

      

        Dictionary<string, string> kpis = new Dictionary<string, string>();

        kpis.Add("af_revenue", "1000");

        kpis.Add("af_content_type", "category_a");

        kpis.Add("af_content_id", "1234567");

        kpis.Add("af_currency", "USD");

        Debug.Log(this.GetType() + " 发送应用数据追踪事件");

        AppsFlyer.trackRichEvent("af_purchase", kpis);

    }



}
