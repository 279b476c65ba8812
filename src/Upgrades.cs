/*
 * Sells two upgrades, jump height and slower bottom spikes, each with five levels, paid from the
 * money BigOOF adds per run. Each level costs level*300+100: 100, 400, 700, 1000 and then 1300.
 * The levels are static, so they persist across scene reloads. RefreshUpgradeStatus pushes the
 * jump level into Controls.jumpVelocity and updates the markers and price texts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Upgrades : MonoBehaviour
{
    public static int money = 0;

    public Button jumpButton;
    public Button spikeButton;
    
    public Image jumpIcon;
    public Image spikeIcon;

    public Image jump1;
    public Image jump2;
    public Image jump3;
    public Image jump4;
    public Image jump5;

    public Image spike1;
    public Image spike2;
    public Image spike3;
    public Image spike4;
    public Image spike5;

    public static int jumpLevel;
    public static int spikeLevel;

    public Text jumpError;
    public Text spikeError;
    public Text jumpPrice;
    public Text spikePrice;

    public Text moneyLabel;

    private void Start() 
    {
        RefreshUpgradeStatus();
    }

    private void Update() => moneyLabel.text = "Money: " + money.ToString();

    public void BuyJumpHeight()
    {
        // Refused when money is short or the level is already 5; the error text then shows for 5
        // seconds.
        if (money < jumpLevel * 300 + 100 || jumpLevel == 5)
        {
            StartCoroutine(LabelJump());
            return;
        }

        money -= jumpLevel * 300 + 100;
        jumpLevel++;
        RefreshUpgradeStatus();
    }

    public void BuySpikeSpeed()
    {
        if (money < spikeLevel * 300 + 100 || spikeLevel == 5)
        {
            StartCoroutine(LabelSpike());
            return;
        }

        money -= spikeLevel * 300 + 100;
        spikeLevel++;
        RefreshUpgradeStatus();
    }

    public void RefreshUpgradeStatus()
    {
        // Markers are only switched on; levels never drop, so none needs switching off.
        GameObject[] jumpMarkers = new GameObject[5] {jump1.gameObject, jump2.gameObject, jump3.gameObject, jump4.gameObject, jump5.gameObject}; 
        GameObject[] spikeMarkers = new GameObject[5] {spike1.gameObject, spike2.gameObject, spike3.gameObject, spike4.gameObject, spike5.gameObject}; 
        for (int num = 0; num < 5; num++)
        {
            if (jumpLevel > num)
                jumpMarkers[num].SetActive(true);
            if (spikeLevel > num)
                spikeMarkers[num].SetActive(true);
        }

        // At level 5 there is no next price to show.
        if (jumpLevel > 4)
            jumpPrice.gameObject.SetActive(false);
        if (spikeLevel > 4)
            spikePrice.gameObject.SetActive(false);

        // Level 0 gives 12 and level 5 gives 14.5; this also runs on Start, so a bought level
        // applies from each load of the shop.
        Controls.jumpVelocity = 0.5f * jumpLevel + 12f;

        jumpPrice.text = "$" + (jumpLevel * 300 + 100).ToString();
        spikePrice.text = "$" + (spikeLevel * 300 + 100).ToString();
    }

    IEnumerator LabelJump()
    {
        jumpError.color = Color.white;
        yield return new WaitForSeconds(5);
        jumpError.color = new Color(1, 1, 1, 0);
    }

    IEnumerator LabelSpike()
    {
        spikeError.color = Color.white;
        yield return new WaitForSeconds(5);
        spikeError.color = new Color(1, 1, 1, 0);
    }
}
