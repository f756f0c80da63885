/*
 * Pulses the object's scale between two bounds. It grows by 1% per frame until x reaches
 * maxScaleF, then shrinks by 1% per frame until x drops below minScaleF, and then repeats. The
 * steps are per frame, so the pulse rate depends on the frame rate.
 */
using UnityEngine;

public class SCALER : MonoBehaviour
{

    [SerializeField] public float maxScaleF, minScaleF;    

    Vector3 maxScale, minScale;    

    bool growing = true;    

    private void Start()
    {
        maxScale = new Vector3(maxScaleF, maxScaleF, 1f);    
        minScale = new Vector3(minScaleF, minScaleF, 1f);    
    }

    void Update()
    {
        if (transform.localScale.x < maxScaleF && growing)    
        {
            transform.localScale *= 1.01f;    
        }

        if(growing)    
        {
            // x can overshoot maxScaleF by up to 1% before growing flips to false.
            if (transform.localScale.x >= maxScaleF)    
            {
                growing = false;    
            }
        }        
        else if (!growing)    
        {
            if (transform.localScale.x < minScaleF)    
            {
                growing = true;    
            }
        }        

        if(transform.localScale.x > minScaleF && !growing)
        {
            transform.localScale *= 0.99f;    
        }
    }
}
