using UnityEngine;

/// <summary>
/// Destroys its object once fLifeTime seconds have passed since it started updating.
/// </summary>
public class MeshParticleScript : MonoBehaviour
{
    private float fTime = 0.0f;
    public float fLifeTime = 3.0f;
    
	// Update is called once per frame
	void Update ()
    {
        fTime += Time.deltaTime;
        if (fTime >= fLifeTime)
        {
            Destroy(gameObject);
        }
	
	}
}
