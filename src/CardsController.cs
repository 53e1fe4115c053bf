/*
 * Runs one card round at a time. LuckShear, EasyMoney or LuckStreak records the card type on
 * GameController, instantiates the card prefab and turns on the draw mask. RandomCards then rolls
 * a 1-in-100 win and builds a six-symbol layout, and the builder paints the six slots from it.
 * Update polls flags on GameController: when maskClose is raised it hides the card's mask and
 * starts GenerateCardsAward, which shows a cash award on a win or a ruby award otherwise.
 * ContinueGame, CloseCardsReward, Back and the callback GetDoubleAward hands to the SDK each
 * finish with ResetCardsInformation, which returns the state shared with GameController and
 * DrawMask to idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class CardsController : MonoBehaviour
{
    /// <summary>
    /// Clears with a solid color while no card is open. The card builders switch it to
    /// CameraClearFlags.Nothing so what it renders is not wiped each frame, and
    /// ResetCardsInformation switches it back.
    /// </summary>
    public Camera burshCamera;
    /// <summary>
    /// Result of the latest RandomCards roll. It chooses which layout array the builders paint and,
    /// through Update, which award GenerateCardsAward shows.
    /// </summary>
    private bool isWin = false;
    /// <summary>
    /// Copies of the winning symbol already placed in a losing layout. RandomCards allows at most
    /// two while this starts at 0, and only ResetCardsInformation sets it back to 0.
    /// </summary>
    private int winCount = 0;
    /// <summary>
    /// Card prefab instance for the open round. Update dereferences it, so it is expected to be set
    /// whenever GameController raises maskClose or clears isOpenBack.
    /// </summary>
    private GameObject currentCard;
    private GameObject currentAward;
    /// <summary>
    /// Symbol ids 1 to 6 for the six slots, one array per outcome. RandomCards replaces the array
    /// object with a shuffled copy, and ResetCardsInformation zeroes it.
    /// </summary>
    public int[] currentWinArray=new int[6];
    public int[] currentLoseArray=new int[6];
    /// <summary>
    /// Slot objects of the open card in child order. The builders append to it and then index it
    /// from 0, so it must be empty before a card is built.
    /// </summary>
    public List<GameObject> cards=new List<GameObject>();
    private void Start()
    {
        // Starts in the same idle clear mode that ResetCardsInformation restores.
        burshCamera.clearFlags = CameraClearFlags.SolidColor;
    }
    void Update()
    {
        // Polled every frame. Each flag is consumed here by setting it back, so its action runs
        // once per signal.
        if (GameController.instance.maskClose == true)
        {
            GameController.instance.maskClose = false;
            currentCard.transform.Find("CardMask").gameObject.SetActive(false);
            // The coroutine receives isWin as it stands at this moment, so a later roll cannot
            // change an award already scheduled.
            StartCoroutine(GenerateCardsAward(GameController.instance.currentCard, isWin));
        }
        // When GameController clears isOpenBack, the card's Back button is disabled and grayed.
        // The flag is then set back to true so this block runs once.
        if (GameController.instance.isOpenBack==false)
        {
            currentCard.transform.Find("Back").GetComponent<Button>().enabled = false;
            currentCard.transform.Find("Back").GetComponent<Image>().color = Color.gray; 
            GameController.instance.isOpenBack = true;
        }
    }
    /// <summary>
    /// Amounts come from the CardsType name split on '_'. For LuckShear_15_2500 the parts are
    /// LuckShear, 15 and 2500, so a win pays 15 cash from part 1 and a loss pays 2500 rubies from
    /// part 2. The amount is only stored as pending on GameController here; it is added when a
    /// button on the award is pressed.
    /// </summary>
    IEnumerator GenerateCardsAward(CardsType type,bool isWin)
    {
        // Delays the award panel two seconds after the mask is hidden.
        yield return new WaitForSeconds(2);
        string[] temp = type.ToString().Split('_');
        if (isWin==true)
        {
            currentAward=Instantiate(Resources.Load<GameObject>("Prefabs/AwardCash"),GameController.instance.MainCanvas.transform);
            currentAward.transform.Find("Info").Find("Title").Find("GoldCount").GetComponent<Text>().text = Convert.ToInt32(temp[1]).ToString();
            currentAward.transform.Find("Info").Find("Title").Find("Continue").GetComponent<Button>().onClick.AddListener(ContinueGame);
            currentAward.transform.Find("Info/Title/Close").GetComponent<Button>().onClick.AddListener(CloseCardsReward);
            GameController.instance.waitingForIncreaseCash = Convert.ToSingle(temp[1]);
        }
        else
        {
                currentAward =Instantiate(Resources.Load<GameObject>("Prefabs/AwardRuby"),GameController.instance.MainCanvas.transform);
                currentAward.transform.Find("Info").Find("Title").Find("RubyCount").GetComponent<Text>().text =Convert.ToInt32(temp[2]).ToString();
                // On a loss, AD leads to GetDoubleAward and Close leads to CloseCardsReward, and
                // either one pays the pending rubies.
                currentAward.transform.Find("Info").Find("Title").Find("AD").GetComponent<Button>().onClick.AddListener(GetDoubleAward);
                currentAward.transform.Find("Info/Title/Close").GetComponent<Button>().onClick.AddListener(CloseCardsReward);
                GameController.instance.waitingForIncreaseRuby = Convert.ToInt32(temp[2]);
        }
    }
    /// <summary>
    /// Opens a card with 6 as its winning symbol. It sets the type on GameController before
    /// RandomCards reads it, shows the prefab, hooks Back, stops the camera clearing and enables
    /// the draw mask. It then gives each slot the sprite Cards/LuckShear/&lt;id&gt; for that slot's
    /// id; for a layout of [2,6,1,6,6,5], sprite 6 goes to slots 1, 3 and 4.
    /// </summary>
    public void LuckShear()
    {
        GameController.instance.currentCard = CardsType.LuckShear_15_2500;
        currentCard = Instantiate(Resources.Load<GameObject>("Prefabs/LuckShearCards"),GameController.instance.MainCanvas.transform);
        currentCard.transform.Find("Info/tips/cap").GetComponent<Image>().sprite= Resources.Load("Cards/RewardTextures/maozi", typeof(Sprite)) as Sprite;
        currentCard.transform.Find("Back").GetComponent<Button>().onClick.AddListener(Back);
        burshCamera.clearFlags = CameraClearFlags.Nothing;
        GameController.instance.drawMask.enabled = true;
        RandomCards(GameController.instance.currentCard, 6);
        if (isWin)
        {
            for (int i = 0; i < 6; i++)
            {
                cards.Add(currentCard.transform.Find("Info/content").GetChild(i).gameObject);
                // Logging only: it loads the sprite named after the slot number, not the slot's
                // layout id.
                Debug.Log(Resources.Load("Cards/LuckShear/" + (i+1)).name);
                // Assumes the prefab's Info/content has at least six children in slot order.
                cards[i].GetComponent<Image>().sprite = Resources.Load("Cards/LuckShear/" + currentWinArray[i], typeof(Sprite)) as Sprite;
            }
        }
        else if(!isWin)
        {
            for (int i = 0; i < 6; i++)
            {
                cards.Add(currentCard.transform.Find("Info/content").GetChild(i).gameObject);
                Debug.Log(Resources.Load("Cards/LuckShear/" + (i + 1)).name);
                cards[i].GetComponent<Image>().sprite = Resources.Load("Cards/LuckShear/" + currentLoseArray[i], typeof(Sprite)) as Sprite;
            }
        }
    }
    /// <summary>
    /// Same flow as LuckShear with the EasyMoney prefab and 2 as the winning symbol. Its slots also
    /// take sprites from Cards/LuckShear.
    /// </summary>
    public void EasyMoney()
    { 
        GameController.instance.currentCard = CardsType.EasyMoney_1_1000;
        currentCard =Instantiate(Resources.Load<GameObject>("Prefabs/EasyMoney"),GameController.instance.MainCanvas.transform);
        currentCard.transform.Find("Info/tips/cap").GetComponent<Image>().sprite = Resources.Load("Cards/RewardTextures/huzi", typeof(Sprite)) as Sprite;
        currentCard.transform.Find("Back").GetComponent<Button>().onClick.AddListener(Back);
        burshCamera.clearFlags = CameraClearFlags.Nothing;
        GameController.instance.drawMask.enabled = true;
        RandomCards(GameController.instance.currentCard, 2);
        if (isWin)
        {
            for (int i = 0; i < 6; i++)
            {
                cards.Add(currentCard.transform.Find("Info/content").GetChild(i).gameObject);
                Debug.Log(Resources.Load("Cards/LuckShear/" + (i + 1)).name);
                cards[i].GetComponent<Image>().sprite = Resources.Load("Cards/LuckShear/" + currentWinArray[i], typeof(Sprite)) as Sprite;
            }
        }
        else if (!isWin)
        {
            for (int i = 0; i < 6; i++)
            {
                cards.Add(currentCard.transform.Find("Info/content").GetChild(i).gameObject);
                Debug.Log(Resources.Load("Cards/LuckShear/" + (i + 1)).name);
                cards[i].GetComponent<Image>().sprite = Resources.Load("Cards/LuckShear/" + currentLoseArray[i], typeof(Sprite)) as Sprite;
            }
        }

    }
    /// <summary>
    /// Same flow as LuckShear with the LuckyStreak prefab, LuckyStreak_1_1000 as the type and 1 as
    /// the winning symbol.
    /// </summary>
    public void LuckStreak()
    {
        GameController.instance.currentCard = CardsType.LuckyStreak_1_1000;
        currentCard = Instantiate(Resources.Load<GameObject>("Prefabs/LuckyStreak"),GameController.instance.MainCanvas.transform);
        currentCard.transform.Find("Info/tips/cap").GetComponent<Image>().sprite = Resources.Load("Cards/RewardTextures/hudiejie", typeof(Sprite)) as Sprite;
        currentCard.transform.Find("Back").GetComponent<Button>().onClick.AddListener(Back);
        burshCamera.clearFlags = CameraClearFlags.Nothing;
        GameController.instance.drawMask.enabled = true;
        RandomCards(GameController.instance.currentCard, 1);
        if (isWin)
        {
            for (int i = 0; i < 6; i++)
            {
                cards.Add(currentCard.transform.Find("Info/content").GetChild(i).gameObject);
                Debug.Log(Resources.Load("Cards/LuckShear/" + (i + 1)).name);
                cards[i].GetComponent<Image>().sprite = Resources.Load("Cards/LuckShear/" + currentWinArray[i], typeof(Sprite)) as Sprite;
            }
        }
        else if (!isWin)
        {
            for (int i = 0; i < 6; i++)
            {
                cards.Add(currentCard.transform.Find("Info/content").GetChild(i).gameObject);
                Debug.Log(Resources.Load("Cards/LuckShear/" + (i + 1)).name);
                cards[i].GetComponent<Image>().sprite = Resources.Load("Cards/LuckShear/" + currentLoseArray[i], typeof(Sprite)) as Sprite;
            }
        }
    }
    /// <summary>
    /// Rolls the outcome and fills the matching six-slot array with ids 1 to 6. A winning layout
    /// holds exactly three copies of winNumber. Card types other than the three checked still set
    /// isWin but leave both arrays untouched.
    /// </summary>
    public void RandomCards(CardsType type,int winNumber)
    {
        // With int bounds Range excludes the maximum, so num runs from 0 to 99 and only 99 wins, a
        // 1-in-100 chance.
        int num = UnityEngine.Random.Range(0, 100);
        if (num == 99)
        {
            isWin = true;
        }
        else
        {
            isWin = false;
        }
        if (type == CardsType.LuckShear_15_2500 || type == CardsType.EasyMoney_1_1000 || type == CardsType.LuckyStreak_1_1000)
        {
            if (isWin == true)
            {
                // Winning layout: slots 0 to 2 get winNumber and slots 3 to 5 get other ids. With
                // winNumber 6 it might be [6,6,6,3,1,3] before shuffling.
                for (int i = 0; i < 3; i++)
                {
                    currentWinArray[i] = winNumber;
                }
                for (int i = 3; i < 6; i++)
                {
                    // Redraws from 1 to 6 until the id differs from winNumber.
                    int temp = UnityEngine.Random.Range(1, 7);
                    while (true)
                    {
                        if (temp != winNumber)
                        {
                            break;
                        }
                        else if(temp==winNumber)
                        {
                            temp = UnityEngine.Random.Range(1, 7);
                        }
                    }
                    currentWinArray[i] = temp;
                }
                currentWinArray = RandomArray(currentWinArray);
            }
            else if (isWin == false)
            {
                // Losing layout: each slot draws from 1 to 6. A draw equal to winNumber is kept
                // only while winCount is below 2 and is otherwise redrawn, so three winNumbers
                // never appear when winCount starts at 0.
                for (int i = 0; i < 6; i++)
                {
                    int temp = UnityEngine.Random.Range(1, 7);
                    while (true)
                    {
                        if (temp != winNumber)
                        {
                            break;
                        }
                        else if (temp == winNumber&&winCount<2)
                        {
                            winCount++;
                            break;
                        }
                        else if (temp == winNumber && winCount >= 2)
                        {
                            temp= UnityEngine.Random.Range(1, 7);
                        }
                    }
                    currentLoseArray[i] = temp;
                }
                // Shuffles so the kept copies of winNumber do not sit in fixed slots.
                currentLoseArray = RandomArray(currentLoseArray);
            }
        }
    }
    /// <summary>
    /// Returns a shuffled copy. It draws a uniform index from the unused prefix, copies that
    /// element out, and shifts the later elements left over it so the prefix shrinks by one. For
    /// [6,6,6,3,1,3] with a first index of 3, newArray[0] becomes 3 and the input becomes
    /// [6,6,6,1,3,3] with length 5. The input is rearranged along the way, so callers keep only the
    /// returned array.
    /// </summary>
    int[] RandomArray(int[] array)
    {
        int[] newArray = new int[array.Length];
        int length = array.Length; //记录原数组长度
        for (int i = 0; i < array.Length; i++)
        {
            int index = UnityEngine.Random.Range(0, length);//产生0到length-1的随机数
            newArray[i] = array[index]; //把指定随机范围的数组元素放到新数组开始处
            for (int j = index; j < array.Length - 1; j++) //从该位置开始以后的元素一次覆盖前一个元素的值，把该元素的值移到数组最后面了相应的length也就应该减一，这样就缩小了下一次产生随机数的范围
            {
                array[j] = array[j + 1];
            }
            length--; //同时数组长度减一
        }
        for (int i = 0; i < array.Length; i++)
        {
            Debug.Log("newArray:"+newArray[i]);
        }
        return newArray;
    }
    /// <summary>
    /// Pays a cash win. It removes the card and award, adds the pending cash, saves it under the
    /// Cash key and updates the label. The addition must come before ResetCardsInformation, which
    /// zeroes waitingForIncreaseCash.
    /// </summary>
    public void ContinueGame()
    {
        if(currentCard!=null)
        {
            Destroy(currentCard);
        }
        if(currentAward!=null)
        {
            Destroy(currentAward);
        }
        Destroy(GameController.instance.MainCanvas.transform.Find("LuckShearCards"));
        GameController.instance.cash += GameController.instance.waitingForIncreaseCash;
        PlayerPrefs.SetFloat("Cash", GameController.instance.cash);
        GameController.instance.cashText.text = GameController.instance.cash.ToString();
        ResetCardsInformation();
        GameController.instance.drawMask.enabled = false;
    }
    /// <summary>
    /// Pays twice the pending rubies, so 2500 becomes 5000, but only inside the callback passed to
    /// SDKManager.PlayRewardVideo. Until that callback runs, the award stays open and nothing is
    /// reset.
    /// </summary>
    public void GetDoubleAward()
    {
        SDKManager.instance.PlayRewardVideo(()=> {
            if (currentCard != null)
            {
                Destroy(currentCard);
            }
            if (currentAward != null)
            {
                Destroy(currentAward);
            }
            Destroy(GameController.instance.MainCanvas.transform.Find("LuckShearCards"));
            GameController.instance.ruby += GameController.instance.waitingForIncreaseRuby*2;
            PlayerPrefs.SetInt("Ruby", GameController.instance.ruby);
            GameController.instance.rubyText.text = GameController.instance.ruby.ToString();
            ResetCardsInformation();
            GameController.instance.drawMask.enabled = false;
        });
    }
    /// <summary>
    /// Same teardown as the GetDoubleAward callback without the video. It adds the pending rubies
    /// once and saves them under the Ruby key.
    /// </summary>
    public void CloseCardsReward()
    {
        if (currentCard != null)
        {
            Destroy(currentCard);
        }
        if (currentAward != null)
        {
            Destroy(currentAward);
        }
        Destroy(GameController.instance.MainCanvas.transform.Find("LuckShearCards"));
        GameController.instance.ruby += GameController.instance.waitingForIncreaseRuby;
        PlayerPrefs.SetInt("Ruby", GameController.instance.ruby);
        GameController.instance.rubyText.text = GameController.instance.ruby.ToString();
        ResetCardsInformation();
        GameController.instance.drawMask.enabled = false;
    }
    /// <summary>
    /// Leaves the open card without paying anything. It destroys only the card, not an award panel,
    /// and then resets the round.
    /// </summary>
    public void Back()
    {
        if(currentCard!=null) { 
            Destroy(currentCard);
        }
        ResetCardsInformation();
        GameController.instance.drawMask.enabled = false;
    }
    /// <summary>
    /// Returns all round state to idle here and on GameController and DrawMask. It zeroes the
    /// layouts, empties the slot list, clears references, pending amounts and drawing data, and
    /// sets the card type to None. The card builders rely on this having run, since they append to
    /// cards and index it from 0.
    /// </summary>
    private void ResetCardsInformation()
    {
        for (int i=0;i<currentWinArray.Length;i++)
        {
            currentWinArray[i] = 0;
        }
        for (int i=0;i<currentLoseArray.Length;i++)
        {
            currentLoseArray[i] = 0;
        }
        cards.Clear();
        // Only forgets the references; callers destroy the objects first.
        currentCard = null;
        currentAward = null;
        isWin = false;
        winCount = 0;
        GameController.instance.waitingForIncreaseCash = 0;
        GameController.instance.waitingForIncreaseRuby = 0;
        GameController.instance.currentCard = CardsType.None;
        DrawMask.instance.areaOfMouseDraw = 0;
        GameController.instance.isCloseMask = false;
        DrawMask.instance.twoPoints = false;
        DrawMask.instance.brushesPool.Clear();
        DrawMask.instance.activeBrushes.Clear();
        // Restores the idle clear mode so strokes from this card do not carry into the next one.
        burshCamera.clearFlags = CameraClearFlags.SolidColor;
    }
}
