// NGUI replacement: UISpriteAnimation, steps through a sprite's frames over time; the frame count stands in for the atlas (plain).
using UnityEngine;

/// <summary>
/// Only a frame index advances here; unlike NGUI, no sprite on the object is changed.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] protected int mFPS = 30;
	[SerializeField] protected bool mLoop = true;
	[SerializeField] protected int mFrames = 1;

	[System.NonSerialized] private float mDelta = 0f;
	[System.NonSerialized] private int mIndex = 0;
	[System.NonSerialized] private bool mActive = true;

	public bool isPlaying { get { return mActive; } }

	protected virtual void Update()
	{
		if (!mActive || mFrames <= 0 || mFPS <= 0) return;
		mDelta += Mathf.Min(1f, RealTime.deltaTime);
		float rate = 1f / mFPS;
		while (mActive && rate < mDelta)
		{
			mDelta -= rate;
			if (++mIndex >= mFrames)
			{
				mIndex = 0;
				mActive = mLoop;
			}
		}
	}

	public bool IsLastFrame() { return mIndex == mFrames - 1; }

	public void Play() { mActive = true; }

	public void Pause() { mActive = false; }

	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
	}
}
