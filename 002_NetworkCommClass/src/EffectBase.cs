/*
 * Places pooled visual effects in the 2D sort order relative to one or two units and scales them.
 * SetUpLayersEffect or SetSpecificLayerData first fills the shared nameLayer_ and orderLayer_,
 * then hands them to the subclass's SetLayerRecursevely override, then applies sizeEffect; the
 * base override does nothing. Subclasses decide when the effect has ended and call DestroyEffect,
 * which returns the transform to the "OtherPool" pool rather than destroying it.
 */
using UnityEngine;

public class EffectBase : MonoBehaviour {

    protected string nameLayer_;
    protected int orderLayer_;

    public PositionEffect positionEffect;
    public float sizeEffect = 1.0f;

    public enum PositionEffect
    {
        BEHIND,
        NEUTRAL,
        IN_FRONT_OF
    }

    public virtual bool IsAlive()
    {
        return true;
    }

    protected void DestroyEffect()
    {
        PathologicalGames.PoolManager.Pools["OtherPool"].Despawn(this.transform);
    }

    public void SetUpLayersEffect(Unit myunit, Unit enemyunit)
    {
        SetLayerInfo(myunit, enemyunit);
        SetLayerRecursevely(this.gameObject);
        CheckSizeEffect();
    }

    protected virtual void SetLayerRecursevely(GameObject objectToApply)
    { }

    /// <summary>
    /// Offsets the unit's sorting order by one: with order 5, BEHIND gives 4, NEUTRAL 5 and
    /// IN_FRONT_OF 6; an unmatched value logs a warning and yields 0.
    /// </summary>
    protected int SetPositionEffect(PositionEffect positionEffect, int layerOrder)
    {
        if(positionEffect == PositionEffect.BEHIND)
        {
            return layerOrder - 1;
        }
        else if(positionEffect == PositionEffect.NEUTRAL)
        {
            return layerOrder;
        }
        else if(positionEffect == PositionEffect.IN_FRONT_OF)
        {
            return layerOrder + 1;
        }
        else
        {
            CLog.Log("Position effect unknown", CLog.LEVEL.WARNING);
            return 0;
        }
    }

    public void SetSpecificLayerData(string layerName, int orderLayer)
    {
        nameLayer_ = layerName;
        orderLayer_ = orderLayer;

        SetLayerRecursevely(this.gameObject);
        CheckSizeEffect();
    }

    protected void CheckSizeEffect()
    {
        // Keeps a horizontal flip: a negative x scale becomes (-sizeEffect, sizeEffect,
        // sizeEffect), otherwise every axis is set to sizeEffect, replacing any earlier y or z
        // scale.
        if (this.gameObject.transform.localScale.x < 0)
        {
            this.gameObject.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f) * sizeEffect;
        }
        else
        {
            this.gameObject.transform.localScale = Vector3.one * sizeEffect;
        }
    }

    protected void SetLayerInfo(Unit myunit, Unit enemyunit)
    {
        int playerLayerNum;
        int enemyLayerNum;

        playerLayerNum = 0;

        if (myunit != null)
        {
            // The layer number is the last character of the sorting layer name parsed as an
            // integer, e.g. a name ending in 3 gives 3.
            playerLayerNum = int.Parse(myunit.GetSpriteSortingLayerName().Substring(myunit.GetSpriteSortingLayerName().Length - 1));
        }

        if (enemyunit == null)
        {
            nameLayer_ = myunit.GetSpriteSortingLayerName();
            orderLayer_ = SetPositionEffect(positionEffect, myunit.GetSpriteSortingOrder());
            return;
        }

        enemyLayerNum = int.Parse(enemyunit.GetSpriteSortingLayerName().Substring(enemyunit.GetSpriteSortingLayerName().Length - 1));

        // The higher layer number wins; on a tie the effect takes myunit's layer and the larger of
        // the two orders. With myunit null and an enemy layer number of 0, no branch matches and
        // the layer data stay as they were.
        if (enemyLayerNum > playerLayerNum)
        {
            nameLayer_ = enemyunit.GetSpriteSortingLayerName();
            orderLayer_ = SetPositionEffect(positionEffect, enemyunit.GetSpriteSortingOrder());

        }
		else if(enemyLayerNum < playerLayerNum)
		{
            nameLayer_ = myunit.GetSpriteSortingLayerName();
            orderLayer_ = SetPositionEffect(positionEffect, myunit.GetSpriteSortingOrder());

		}
		else if(enemyLayerNum == playerLayerNum && myunit != null)
		{
			nameLayer_ = myunit.GetSpriteSortingLayerName();
			orderLayer_ = SetPositionEffect(positionEffect, Mathf.Max(myunit.GetSpriteSortingOrder(), enemyunit.GetSpriteSortingOrder()));
		}
    }
}
