/*
 * Applies salt or pepper to food on a cutting board through shaking. While grabbed, the shaker's
 * movement over food that sits on a cutting board fills a progress value. Each time the value
 * passes 1, the food is asked to take one seasoning effect. Grabbing shows the progress bar and
 * enables the particles and trigger; releasing hides the bar and resets progress.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Seasoning : MonoBehaviour
{
    public enum Type
    {
        Salt,
        Pepper
    } 

    [SerializeField]
    private StatusEffect seasoningEffect;
    [SerializeField]
    private ParticleSystem particles;
    [SerializeField]
    private Collider2D collider;
    [SerializeField]
    private ProgressBar progressBar;
    [SerializeField]
    private float seasonPerDistance = 0.1f;
    [SerializeField]
    private FoodStation cuttingBoard;
    [SerializeField]
    private Image barImage;
    [SerializeField]
    private Color barEffectColor;
    [SerializeField]
    private Type type;

    private bool enable;
    private float progress;

    private Vector2 lastPosition;
    private int lastPositionFrame;

    void Start()
    {
        // Starting at -0.5 means the first seasoning needs 1.5 units of shaking, and later ones
        // need 1.
        progress = -0.5f;
        ResetPosition();
    }
    private void ResetPosition()
    {
        lastPosition = transform.position;
        lastPositionFrame = Time.frameCount;
    }

    void LateUpdate()
    {
        ParticleSystem.EmissionModule emissionModule = particles.emission;
        emissionModule.enabled = enable;
        collider.enabled = enable;
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        // Requiring lastPositionFrame to be before the current frame counts movement at most once
        // per frame, even if several food colliders report contact in the same frame.
        if (enable && collision.tag.Equals("Food") && lastPositionFrame < Time.frameCount)
        {
            MouseGrabbable mouseGrabbable = collision.GetComponent<MouseGrabbable>();
            if (mouseGrabbable.CurrentStation != null &&
                mouseGrabbable.CurrentStation.Type == FoodStation.StationType.CuttingBoard)
            {
                Vector2 vectorDifference = (Vector2)transform.position - lastPosition;

                float distance = vectorDifference.magnitude;
                distance *= seasonPerDistance;
                // Distance is divided by the frames since the last reset. With seasonPerDistance
                // 0.1, moving 4 units over 2 frames adds 0.4 / 2 = 0.2.
                distance /= (Time.frameCount - lastPositionFrame);
                progress += distance;
                if (progress > 1)
                {
                    // Subtracting 1 instead of zeroing carries any overshoot into the next
                    // seasoning.
                    progress -= 1;
                    mouseGrabbable.foodController.AttemptSeasoning(type, seasoningEffect);
                }
                ResetPosition();
            }
            UpdateProgressBar();
        }
    }

    private void UpdateProgressBar()
    {
        float displayedProgress = progress;
        if (cuttingBoard.MouseGrabbables != null && cuttingBoard.MouseGrabbables.FirstOrDefault() != null)
        {
            if (!cuttingBoard.MouseGrabbables.FirstOrDefault().foodController.CanSeason)
            {
                // The bar shows full when the board's first item can't take more seasoning.
                displayedProgress = 1;
            }
        }
        progressBar.Progress = displayedProgress;
    }

    private void OnGrab()
    {
        enable = true;
        progressBar.gameObject.SetActive(true);
        barImage.color = barEffectColor;
        UpdateProgressBar();
    }

    private void OnRelease(MouseGrabbable.StationWrapper stationInfo)
    {
        enable = false;
        // Resetting here makes every new grab need the extra half unit again.
        progress = -0.5f;
        progressBar.gameObject.SetActive(false);
    }

}
