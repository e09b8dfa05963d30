/*
 * Plays a pooled sprite animation and despawns it once the Animator's base-layer state has played
 * through. Layer passes copy the chosen sorting layer and order onto every SpriteRenderer in the
 * hierarchy, and scale is reapplied on each enable.
 */
using UnityEngine;

public class EffectSprite : EffectBase
{
    private Animator animator_;
    private bool bPlaying_;
    
    void Awake()
    {
        animator_ = this.gameObject.GetComponent<Animator>();
    }
    
    void OnEnable()
    {
        bPlaying_ = true;
        CheckSizeEffect();
    }
    
    void Update()
    {
        if(bPlaying_)
        {
            AnimatorStateInfo currentBaseState = animator_.GetCurrentAnimatorStateInfo(0);
            
            // normalizedTime counts whole loops plus the fraction, so 1.0 marks the end of the
            // first play.
            if(currentBaseState.normalizedTime >= 1.0f)
            {
                DestroyEffect();
            }
        }
    }



    protected override void SetLayerRecursevely(GameObject objectToApply)
    {
        for(int i = 0; i < objectToApply.transform.childCount; ++i)
        {
            SetLayerRecursevely(objectToApply.transform.GetChild(i).gameObject);
        }

        if(objectToApply.GetComponent<SpriteRenderer>() != null)
        {
            objectToApply.GetComponent<SpriteRenderer>().sortingLayerName = nameLayer_;
            objectToApply.GetComponent<SpriteRenderer>().sortingOrder = orderLayer_;
        }
    }



}
