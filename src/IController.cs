/*
 * Generic singleton base: the first Awake claims Instance; later instances destroy their
 * component, their whole GameObject, or nothing, depending on the flags.
 */
using UnityEngine;

public abstract class IController<T> : MonoBehaviour where T : IController<T>
{
	public static T Instance;

	public virtual void Awake()
	{
		this.Awake(false);
	}

	public virtual void Awake(bool destroyAll, bool destroyNothing = false)
	{
		if (Instance == null)
		{
			Instance = (T) this;
		}
		else
		{
			if (!destroyNothing)
			{
				if (!destroyAll)
				{
					Destroy(this);
				}
				else
				{
					Destroy(gameObject);
				}
			}
		}
	}
}
