using UnityEngine;

namespace Extensions
{
	/// <summary>
	/// An object that a Pool hands out again once it is no longer active.
	/// </summary>
	public abstract class PoolObject : MonoBehaviour
	{
		public bool IsAtive { get; protected set; }
		public bool IsDisabling { get; protected set; }

		protected virtual void Awake()
		{
			IsAtive = false;
			IsDisabling = false;
		}

		protected abstract void DisableByHit(bool hit);

		protected abstract void DisableByTimeOrDistance();

		public abstract void Disable();
	}
}
