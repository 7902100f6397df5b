using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Script managing progress bar relating ability cool down and other UI elements
/// </summary>

public class RadialBar : MonoBehaviour {

    [Range(0, 100)]
    [SerializeField]
    private float currentAmount;

    public Transform loadingBar;
    public Transform lightMeter;
    private float speedPerSecond;

    private AbilityLinker abilityLinker;
    private PlayerScript player;

    private Image loadingBarImage;
    private Image lightCounterImage;
    public Sprite[] lightCounterSprites = new Sprite[8];





    // Use this for initialization
    void Start () {
        lightCounterSprites = Resources.LoadAll<Sprite>("Sprites/UI/Health");
        loadingBarImage = loadingBar.GetComponent<UnityEngine.UI.Image>();
        lightCounterImage = lightMeter.GetComponent<UnityEngine.UI.Image>();
        abilityLinker = GameObject.FindWithTag("Player").GetComponent<AbilityLinker>();
        player = GameObject.FindWithTag("Player").GetComponent<PlayerScript>();
        currentAmount = 100;
        UpdateLightMeter();
    }
	
	// Update is called once per frame
	void Update () {
		
        // If ability on cool down, refill the meter
        if (currentAmount < 100)
        {
            // Refills over the cooldown; Reset sets speed so 0 to 100 takes cooldown *
            // LightCoeficient seconds, e.g. 2 * 1.5 gives 33.3 per second.
            currentAmount += speedPerSecond * Time.deltaTime;
            currentAmount = Mathf.Clamp(currentAmount, 0, 100);
        }
        loadingBarImage.fillAmount = currentAmount / 100;
	}
    public void Reset() {
        speedPerSecond = 100f / (abilityLinker.abilitiesScript.firstAbilityCoolDown() * abilityLinker.LightCoeficient());
        currentAmount = 0;
    }
    void OnDisable()
    {
        currentAmount = 0;
        loadingBarImage.fillAmount = currentAmount / 100;
    }
    /// <summary>
    /// Needs a sprite at every index from 0 to maxLight in Sprites/UI/Health, in load order.
    /// </summary>
    public void UpdateLightMeter()
    {
        //Podle aktualniho poctu livu zmenit 'lightMeter.sprite'
        lightCounterImage.sprite = lightCounterSprites[player.lightCount];
    }
}
