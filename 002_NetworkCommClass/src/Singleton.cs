// The game's missing Singleton<T> base, rewritten from its callers: a replacement.
using UnityEngine;

/// <summary>
/// Base of the game's managers: one live instance per type, reached through Instance, which finds
/// the object in the scene or creates it. Subclasses initialise in OnAwake.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	static T instance_;

	public static T Instance
	{
		get
		{
			// The field is set here as well as in Awake, because DialogManager and SoundManager
			// declare their own Awake and so never run the one below.
			if( instance_ == null )
			{
				instance_ = Object.FindObjectOfType( typeof( T ) ) as T;
				if( instance_ == null )
				{
					instance_ = new GameObject( typeof( T ).Name ).AddComponent<T>();
				}
			}
			return instance_;
		}
	}

	protected void Awake()
	{
		// A second live instance is a duplicate and removes itself.
		if( instance_ != null && instance_ != this )
		{
			Destroy( gameObject );
			return;
		}
		instance_ = (T)this;
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}

	protected void OnDestroy()
	{
		if( instance_ == this )
		{
			instance_ = null;
		}
	}
}
