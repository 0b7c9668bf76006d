/*
 * Splits a food piece into two smaller copies each time it is cut, until its cut level runs out.
 * An uncut original takes its cut level from defaultCutLevel plus the power of any matching cut
 * buff on the food. After OnCut, Duplicate runs after a short delay and spawns two copies. The
 * copies are placed on opposite sides of the cut line, scaled down and given one less cut level,
 * and then the original is destroyed. While a knife is held, pieces that can still be cut blink in
 * a shared rhythm.
 */
using System.Linq;
using UnityEngine;

public class CuttableDuplicate : MonoBehaviour
{
    [SerializeField]
    private Animator rigAnimator;
    [SerializeField]
    private GameObject duplicatePrefab;
    [SerializeField]
    private float duplicateDelay = 1f / 12f;
    [SerializeField]
    private float duplicateScaleMult = 0.45f;
    [SerializeField]
    private Color minScaleColor;
    [SerializeField]
    private int defaultCutLevel = 5;
    [SerializeField]
    private SpriteRenderer spriteRenderer;
    [SerializeField]
    private SpriteRenderer coverRenderer;
    [SerializeField]
    private FoodController foodController;
    [SerializeField]
    private StatusEffectData cutBuffData;
    [SerializeField]
    private float scaledDuplicateSeparation = 1f;
    [SerializeField]
    private float duplicateSpriteScaleMult = 1.5f;
    [SerializeField]
    private GameObject blinkObject;
    [SerializeField]
    private float blinkDuration;

    private Cuttable.CutData cutData;
    private bool isDuplicate;
    /// <summary>
    /// Remaining cut generations. With the default of 5, one piece can be halved down a lineage
    /// five times, giving up to 2^5 = 32 pieces at level 0.
    /// </summary>
    private int cutLevel;
    private bool blinkObjectEnabled;
    private Collider2D col2D;

    public bool CanBeCutMore => cutLevel >= 1;

    /// <summary>
    /// A shared static phase, so that every piece blinks in step.
    /// </summary>
    public static float BlinkStartTime { get; set; }

    private void Start()
    {
        col2D = GetComponent<Collider2D>();
        // Duplicate sets isDuplicate and cutLevel right after Instantiate, and those values are in
        // place by the time Unity calls Start. That is why copies skip this setup and keep the
        // values they inherited.
        if (!isDuplicate)
        {
            spriteRenderer.sprite = foodController.food.RawSprite;
            coverRenderer.sprite = foodController.food.RawSprite;
            cutLevel = defaultCutLevel;

            StatusEffect matchingBuff = foodController.food.StatusEffects.FirstOrDefault(a => a.Data == cutBuffData);
            if (matchingBuff != null)
            {
                // For example, a buff with power 2 lets an original be cut 7 times instead of 5.
                cutLevel += matchingBuff.Power;
            }
        } else
        {
            spriteRenderer.transform.localScale *= duplicateSpriteScaleMult;
            col2D.enabled = true;
        }

        if (!CanBeCutMore)
        {
            spriteRenderer.color = minScaleColor;
            GetComponent<Cuttable>().CanBeCut = false;
        }
    }

    private void Update()
    {
        // The indicator is on during the second half of each period. With blinkDuration 1, it is
        // off for 0 to 0.5 seconds after BlinkStartTime, then on for 0.5 to 1, and so on.
        bool blink = col2D.enabled && CanBeCutMore && MouseController.instance.CurrentGrabbable != null && MouseController.instance.CurrentGrabbable.name.ToLower().Equals("knife") &&
        (Time.time - BlinkStartTime) % blinkDuration > blinkDuration / 2;

        // The object is only activated or deactivated when the state changes, not every frame.
        if (blink != blinkObjectEnabled)
        {
            blinkObjectEnabled = blink;
            blinkObject.SetActive(blink);
        }
    }

    private void OnCut(Cuttable.CutData cutData)
    {
        if (!CanBeCutMore)
        {
            return;
        }

        this.cutData = cutData;

        // The delay lets the "Cut" animation start before the piece is replaced; cutData is stored
        // so Duplicate can read the gesture later.
        Invoke("Duplicate", duplicateDelay);
        rigAnimator.SetTrigger("Cut");
    }

    private void Duplicate()
    {
        Vector2 cutDirection = cutData.gestureData.mouseUpPoint - cutData.gestureData.mouseDownPoint;

        float startAngle = MathHelper.getAngle(cutDirection);

        // Number of copies the cut will generate
        int duplicateCount = 2;

        for (int i = 0; i < duplicateCount; i++)
        {
            // Calucate the transform angle in the appropriate direction
            float transformAngle = i * (360f / duplicateCount); 
            GameObject duplicate = Instantiate(duplicatePrefab, transform.position, Quaternion.identity);
            // With two copies, transformAngle is 0 and 180, so the copies go out at startAngle +
            // 90 and startAngle + 270, on opposite sides of the cut stroke. The offset distance
            // grows with the parent's scale.
            float totalAngle = startAngle + 90f + transformAngle;
            duplicate.transform.position += (Vector3)MathHelper.getVector2FromAngle(totalAngle, scaledDuplicateSeparation * transform.localScale.x);
            // Each copy is pushed back in depth a little further than the one before, so
            // overlapping copies don't share a z value.
            duplicate.transform.position += Vector3.forward * (transform.localScale.x * 0.01f + 0.01f * i);
            duplicate.transform.parent = transform.parent;
            duplicate.transform.localScale = transform.localScale * duplicateScaleMult;

            CuttableDuplicate cuttableDuplicate = duplicate.GetComponent<CuttableDuplicate>();
            if (cuttableDuplicate != null)
            {
                cuttableDuplicate.isDuplicate = true;
                cuttableDuplicate.foodController = foodController;
                cuttableDuplicate.duplicatePrefab = duplicatePrefab;
                cuttableDuplicate.rigAnimator.SetTrigger("Spawn");
                cuttableDuplicate.spriteRenderer.sprite = foodController.food.RawSlicedSprite;
                cuttableDuplicate.coverRenderer.sprite = foodController.food.RawSlicedSprite;
                // A cut level of 0 marks the copy as uncuttable once its Start runs.
                cuttableDuplicate.cutLevel = cutLevel - 1;
                cuttableDuplicate.transform.Translate(Vector3.back * i * 0.0025f);
            }
            CuttableStartShift startShift = duplicate.GetComponent<CuttableStartShift>();
            if (startShift != null)
            {
                startShift.Initiate(totalAngle);
            }
        }

        // The original is removed only after all copies exist, since the loop reads its transform
        // and cutLevel.
        Destroy(gameObject);
    }
}
