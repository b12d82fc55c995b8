using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
	public float delay = 2f;

    // Start is called before the first frame update
    void Start()
    {
        // The countdown starts at Start, so a delay of 2 removes the object 2 seconds after it
        // first runs.
        Destroy(gameObject, delay);
    }
}
