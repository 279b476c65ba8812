/*
 * Runs the title screen and moves its object between three spots as the buttons set
 * Controls.location: menu at x -20, game at 0 and shop at 20. On the first launch it hides
 * everything and plays a fade-in intro coroutine before the buttons can be used; once alreadyDied
 * is set by a death, the intro is skipped. The Game button builds the opening level once per
 * scene, with 8 platforms and the lowest wall run. It then passes the top platform height to
 * Controls through curHeight, so the player's platforms continue above it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuBehav : MonoBehaviour
{
    /// <summary>
    /// Static, so it survives the scene reload after a death; set by BigOOF and read by Controls
    /// and BigOOF to choose their start-up path.
    /// </summary>
    public static bool alreadyDied = false;

    public Button game;
    public Button shop;
    public Button exit;
    public Button webPage;

    public Image gameIMG;
    public Image shopIMG;
    public Image exitIMG;
    public Image DIGS;
    public Image blackBGIntro;
    public Image gameLogo;

    public Canvas introStuff;

    public Canvas exitUI;

    public GameObject spikesSide;
    public GameObject spikesBottom;
    public GameObject platformGame;

    public GameObject icon;
    public static SpriteRenderer iconIMG;

    public float currentHeight = 2f;
    /// <summary>
    /// Hand-off of currentHeight to Controls.CreatePlatform.
    /// </summary>
    public static float curHeight;

    public Object platform;
    public Object spikes;

    private void Awake()
    {
        exitUI.enabled = false;
        iconIMG = icon.GetComponent<SpriteRenderer>();

        if (alreadyDied == false)
        {
            // Set only on the first launch; it is an application-wide setting and stays in force
            // after reloads.
            Application.targetFrameRate = 240;
            Intro();
        }
        else
        {
            gameIMG.color = Color.white;
            shopIMG.color = Color.white;
            exitIMG.color = Color.white;
            gameLogo.color = Color.white;
            introStuff.enabled = false;
        }

        // Cleared on every load; Controls.Start sets it back when a reload lands on the game
        // screen.
        Controls.canJump = false;
    }

    private void Update()
    {
        // Keeps the intro canvas at this object's position as it moves between screens.
        introStuff.transform.position = transform.position;
    }

    public void LocationStuff()
    {
        if(Controls.location == 0)
        {
            Controls.canJump = false;
            transform.position = new Vector2(-20, 2.69f);
        }
        // Acts only while canJump is still false, so clicking Game while already playing leaves
        // the position alone.
        if(Controls.location == 1 && Controls.canJump == false)
        {
            Controls.canJump = true;
            // Back to the game-over spot while a death's game-over shows; after try again, the ground.
            if (alreadyDied == true && BigOOF.canGetRekt == false)
                transform.position = new Vector2(0, -10f);
            else
                transform.position = new Vector2(0, 2.69f);
        }
        if(Controls.location == 2)
        {
            // Jumping is off on the menu and shop screens, which holds the player still in
            // Controls.Update.
            Controls.canJump = false;
            transform.position = new Vector2(20, 2.69f);
        }
    }

    public void OnClickMenu()
    {
        Controls.location = 0;
        LocationStuff();
    }

    public void OnClickGame()
    {
        // The level is built once a scene: an earlier click or the reload after a death has built
        // it when the ground is already shown.
        if (platformGame.activeSelf == false)
        {
            spikesSide.SetActive(true);
            spikesBottom.SetActive(true);
            platformGame.SetActive(true);
            // Starting from currentHeight 2, 8 platforms end with the top one between 18 and 30.
            for (int num = 0; num < 8; num++)
            {
                CreatePlatform();
            }
            GenerateSideSpikes(Mathf.RoundToInt(Controls.jumpVelocity * 1.5f));
        }
        // Read by Controls.CreatePlatform on its first batch.
        curHeight = currentHeight;
        Controls.location = 1;
        LocationStuff();
    }

    public void OnClickShop()
    {
        Controls.location = 2;
        LocationStuff();
    }

    public void OnClickExit()
    {
        exitUI.enabled = true;
    }

    public void OnClickExitYes()
    {
        Application.Quit();
    }

    public void OnClickExitNo()
    {
        exitUI.enabled = false;
    }

    public void OnClickWebPage()
    {
        Application.OpenURL("http://www.daldelor.example/");
    }

    private void Intro()
    {
        transform.position = new Vector2(-20, 2.69f);
        iconIMG.color = Color.clear;
        game.interactable = false;
        shop.interactable = false;
        exit.interactable = false;
        webPage.interactable = false;
        game.gameObject.SetActive(false);
        shop.gameObject.SetActive(false);
        exit.gameObject.SetActive(false);
        webPage.gameObject.SetActive(false);
        spikesSide.SetActive(false);
        spikesBottom.SetActive(false);
        platformGame.SetActive(false);

        StartCoroutine(ShowDIGS());
    }

    IEnumerator ShowDIGS()
    {
        // Timeline: a 1.5 s wait, a 0.5 s fade in of the DIGS image, a 1.5 s hold, a 0.5 s fade
        // out, a 0.5 s fade of the black backdrop, then a 0.5 s fade in of the menu; the buttons
        // become clickable only at the end.
        yield return new WaitForSeconds(1.5f);

        float cur = 0;

        while (cur <= 0.5f)
        {
            // Alpha is cur*2, so cur from 0 to 0.5 maps to alpha 0 to 1; cur 0.25 gives half
            // opacity.
            DIGS.color = new Color(1, 1, 1, cur*2);
            yield return null;
            cur += Time.deltaTime;
        }

        yield return new WaitForSeconds(1.5f);

        cur = 0.5f;

        while (cur >= 0)
        {
            DIGS.color = new Color(1, 1, 1, cur*2);
            yield return null;
            cur -= Time.deltaTime;
        }

        cur = 0.5f;

        while (cur >= 0)
        {
            blackBGIntro.color = new Color(0, 0, 0, cur*2);
            yield return null;
            cur -= Time.deltaTime;
        }

        // Set fully transparent here, since the fade-out loops stop after drawing an alpha near
        // zero but not at it.
        blackBGIntro.color = new Color(1, 1, 1, 0);
        DIGS.color = new Color(1, 1, 1, 0);
        introStuff.enabled = false;
        game.gameObject.SetActive(true);
        shop.gameObject.SetActive(true);
        exit.gameObject.SetActive(true);
        webPage.gameObject.SetActive(true);

        cur = 0;

        while (cur <= 0.5f)
        {
            iconIMG.color = new Color(1, 1, 1, cur*2);
            gameIMG.color = new Color(1, 1, 1, cur*2);
            shopIMG.color = new Color(1, 1, 1, cur*2);
            exitIMG.color = new Color(1, 1, 1, cur*2);
            gameLogo.color = new Color(1, 1, 1, cur*2);
            yield return null;
            cur += Time.deltaTime;
        }

        game.interactable = true;
        shop.interactable = true;
        exit.interactable = true;
        webPage.interactable = true;
    }

    public void CreatePlatform()
    {
        float xCoord = Random.Range(-2f, 2f);
        float yCoord = Random.Range(currentHeight + 2f, currentHeight + 3.5f);
        // Same as currentHeight = yCoord: each platform lands 2 to 3.5 above the last.
        currentHeight += yCoord - currentHeight;
        Instantiate(platform, new Vector3(xCoord, yCoord), Quaternion.identity);
    }

    public void GenerateSideSpikes(int count)
    {
        // Starts from 0 on every call, so each call lays the same segments from the bottom up.
        float height = 0;
        for (int num = 0; num < count; num++)
        {
            Vector3 position = new Vector3(0, height);
            Instantiate(spikes, position, Quaternion.identity);
            height += 1f;
        }
    }
}
