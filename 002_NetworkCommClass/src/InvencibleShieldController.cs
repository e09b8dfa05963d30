/*
 * Sizes and layers a shield effect around a unit sprite. Start gives every object in the hierarchy
 * the unit's sorting layer, at one order above the unit. It then computes shieldScale, multiplies
 * each particle system's start size by its y, and applies the scale to the shield sprite. Update
 * keeps the shield sprite's scale in step with the unit's bounds. DeleteSystem stops the particles
 * and destroys the object.
 */
using UnityEngine;

public class InvencibleShieldController : MonoBehaviour {

	public SpriteRenderer unitSpriteRender;
	public float upScale;

	[SerializeField]
	ParticleSystem particleSystem;
	[SerializeField]
	SpriteRenderer shieldSpriteRender;

	Vector3 shieldScale;
	Vector3 minSize;

	void Start() 
	{
		if (unitSpriteRender == null)
		{
			return;
		}
		minSize = new Vector3(0.75f, 0.85f, 1.0f);
		SetLayerProperties(gameObject, unitSpriteRender.sortingLayerName, unitSpriteRender.sortingOrder + 1);
		CalculateScale();
		SetSize(gameObject, shieldScale);

		if (shieldSpriteRender != null)
		{
			shieldSpriteRender.transform.localScale = shieldScale;
		}
	}

	void Update() 
	{
		if (shieldSpriteRender != null && unitSpriteRender != null)
		{
            // Example: a unit 3 wide and 2.7 tall with upScale 1 gives x 1.5 and y 1, and the
            // floor then raises y to 1.15.
            shieldScale.x= Mathf.Max(unitSpriteRender.bounds.size.x * upScale / 2.0f, 1.0f);
            shieldScale.y= Mathf.Max(unitSpriteRender.bounds.size.y * upScale / 2.7f, 1.15f);
			shieldSpriteRender.transform.localScale = shieldScale;
		}
	}

	private void CalculateScale() 
	{
		if (shieldSpriteRender != null && unitSpriteRender != null)
		{
            shieldScale.x = Mathf.Max(unitSpriteRender.bounds.size.x * upScale / 2.0f, 1.0f);
            shieldScale.y = Mathf.Max(unitSpriteRender.bounds.size.y * upScale / 2.7f, 1.15f);
			return;
		}
		
		// Only reached when there is no shield sprite. Only y is set and x stays at zero, which is
		// fine because SetSize reads only y.
		if (particleSystem != null)
		{
			shieldScale.y = Mathf.Max(unitSpriteRender.bounds.size.y * 1.85f / particleSystem.startSize, minSize.y);
			return;
		}
	}
	
	private void SetLayerProperties(GameObject target, string nameLayer, int orderLayer) 
	{
		for (int i= 0; i < target.transform.childCount; ++i)
		{
			SetLayerProperties(target.transform.GetChild(i).gameObject, nameLayer, orderLayer);
		}

		target.layer = LayerMask.NameToLayer(nameLayer);
		ParticleSystem particle = target.GetComponent<ParticleSystem>();
		SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
		
		if (particle != null)
		{
			particle.GetComponent<Renderer>().sortingLayerName = nameLayer;
			particle.GetComponent<Renderer>().sortingOrder = orderLayer;
		}
		else if (sprite != null)
		{
			sprite.sortingLayerName = nameLayer;
			sprite.sortingOrder = orderLayer;
		}
	}
	
	private void SetSize(GameObject target, Vector3 scale)
	{
		for (int i= 0; i < target.transform.childCount; ++i)
		{
			SetSize(target.transform.GetChild(i).gameObject, scale);
		}
		
		ParticleSystem particle = target.GetComponent<ParticleSystem>();
		
		if (particle != null)
		{
			// Multiplies the current size, so running this again would compound the scaling.
			particle.startSize = particle.startSize * scale.y;
		}
	}

	public void DeleteSystem() 
	{
		if (particleSystem != null)
		{
			particleSystem.Stop();
		}

		Destroy(gameObject);
	}
}
