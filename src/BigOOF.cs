/*
 * Ends a run when the player's box collider touches the spikes layer. It pays the run's peak
 * height as money, updates the height texts and best record, plays the death sound and shows the
 * game-over panel. The static flags it clears, canGetRekt and Controls.canJump, stop the player in
 * Controls and the rising floor in BottomSpikesStuff. Restart sets them back and reloads the
 * MainGame scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BigOOF : MonoBehaviour
{
    public AudioSource deathSFX;
    public LayerMask spikes;

    private BoxCollider2D boxCollider2d;
    private Rigidbody2D rigidbody2d;

    /// <summary>
    /// Static, so it outlives scene loads; cleared at death so Update runs ActuallyDie once, not on
    /// every frame the spikes still touch.
    /// </summary>
    public static bool canGetRekt = true;
    /// <summary>
    /// Peak y of the current run, reset in Awake; maxHeightEver is never reset here and keeps the
    /// best across runs.
    /// </summary>
    public static float maxHeight = 0f;
    public static float maxHeightEver = 0f;

    public Canvas gameOverStuff;
    public GameObject gameOverUI;
    public Image gameOverImage;
    public Image blackBG;

    public Image playMenu;
    public Image shopMenu;

    public Button tryAgain;

    public Text heightNow;
    public Text heightEver;

    public Object realSpikes;

    private void Awake()
    {
        maxHeight = 0;
        tryAgain.interactable = false;
        deathSFX = GetComponent<AudioSource>();
        rigidbody2d = transform.GetComponent<Rigidbody2D>();
        boxCollider2d = transform.GetComponent<BoxCollider2D>();
        // After try again the new scene lays its walls from height 0 here, as what Restart made
        // would go with the old scene: 18 segments at the default jump velocity of 12, one apart.
        if (MenuBehav.alreadyDied == true)
            GenerateSideSpikes(Mathf.RoundToInt(Controls.jumpVelocity * 1.5f));
    }

    private void Update()
    {
        if (rigidbody2d.position.y > maxHeight)
        {
            maxHeight = rigidbody2d.position.y;
        }

        if (ShouldDie() && canGetRekt)
        {
            // Same spot MenuBehav.LocationStuff returns to while a game-over shows.
            transform.position = new Vector2(0, -10);
            ActuallyDie();
        }
    }

    private bool ShouldDie()
    {
        return boxCollider2d.IsTouchingLayers(spikes);
    }

    private void ActuallyDie()
    {
        // Example: a peak of 57.6 adds 58 to money and shows "Height achieved: 58".
        Upgrades.money += Mathf.RoundToInt(maxHeight);
        heightNow.text = "Height achieved: " + Mathf.RoundToInt(maxHeight).ToString();
        if (maxHeight > maxHeightEver)
        {
            maxHeightEver = maxHeight;
        }
        heightEver.text = "Best height: " + Mathf.RoundToInt(maxHeightEver).ToString();

        // Makes the reloaded scene skip the intro and rebuild the level in Awake.
        MenuBehav.alreadyDied = true;
        gameOverStuff.enabled = true;
        deathSFX.Play();
        canGetRekt = false;
        Controls.canJump = false;

        ShowGameOver();
    }

    private void ShowGameOver()
    {
        MenuBehav.alreadyDied = true;
        playMenu.color = Color.white;
        shopMenu.color = Color.white;
        gameOverImage.color = Color.white;
        blackBG.enabled = true;
        tryAgain.interactable = true;
    }

    public void Restart()
    {
        Controls.canJump = true;
        // These statics survive LoadScene, so they are restored before it; Controls.Start sets
        // canJump again after MenuBehav.Awake clears it.
        canGetRekt = true;
        blackBG.color = Color.clear;
        blackBG.enabled = false;
        gameOverImage.color = new Color(1, 1, 1, 0);
        rigidbody2d.constraints = RigidbodyConstraints2D.None;
        SceneManager.LoadScene("MainGame");
    }

    /// <summary>
    /// Places count wall segments at x 0 from y 0 upward, one unit apart, apart from the wall
    /// height Controls keeps.
    /// </summary>
    public void GenerateSideSpikes(int count)
    {
        float height = 0;
        for (int num = 0; num < count; num++)
        {
            Vector3 position = new Vector3(0, height);
            Instantiate(realSpikes, position, Quaternion.identity);
            height += 1f;
        }
    }
}
