/*
 * Relays renderer visibility to a biker. Non-cop bikers become BORN on entering view and are freed
 * on leaving it. The cop type only toggles the static BikersHandler.copVisibility, which
 * EnemyHandler checks before signalling.
 */
using System;
using UnityEngine;

[Serializable]
public class VisibilityHandler : MonoBehaviour
{
	public VisibilityHandler()
	{
		this.type = BikersHandler.NONE;
	}

	public virtual void OnBecameVisible()
	{
		if (!this.isVisible)
		{
			this.isVisible = true;
			if (this.type != BikersHandler.TYPE_COP)
			{
				this.bh.state = BikersHandler.BORN;
			}
			else
			{
				BikersHandler.copVisibility = true;
			}
		}
	}

	public virtual void OnBecameInvisible()
	{
		if (this.isVisible)
		{
			this.isVisible = false;
			if (this.type != BikersHandler.TYPE_COP)
			{
				this.bh.FreeElement();
			}
			else
			{
				BikersHandler.copVisibility = false;
			}
		}
	}

	public bool isVisible;

	public int type;

	public BikersHandler bh;
}
