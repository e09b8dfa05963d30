/*
 * Drives a pooled particle effect made of a ParticleSystem hierarchy. Awake records each system's
 * original start size in a post-order walk (children before their parent); each layer pass walks
 * in the same order, so entry N belongs to the Nth system visited and sizes are rebuilt from the
 * originals instead of compounding. OnEnable restarts the index and a polling coroutine that stops
 * and despawns the effect once nothing in the hierarchy is alive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectParticle : EffectBase
{
    [HideInInspector]
    public Color colorParticleSystem = Color.white;
    [HideInInspector]
    public bool applyColorParticleSystem;

    private List<float> sizeParticles;
    private int indexParticles;
        
    void Awake()
    {
        sizeParticles = new List<float>();

        SaveSizeParticles(this.gameObject);
    }

    void OnEnable()
    {
        // The index is reset only here, so the saved sizes line up with the traversal for the
        // first layer pass after each enable.
        indexParticles = 0;
        StartCoroutine("CheckIfAlive");
    }
    
    protected override void SetLayerRecursevely(GameObject objectToApply)
    {
        for(int i = 0; i < objectToApply.transform.childCount; ++i)
        {
            SetLayerRecursevely(objectToApply.transform.GetChild(i).gameObject);
        }

        if(objectToApply.particleSystem != null)
        {
            objectToApply.particleSystem.renderer.sortingLayerName = nameLayer_;
            objectToApply.particleSystem.renderer.sortingOrder = orderLayer_;
            objectToApply.layer = LayerMask.NameToLayer(nameLayer_);
            // For example, a saved size of 0.4 with sizeEffect 2 gives 0.8 each time, however
            // often the pooled effect is reused.
            objectToApply.particleSystem.startSize = sizeParticles[indexParticles] * sizeEffect;
            ++indexParticles;

            if (applyColorParticleSystem)
            {
                objectToApply.particleSystem.startColor = colorParticleSystem;
            }
            else
            {
                objectToApply.particleSystem.startColor = new Color(objectToApply.particleSystem.startColor.r, objectToApply.particleSystem.startColor.g, objectToApply.particleSystem.startColor.b, objectToApply.particleSystem.startColor.a);
            }
        }

    }

    public void StopParticleResuservely(GameObject particleSystemObject)
    {
       for(int i = 0; i < particleSystemObject.transform.childCount; ++i)
        {
            StopParticleResuservely(particleSystemObject.transform.GetChild(i).gameObject);
        }

       // Objects in the hierarchy without a ParticleSystem are skipped.
       if (particleSystemObject.particleSystem != null)
       {
           particleSystemObject.particleSystem.Stop();
       }
       
    }

    public override bool IsAlive()
    {
        if(this.particleSystem == null)
        {
            return false;
        }

        return this.particleSystem.IsAlive(true);
    }

    /// <summary>
    /// Polls every half second; IsAlive(true) counts child systems too, so the effect is stopped
    /// and despawned only after every particle in the hierarchy has died.
    /// </summary>
    IEnumerator CheckIfAlive()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();

        while (ps != null)
        {
            yield return new WaitForSeconds(0.5f);
            if (!ps.IsAlive(true))
            {
                StopParticleResuservely(this.gameObject);
                this.DestroyEffect();
            }
        }
    }

    private void SaveSizeParticles(GameObject objectToApply)
    {
        for (int i = 0; i < objectToApply.transform.childCount; ++i)
        {
            SaveSizeParticles(objectToApply.transform.GetChild(i).gameObject);
        }

        if (objectToApply.particleSystem != null)
        {
            sizeParticles.Add(objectToApply.particleSystem.startSize);
        }
    }
		
}
