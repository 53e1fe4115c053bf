/*
 * Publishes a single static instance and, on start, loads the ruby and cash balances from
 * PlayerPrefs into properties and their text labels, and disables the draw mask. The other fields
 * hold UI references and flags for other scripts to use.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    public static GameController instance;

    public Canvas MainCanvas;
    public DrawMask drawMask;
    public GameObject MainPage;
    public GameObject BGLoading;

    public Toggle LuckyCards;
    public Toggle EarnCash;
    public Toggle Account;

    public int ruby { get; set; }//幸运花币余额
    public float cash { get; set; }//现金钱包余额

    public Text rubyText;
    public Text cashText;

    public CardsType currentCard;

    public int waitingForIncreaseRuby = 0;
    public float waitingForIncreaseCash = 0;

    public bool maskClose = false;

    public bool isCloseMask = false;
    public bool isOpenBack = true;

    private void Awake() {
        // It is set in Awake so that other scripts can use it from their Start; if there is more
        // than one instance, the last to wake wins.
        instance = this;
    }

    // Use this for initialization
    void Start() {
        InitRubyAndCash();
        drawMask.enabled = false;
    }

    // Update is called once per frame
    void Update() {

    }

    void InitRubyAndCash()
    {
        if (string.IsNullOrEmpty(PlayerPrefs.GetFloat("Cash").ToString()))
        {
            cash = 0;
            cashText.text = cash.ToString();
        }
        else
        {
            // GetFloat returns 0 when the key is missing, so a fresh install shows 0.
            cash = PlayerPrefs.GetFloat("Cash");
            cashText.text = cash.ToString();
        }

        if (string.IsNullOrEmpty(PlayerPrefs.GetFloat("Ruby").ToString()))
        {
            ruby = 0;
            rubyText.text = ruby.ToString();
        }
        else
        {
            // The balance is read with GetInt, which also gives 0 when the key is absent.
            ruby = PlayerPrefs.GetInt("Ruby");
            rubyText.text = ruby.ToString();
        }
    }
}
