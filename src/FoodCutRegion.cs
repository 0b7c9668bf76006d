/*
 * Turns a mouse drag inside this object's collider into a knife cut. A press inside the region
 * outside the cooldown stores the start point, records the colliders already under the cursor and
 * shows a stretched indicator that Update keeps aimed at the cursor. A release at least
 * minCutDistance away casts a 2D ray along the drag and calls RegisterCut once on each distinct
 * Cuttable it crosses, skipping colliders under the cursor at press or release. If any cut
 * registers, a copy of the indicator effect is spawned.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FoodCutRegion : MonoBehaviour
{

    [SerializeField]
    private LayerMask collisionMask;

    /* Indicator cutting stuff */
    [SerializeField]
    private Transform cutEffect;
    [SerializeField]
    private Animator effectAnimatorPrefab;
    [SerializeField] private GameObject dottedLine;

    [SerializeField]
    private float cooldown = .5f;
    [SerializeField]
    private float minCutDistance = .5f;
    /// <summary>
    /// Starts far in the past so IsInCooldown is false from the first frame.
    /// </summary>
    private float lastCutTime = -100f;

    private Vector3 downPosition;
    private bool isHeldDown = false;
    private bool isInRegion;

    /// <summary>
    /// Holds the colliders under the cursor at press time, and after release also those at release
    /// time; IssueCut ignores hits on these.
    /// </summary>
    private List<Collider2D> targetsOnMouse = new List<Collider2D>();

    public Vector3 RayPosition
    {
        get => CameraHelper.getCursorPosition();
    }

    /// <summary>
    /// With cooldown .5 and a cut at time 10, new presses are refused until time 10.5.
    /// </summary>
    public bool IsInCooldown => Time.time < (lastCutTime + cooldown);

    // Start is called before the first frame update
    void Start()
    {
        isHeldDown = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (isHeldDown)
        {
            Debug.DrawLine(downPosition, RayPosition);
            UpdateIndicator();
        }
    }

    private void IssueCut()
    {
        var upPosition = RayPosition;

        /* Issue the cut */
        Vector3 castDirection = upPosition - downPosition;
        // The distance is the drag length, so only colliders on collisionMask between the press
        // and release points are hit.
        var results = Physics2D.RaycastAll(downPosition, castDirection.normalized, castDirection.magnitude, collisionMask);
        List<Cuttable> hasBeenCut = new List<Cuttable>();
        // Adds the release-time colliders to the press-time ones already stored.
        this.targetsOnMouse.AddRange(GetTargetsOnMouse());
        var effectSpawned = false;
        foreach (RaycastHit2D result in results)
        {
            // Check if it's one clicking currently, must be done like this to avoid catching clicking on food station highlight too
            if (!targetsOnMouse.Contains(result.collider))
            {
                Cuttable cuttable = result.collider.GetComponent<Cuttable>();
                if (cuttable != null)
                {
                    // One object can have several colliders on the ray; this list keeps it to one
                    // RegisterCut per Cuttable.
                    if (!hasBeenCut.Contains(cuttable))
                    {
                        FoodCutRegion.CutGestureData cutGestureData = new FoodCutRegion.CutGestureData()
                        {
                            mouseUpPoint = upPosition,
                            mouseDownPoint = downPosition
                        };
                        if (cuttable.RegisterCut(cutGestureData))
                        {
                            effectSpawned = true;
                        }
                        hasBeenCut.Add(cuttable);
                    }
                }
            }
        }

        if (effectSpawned)
        {
            var newEffect = Instantiate(effectAnimatorPrefab);
            newEffect.transform.position = cutEffect.transform.position;
            // Size mult should only be applied to size, not direction
            newEffect.transform.localScale = new Vector3(newEffect.transform.localScale.x, cutEffect.transform.localScale.y, newEffect.transform.localScale.z);
            newEffect.transform.rotation = cutEffect.transform.rotation;
        }

        cutEffect.gameObject.SetActive(false);

        // The cooldown starts whether or not anything was cut.
        this.lastCutTime = Time.time;
        this.targetsOnMouse = new List<Collider2D>();
    }

    private void UpdateIndicator()
    {
        Vector2 dir = RayPosition - downPosition;
        // The indicator's local y length equals the drag distance, and it is anchored at the press
        // point while keeping its own z.
        cutEffect.transform.localScale = new Vector3(cutEffect.transform.localScale.x, dir.magnitude, cutEffect.transform.localScale.z);
        cutEffect.transform.eulerAngles = Vector3.forward * (MathHelper.getAngle(dir) - 90);
        cutEffect.transform.position = new Vector3(downPosition.x, downPosition.y, cutEffect.transform.position.z);
    }

    private void OnMouseDown()
    {
        // Cleared on every press, even one refused for being outside the region or in cooldown.
        this.targetsOnMouse = new List<Collider2D>();

        if (this.isInRegion && !IsInCooldown)
        {
            isHeldDown = true;
            downPosition = RayPosition;
            this.targetsOnMouse = GetTargetsOnMouse();
            cutEffect.gameObject.SetActive(true);
            this.dottedLine.SetActive(false);

            UpdateIndicator();
        }

    }

    private void OnDisable()
    {
        // Cancels a drag in progress, so no cut fires and the indicator stays hidden while
        // disabled.
        if (isHeldDown)
        {
            this.isHeldDown = false;
            this.cutEffect.gameObject.SetActive(false);
            this.targetsOnMouse = new List<Collider2D>();
        }
    }

    private void OnMouseUp()
    {
        if (this.isHeldDown)
        {
            var upPosition = RayPosition;
            var dist = (upPosition - downPosition).magnitude;
            // Shorter drags issue no cut; the indicator and dotted line are still reset below.
            if (dist >= minCutDistance)
            {
                isHeldDown = false;
                IssueCut();
                this.targetsOnMouse = new List<Collider2D>();
            }
        }
        if (this.isActiveAndEnabled)
        {
            this.dottedLine.SetActive(true);
        }
        this.cutEffect.gameObject.SetActive(false);
    }

    private void OnMouseExit()
    {
        this.isInRegion = false;
    }

    private void OnMouseEnter()
    {
        this.isInRegion = true;
    }

    /// <summary>
    /// Returns the colliders of the gameobjects that the mouse is currently colliding with, counting if the collider is trigger
    /// </summary>
    /// <returns></returns>
    private List<Collider2D> GetTargetsOnMouse()
    {
        Ray mouseRay = MainCameraSingleton.instance.ScreenPointToRay(Input.mousePosition);
        // The camera ray's origin and direction are used as 2D vectors, with unlimited distance
        // and the same collisionMask as the cut.
        return Physics2D.RaycastAll(mouseRay.origin, mouseRay.direction, float.PositiveInfinity, collisionMask).Select(a => a.collider).ToList();
    }

    public struct CutGestureData
    {
        public Vector2 mouseUpPoint;
        public Vector2 mouseDownPoint;
    }
}
