/*
 * Wraps one Food model in a scene object. The model is built from FoodData in Awake or by
 * LoadFoodData, and every frame the raw or the prepared child object is shown to match its state.
 * Ammo changes, seasoning and preparation go through this component, which updates the model and
 * spawns text popups; ammo gains are summed per frame and shown once in LateUpdate. The component
 * adds itself to FoodSpawnController's foodsInPlay on Start, and DestroyFood removes it from that
 * list and from the station that holds it.
 */
using System.Collections.Generic;
using UnityEngine;

public class FoodController : MonoBehaviour
{
    [SerializeField]
    private FoodData foodData;

    [SerializeField]
    TextPopupSpawner textPopupSpawner;

    [Header("Transforms")]
    [SerializeField]
    private GameObject rawObject;

    [SerializeField]
    private GameObject preparedObject;

    [SerializeField]
    private PreparedFoodSprites preparedFoodEffects;

    [SerializeField]
    private TextBubbleOpacityLerp textOpacityLerp;
    public TextBubbleOpacityLerp TextOpacityLerp { get => textOpacityLerp; }

    [SerializeField]
    private ProgressBar progressBar;
    public ProgressBar FoodProgressBar { get => progressBar; }

    [SerializeField]
    private SpriteRenderer plateSprite;
    public SpriteRenderer PlateSprite { get => plateSprite; }

    [SerializeField]
    private bool countStatsCumulatively = true;
    [SerializeField]
    private bool replaceStatPopup = true;

    [SerializeField]
    private int MaxSeasoning = 5;

    /// <summary>
    /// Ammo gained during the current frame; LateUpdate shows it in one popup and sets it back to
    /// zero.
    /// </summary>
    private int frameAmmoIncrease = 0;

    public Food food { get; private set; }

    private int currentSeasoning = 0;

    private void Awake()
    {
        // Data loaded through LoadFoodData before Awake is kept; if neither that nor foodData is
        // set, food stays null, and Update reads it every frame.
        if (food == null && foodData != null)
        {
            LoadFoodData(foodData);
        }
    }


    // Start is called before the first frame update
    void Start()
    {
        FoodSpawnController.instance.foodsInPlay.Add(this);
    }

    public void LoadFoodData(FoodData data){
        this.food = new Food(data);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateTransforms();
    }

    private void LateUpdate()
    {
        if (frameAmmoIncrease > 0)
        {
            // With countStatsCumulatively set, the popup shows the food's AddedAmmo rather than
            // only this frame's gain.
            int toShow = countStatsCumulatively ? this.food.AddedAmmo : frameAmmoIncrease;
            textPopupSpawner.SpawnText($"+{toShow}\nammo", replaceStatPopup);
            frameAmmoIncrease = 0;
        }
    }

    private void UpdateTransforms()
    {
        SetActive(rawObject, this.food.GetState() == FoodData.State.Raw);
        SetActive(preparedObject, this.food.GetState() != FoodData.State.Raw);
    }

    private void SetActive(GameObject gameObject, bool active)
    {
        // activeInHierarchy is also false under an inactive parent, and in that case SetActive is
        // called again every frame.
        if (gameObject.activeInHierarchy != active)
        {
            gameObject.SetActive(active);
        }
    }

    public void AddAmmo(int mult)
    {
        // For example, AmmoPerCut 2 and mult 3 add 6; two such cuts in one frame make a single
        // "+12" popup.
        this.frameAmmoIncrease += this.food.AmmoPerCut * mult;
        this.food.AddAmmo(this.food.AmmoPerCut * mult);
    }

    public void DecreaseAmmo(int amount)
    {
        this.food.AddAmmo(-amount);
        // Reaching zero or below destroys the food at once.
        if (this.food.Ammo <= 0)
        {
            DestroyFood();
        }
    }

    public bool CanSeason{
        // With MaxSeasoning 5, five seasonings succeed and the sixth only shows the limit popup.
        get => currentSeasoning< MaxSeasoning;
    }

    public bool AttemptSeasoning(Seasoning.Type type, StatusEffect seasonEffect){
        if(!CanSeason){
            textPopupSpawner.SpawnText($"max\nseasoning\nreached!", false);
            return false;
        }

        this.food.AddStatusEffect(seasonEffect);
        textPopupSpawner.SpawnText(seasonEffect.ToEffectString(false), replaceStatPopup);
        currentSeasoning++;
        return true;
    }

    public void DestroyFood()
    {
        var grabbable = GetComponent<MouseGrabbable>();
        // Taken off its station first so the station's list doesn't keep a destroyed grabbable.
        if (grabbable.CurrentStation != null)
        {
            grabbable.CurrentStation.RemoveGrabbable(grabbable);
        }
        FoodSpawnController.instance.foodsInPlay.Remove(this);
        Destroy(gameObject);
    }
  
    public void Prepare(FoodData.State state, int damageAddition, StatusEffect statusEffect){
        Prepare(state, damageAddition, new StatusEffect[] { statusEffect });
    }

    public void Prepare(FoodData.State state, int damageAddition, StatusEffect[] statusEffects = null)
    {
        this.food.Prepare(state, damageAddition);
        string preparedMessage = $"+{damageAddition}\ndamage";

        if (statusEffects != null)
        {
            // A zero damage bonus drops the damage line only when effects are given; with a null
            // array the message stays "+0\ndamage".
            if (damageAddition == 0)
            {
                preparedMessage = "";
            }
            foreach (StatusEffect effect in statusEffects)
            {
                this.food.AddStatusEffect(effect);
                // Lines are joined with newlines, so damage 3 and two effects give "+3\ndamage"
                // followed by one line per effect.
                preparedMessage += (preparedMessage == "" ? "" : "\n") + effect.ToEffectString(true);
            }
        }

        // UpdateTransforms also runs here, so the raw and prepared objects switch before the
        // sprite effects are set and the popup spawns.
        UpdateTransforms();
        preparedFoodEffects.SetEffects(this.food.CookedSprite, this.food.GetState());
        textPopupSpawner.SpawnText(preparedMessage, false);

    }

}
