/*
 * Runs the reward screen after a level, where the player spends keys to open buttons that pay
 * coins or, at one hidden index, the next skin or trail. Start rolls the coin labels and both
 * prize indices, and the parity of the saved "BestR" value decides whether a skin or a trail is
 * offered. SelectButton spends a key and saves the reward to PlayerPrefs at once, then OnCH,
 * OnTrail or the OnCoin coroutine plays the reveal after a delay. Android callbacks refill the
 * keys or open the sub-shop panel, and Update shows the prize preview the first time that panel is
 * active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelCompleteShopManager : MonoBehaviour
{
    /// <summary>
    /// The keys icons are hidden from index 2 down to 0 as keys are spent, and Buttons are
    /// addressed by the same indices as characterNum and trailNum.
    /// </summary>
    public GameObject[] players, Buttons, keys;
    public Sprite[] trais;
    public GameObject Camera, Get3xButton, chooseText, subShopPanel, BestSkin, BestTrail,
        FinishLine, FinishLineBuildings, canvas, GamePanel, EndPanel;
    private int characterNum, trailNum;
    public Text Coinstext;
    /// <summary>
    /// Start sets exactly one of skin and trail; on lets Update do its preview setup only once.
    /// </summary>
    private bool skin, trail, on = true;
    /// <summary>
    /// Each button's label shows one of these amounts, and SelectButton parses that label back to
    /// decide how many coins to pay.
    /// </summary>
    private int[] coinsNumbers = { 5, 10, 15, 20, 25 };
    private int numb;
    /// <summary>
    /// The refill button is offered only while this count is below 2, so the first three keys can
    /// be followed by at most two refills.
    /// </summary>
    private int get3xCount;
    private int KeysLeft = 3;
    private void Start()
    {
        Coinstext.text = $"{PlayerPrefs.GetInt("Coins")}";
        Camera.transform.position = new Vector3(players[PlayerPrefs.GetInt("UnlockedCH")].transform.position.x,
            Camera.transform.position.y, Camera.transform.position.z);
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].transform.GetChild(1).GetChild(0).GetComponent<Text>().text = $"{coinsNumbers[Random.Range(0, coinsNumbers.Length)]}";
        }
        // Random.Range with ints excludes the upper bound, so both indices are 0 to 8. On a clash
        // the trail index moves one step within that range: both 8 gives trailNum 7, and both 3
        // gives 4.
        characterNum = Random.Range(0, 9);
        trailNum = Random.Range(0, 9);

        if (trailNum == characterNum)
        {
            if (characterNum <= 7)
            {
                trailNum++;
            }
            else
            {
                trailNum--;
            }
        }

        // An even BestR offers a skin and an odd one a trail; claiming either prize adds 1, so the
        // two kinds alternate.
        if (PlayerPrefs.GetFloat("BestR") % 2==0)
        {
            skin= true;
        }
        else
        {
            trail= true;
        }
    }
    void Update()
    {
        if (subShopPanel.activeSelf)
        {
            Time.timeScale = 1;
            if (on)
            {
                if (trail)
                {
                    BestTrail.SetActive(true);
                    BestSkin.SetActive(false);
                    // This previews the next locked trail: UnlockedTr 2 shows trais[3], the same
                    // sprite OnTrail shows once SelectButton has raised UnlockedTr to 3.
                    BestTrail.GetComponent<Image>().sprite = trais[PlayerPrefs.GetInt("UnlockedTr")+1];
                }
                else
                {
                    BestTrail.SetActive(false);
                    BestSkin.SetActive(true);
                }
                on = false;
                players[PlayerPrefs.GetInt("UnlockedCH")].GetComponent<Animator>().SetTrigger("PreviewTrail");
            }
        }
    }

    public void SelectButton(int num)
    {
        if (KeysLeft >= 1)
        {
            // A button pays the prize only at the prize index of the kind on offer; any other
            // button, including the other kind's index, pays coins.
            if (num == characterNum && skin)
            {
                Invoke("OnCH", 0.5f);
                // BestR and the unlock counter are saved immediately, and the reveal runs 0.5
                // seconds later.
                PlayerPrefs.SetFloat("BestR", PlayerPrefs.GetFloat("BestR") + 1);
                PlayerPrefs.SetInt("UnlockedCH", PlayerPrefs.GetInt("UnlockedCH") + 1);
                Buttons[num].transform.GetChild(0).GetComponent<Animator>().SetBool("unlock", true);
            }
            else if (num == trailNum && trail)
            {
                Invoke("OnTrail", 0.5f);
                PlayerPrefs.SetFloat("BestR", PlayerPrefs.GetFloat("BestR") + 1);
                PlayerPrefs.SetInt("UnlockedTr", PlayerPrefs.GetInt("UnlockedTr") + 1);
                Buttons[num].transform.GetChild(0).GetComponent<Animator>().SetBool("unlock", true);
            }
            else
            {
                numb = num;
                StartCoroutine(OnCoin());
                Buttons[num].transform.GetChild(0).GetComponent<Animator>().SetBool("unlock", true);
                // int.Parse needs the label to still hold the plain integer written in Start.
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + int.Parse(Buttons[num].transform.GetChild(1).GetChild(0).gameObject.GetComponent<Text>().text));
            }
            KeysLeft--;
            // Decrementing first makes the index point at the key just spent, so three picks hide
            // keys[2], then keys[1], then keys[0].
            keys[KeysLeft].SetActive(false);
            if (KeysLeft == 0 && get3xCount < 2)
            {
                Get3xButton.SetActive(true);
                chooseText.SetActive(false);
            }
        }
    }

    private void OnTrail()
    {
        Buttons[trailNum].transform.GetChild(3).gameObject.SetActive(true);
        Buttons[trailNum].transform.GetChild(3).gameObject.GetComponent<Image>().sprite = trais[PlayerPrefs.GetInt("UnlockedTr")];
        Buttons[trailNum].transform.GetChild(3).GetComponent<Animator>().SetBool("unlock", true);
        Buttons[trailNum].GetComponent<Button>().interactable = false;
    }

    private void OnCH()
    {
        Buttons[characterNum].transform.GetChild(2).gameObject.SetActive(true);
        Buttons[characterNum].GetComponent<Button>().interactable = false;
    }
    /// <summary>
    /// Reads numb after each wait, so it acts on the most recent coin pick. After 0.5 seconds it
    /// refreshes the total and restarts the label's animator. After 0.7 seconds more it repeats
    /// this if the label's CanvasGroup is still fully transparent.
    /// </summary>
    IEnumerator OnCoin()
    {
        Debug.Log($"{0} {numb} {characterNum}");
        yield return new WaitForSeconds(0.5f);
        Coinstext.text = $"{PlayerPrefs.GetInt("Coins")}";
        Buttons[numb].transform.GetChild(1).gameObject.SetActive(true);
        Buttons[numb].transform.GetChild(1).gameObject.SetActive(true);
        Buttons[numb].transform.GetChild(1).gameObject.SetActive(true);
        Buttons[numb].transform.GetChild(1).gameObject.GetComponent<Animator>().Rebind();
        Buttons[numb].transform.GetChild(1).gameObject.GetComponent<Animator>().enabled = true;
        Buttons[numb].transform.GetChild(1).gameObject.GetComponent<Animator>().Play(0);
        Buttons[numb].GetComponent<Button>().interactable = false;
        yield return new WaitForSeconds(0.7f);
        if (Buttons[numb].transform.GetChild(1).gameObject.GetComponent<CanvasGroup>().alpha == 0)
        {
            Coinstext.text = $"{PlayerPrefs.GetInt("Coins")}";
            Buttons[numb].transform.GetChild(1).gameObject.SetActive(true);
            Buttons[numb].transform.GetChild(1).gameObject.SetActive(true);
            Buttons[numb].transform.GetChild(1).gameObject.SetActive(true);
            Buttons[numb].transform.GetChild(1).gameObject.GetComponent<Animator>().Rebind();
            Buttons[numb].transform.GetChild(1).gameObject.GetComponent<Animator>().enabled = true;
            Buttons[numb].transform.GetChild(1).gameObject.GetComponent<Animator>().Play(0);
            Buttons[numb].GetComponent<Button>().interactable = false;
        }
    }

    public void Back() => SceneManager.LoadScene(0);

    public void GetThreeReward()
    {
        // Calls MoreGift on the current Android activity; the keys come back only when
        // MoreGift_CallBack runs.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call("MoreGift");
        }
    }
    public void MoreGift_CallBack()
    {
        // This increment is what limits the refill button to two offers.
        get3xCount++;
        KeysLeft = 3;
        keys[0].SetActive(true);
        keys[1].SetActive(true);
        keys[2].SetActive(true);
        chooseText.SetActive(true);
        Get3xButton.SetActive(false);
    }
    /// <summary>
    /// Refills the keys like MoreGift_CallBack when completed, and otherwise opens the sub-shop
    /// panel.
    /// </summary>
    private void threeMethod(bool completed, string advertiser)
    {
        Debug.Log("Closed rewarded from: "
          + advertiser + " -> Completed " + completed);

        if (completed)
        {
            get3xCount++;
            KeysLeft = 3;
            keys[0].SetActive(true);
            keys[1].SetActive(true);
            keys[2].SetActive(true);
            chooseText.SetActive(true);
            Get3xButton.SetActive(false);
        }
        else
        {
            subShopPanel.SetActive(true);
        }
    }
    public void GetInstanLoot()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call("InstantLoot");
        }
    }
    public void InstantLoot_CallBack()
    {
        CompleteMethod(true, "Android");
    }
    private void CompleteMethod(bool completed, string advertiser)
    {
        Debug.Log("Closed rewarded from: "
          + advertiser + " -> Completed " + completed);

        if (completed)
        {
            // Clears the saved key count, resumes time and opens the sub-shop and end panels; the
            // sub-shop panel then triggers the preview in Update.
            PlayerPrefs.SetInt("Keys", 0);
            Time.timeScale = 1;
            subShopPanel.SetActive(true);
            int amounti = Random.Range(0, 2);
            EndPanel.SetActive(true);
        }
    }
    public void GetMyLoot()
    {
        PlayerPrefs.SetInt("Keys", 0);
        Time.timeScale = 1;
        subShopPanel.SetActive(true);
    }
}
