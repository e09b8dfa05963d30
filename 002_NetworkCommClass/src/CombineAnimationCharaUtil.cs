/*
 * Shows a unit's body photo at native size shrunk to 80 percent, then resets the transform to a
 * uniform scale equal to its original x scale.
 */
using UnityEngine;

public class CombineAnimationCharaUtil : MonoBehaviour {
	public void SetData(int unitId)
	{
		float ix = transform.localScale.x;
		this.gameObject.SetActive(true);
		UITexture ut_ = GetComponent<UITexture>();
		ut_.mainTexture = UnitPhoto.GetUnitBodyPhoto(unitId);
		Debug.Log(ut_.mainTexture);
		ut_.MakePixelPerfect();
		ut_.width = (int)((float)ut_.width*.8f);
		ut_.height = (int)((float)ut_.height*.8f);
		transform.localScale = Vector3.one*ix;
	}
}
