/*
 * Pauses the game while it checks the installed app version against one that a server publishes,
 * then either lets the player in or shows an update panel. Awake freezes time. Start requests the
 * init data, or skips the check when there is no connection. CheckGameVersion parses the response,
 * including a nested JSON in reserve2, and shows the forced or optional update panel. Every path
 * that lets the player in goes through IgnoreView_IgnoreUpdate, which hides this object and
 * restores time. The update buttons hand the server's link to an Android Java helper.
 */
using GameInitD;
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using UnityEngine.Networking;

public class CheckVersion : MonoBehaviour {

	public const string webServerUrl = "https://api.game-server.example/";

	public const string GetInfoDataUrl = "https://api.game-server.example/tsuser/getGameInitData?gameId={0}";

	int _ForceUpdate;
	string _Version = string.Empty;
	string _UpdateGameLink = string.Empty;
	string _AppID = string.Empty;

	/// <summary>
	/// Bound to a native function that is linked into the app binary itself, through the
	/// "__Internal" entry.
	/// </summary>
	[DllImport("__Internal", EntryPoint = "JumpToAppStore")]static extern void JumpToAppStore(string appid);

	GameInitData mGameData = new GameInitData();
	Version version = new Version();

	void Awake() {
		// Game time stays frozen until IgnoreView_IgnoreUpdate sets it back to 1.
		Time.timeScale = 0;
	}

	void Start () {
		if (NetWorkManager.Instance.IsCanConnect ()) {
			Debug.Log (_Version + " " + _ForceUpdate + " " + _UpdateGameLink);
			transform.Find ("WatingVersion").gameObject.SetActive (true);
			// The gameId fills the {0} slot, and CheckGameVersion receives the finished request.
			C_UnityWebRequest.Instance.Get(string.Format(GetInfoDataUrl, FightGameData.gameId), CheckGameVersion);
		} else {
			Debug.Log ("断网状态 用户直接进游戏");
			IgnoreView_IgnoreUpdate ();
		}
	}

	void CheckGameVersion(UnityWebRequest obj){//CheckVersion

		string str = obj.downloadHandler.text;
		Debug.Log ("初始化json：" + str);
		if (string.IsNullOrEmpty (str)) {
			Debug.LogError ("初始化参数为空");
			IgnoreView_IgnoreUpdate ();
			return;
		}

		try {
			mGameData = JsonUtility.FromJson<GameInitData>(str);
			// reserve2 carries a second JSON document with the version fields, so it needs a parse
			// of its own.
			version = JsonUtility.FromJson<Version> (mGameData.reserve2);
		} catch {
			Debug.LogError ("初始化json解析错误 mGameData：" + mGameData +" version:" + version);

		}
	
		// If parsing threw above, version keeps its earlier value; without a version (an empty
		// reserve2 gives none) the check ends and the player goes into the game.
		if (version == null || string.IsNullOrEmpty(version.version)  || string.IsNullOrEmpty(version.updateUrl) ) {
			Debug.LogError (GetType () + "  version or updateUrl为空 请检查!");
			IgnoreView_IgnoreUpdate ();
			return;
		}
		_Version = version.version;

		// A value of 1 means a forced update; any other value is treated as optional.
		_ForceUpdate = version.isMustUpdate;

		_UpdateGameLink = version.updateUrl;

		if (string.IsNullOrEmpty (version.appId)) {
			_AppID = string.Empty;
		} else {
			_AppID = version.appId;
		}
		Debug.Log ("接收到的版本数据:" + _Version + " " + _ForceUpdate + "  " + _UpdateGameLink);

		// Versions are compared part by part, so "1.10" is newer than "1.9".
		if (ToVersion (Application.version) < ToVersion (_Version)) {
			if (_ForceUpdate == 1) {
				Debug.Log ("强制更新");
				// While this object is inactive, no panel is shown.
				if (gameObject.activeSelf) {
					transform.Find ("WatingVersion").gameObject.SetActive (true);
					transform.Find ("UpdateNow").gameObject.SetActive (true);
				}		
			} else {
				Debug.Log ("非强制更新");
				if (gameObject.activeSelf) {
					transform.Find ("WatingVersion").gameObject.SetActive (true);
					transform.Find ("IgnoreView").gameObject.SetActive (true);
				}

			}

		} else {
			// An equal or newer local version, for example app 1.2 against server 1.2, goes
			// straight into the game.
			IgnoreView_IgnoreUpdate ();
		}

	}

	// System.Version needs two parts at least: "2" reads as "2.0".
	static System.Version ToVersion (string text) {
		return System.Version.Parse (text.Contains (".") ? text : text + ".0");
	}

	public void IgnoreView_IgnoreUpdate(){
		// Deactivating the whole object also closes the waiting and update panels, which are found
		// as its children.
		transform.gameObject.SetActive (false);
		Time.timeScale = 1;
	}
	/// <summary>
	/// The optional and the forced update buttons both lead to the same Android call.
	/// </summary>
	public void IgnoreView_GoUpdate(){
		JumpToGp ();
	}
	public void UpdateNow_Update(){
		JumpToGp ();
	}

	void JumpToGp(){
		Debug.Log ("Start Update Action");
		// The current Android Activity, taken from UnityPlayer, is passed to the Java helper.
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		AndroidJavaClass java_UpdateGame = new AndroidJavaClass("com.norvatro.unityandroid_update.UpdateGame");
		AndroidJavaObject update_Game = java_UpdateGame.CallStatic<AndroidJavaObject>("getInstance");
		Debug.Log ("调用A包GoUpdate方法：" + Application.identifier + "  " + _UpdateGameLink);
		try{
			// The call gets the package identifier and the server's update link. If it throws, the
			// error is only logged and the panel stays open.
			update_Game.Call("GoUpdate", obj_Activity, Application.identifier, _UpdateGameLink);
		}
		catch{
			Debug.Log(GetType() + "调用出错 检查jar包以及接口方法名与参数  版本号:" + Application.identifier + " 链接地址：" + _UpdateGameLink);
		}
	}
}
