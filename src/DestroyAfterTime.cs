using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
    public float lifetime;

    // Update is called once per frame
    private void Update()
    {
        lifetime -= Time.deltaTime;

        // A lifetime of zero or less destroys on the first frame.
        if (lifetime <= 0)
        {
            Destroy(this.gameObject);
        }
    }
}
